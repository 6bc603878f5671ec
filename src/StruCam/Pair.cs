namespace TALLENEX.StruCam
{
    /// <summary>
    /// An X, Y pair. It is a class so that a point held by a profile or contour can be moved in place.
    /// </summary>
    public class Pair
    {
        public Pair(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
