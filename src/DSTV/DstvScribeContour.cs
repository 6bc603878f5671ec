using System.Collections.Generic;
using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// A mark: straight from a KO block, curved from a PU block.
    /// </summary>
    public class DstvScribeContour
    {
        public enum MarkType
        {
            StraightMark,
            CurveMark,
        }

        public DstvScribeContour(MarkType markType)
        {
            TypeOfMark = markType;
            MarkPoint = new List<DstvScribePoint>();
        }

        public List<DstvScribePoint> MarkPoint { get; set; }

        public Face Face { get; set; }

        public MarkType TypeOfMark { get; set; }
    }
}
