using System.Collections.Generic;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// A slot line (DSTV SL block): a cut along its points on one face.
    /// </summary>
    public class SLPolyLine
    {
        public SLPolyLine(Piece piece)
        {
            Piece = piece;
            SLPoints = new List<SLPoint>();
        }

        public Piece Piece { get; }

        public List<SLPoint> SLPoints { get; }

        public Face Face { get; set; }
    }
}
