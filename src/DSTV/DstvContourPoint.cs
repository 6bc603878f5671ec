/*
 * Holds one contour point with face, position, dimension reference, notch, radius and two
 * weld-prep angle and height pairs. A point built with only Face, X and Y keeps DimensionReference
 * None and notch Unknown.
 */
using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.DSTV
{
    public class DstvContourPoint
    {
        public Face Face { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public DimensionReference DimensionReference { get; set; }

        public DstvUtility.NotchType Notch { get; set; }

        public double Radius { get; set; }

        public double WeldPrepAngle1 { get; set; }

        public double WeldPrepHeight1 { get; set; }

        public double WeldPrepAngle2 { get; set; }

        public double WeldPrepHeight2 { get; set; }
    }
}
