using System.Collections.Generic;
using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// The contents of a DSTV part file: the header and the data of each block.
    /// </summary>
    public class DstvData
    {
        public DstvData()
        {
            Header = new DstvHeader();
            HeaderComments = new List<string>();
            CommentBlocks = new List<DstvCommentBlock>();
            Holes = new List<DstvHole>();
            ExternalContours = new List<DstvContour>();
            InternalContours = new List<DstvContour>();
            MarkContours = new List<DstvScribeContour>();
            StampLists = new List<DstvStamp>();
            SlotLines = new List<DstvSLPolyLine>();
            BendLines = new List<DstvBend>();
        }

        public DstvHeader Header { get; set; }

        public List<string> HeaderComments { get; set; }

        public List<DstvCommentBlock> CommentBlocks { get; set; }

        public List<DstvHole> Holes { get; set; }

        public List<DstvContour> ExternalContours { get; set; }

        public List<DstvContour> InternalContours { get; set; }

        public List<DstvScribeContour> MarkContours { get; set; }

        public List<DstvStamp> StampLists { get; set; }

        public List<DstvSLPolyLine> SlotLines { get; set; }

        public List<DstvBend> BendLines { get; set; }

        /// <summary>
        /// For a file with no AK block: adds one closed rectangle on face Left (DSTV 'v'), Length by
        /// ProfileHeight from the header, so the piece still gets its outline.
        /// </summary>
        public void CreateContours()
        {
            DstvContour outline = new DstvContour
            {
                Face = Face.Left,
                TypeOfContour = DstvContour.ContourType.External,
            };
            double[,] corners =
            {
                { 0.0, 0.0 }, { Header.Length, 0.0 }, { Header.Length, Header.ProfileHeight },
                { 0.0, Header.ProfileHeight }, { 0.0, 0.0 },
            };
            for (int i = 0; i < corners.GetLength(0); i++)
            {
                outline.ContourPoints.Add(new DstvContourPoint { Face = Face.Left, X = corners[i, 0], Y = corners[i, 1] });
            }

            ExternalContours.Add(outline);
        }
    }
}
