/*
 * An immutable pair of X and Y coordinates, used for a bend's axis ends.
 */
namespace TALLENEX.Shared.Geometry
{
    public readonly struct Vector2
    {
        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
