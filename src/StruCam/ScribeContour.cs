using TALLENEX.DstvReader.DSTV;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// The points of a DSTV KO or PU mark, in order, on the mark's face.
    /// </summary>
    public class ScribeContour : Contour
    {
        public ScribeContour(Piece piece, DstvScribeContour scribeContour)
            : base(piece)
        {
            Face = scribeContour.Face;
            foreach (DstvScribePoint markPoint in scribeContour.MarkPoint)
            {
                Points.Add(new Pair(markPoint.X, markPoint.Y));
            }
        }
    }
}
