/*
 * Holds one point of a scribed mark: face, X and Y, dimension reference and radius.
 */
using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.DSTV
{
    public class DstvScribePoint
    {
        public Face Face { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public DimensionReference DimensionReference { get; set; }

        public double Radius { get; set; }
    }
}
