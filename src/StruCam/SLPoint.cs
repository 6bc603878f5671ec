/*
 * Holds one slot-line point on a face; Point starts at 0,0 and is set in place, since the property
 * itself has no setter.
 */
namespace TALLENEX.StruCam
{
    public class SLPoint
    {
        public SLPoint(Face face, Piece piece)
        {
            Face = face;
            Piece = piece;
            Point = new Pair(0.0, 0.0);
        }

        public Face Face { get; }

        public Piece Piece { get; }

        public Pair Point { get; }

        public double Radius { get; set; }

        public DimensionReference DimRef { get; set; }

        public bool FullPower { get; set; }
    }
}
