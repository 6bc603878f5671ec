/*
 * Holds one DSTV contour as an ordered list of points, with its face and whether it is external or
 * internal. The constructor starts the point list empty, so points can be added at once.
 */
using System.Collections.Generic;
using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// An outer (AK) or inner (IK) contour.
    /// </summary>
    public class DstvContour
    {
        public enum ContourType
        {
            External,
            Internal,
        }

        public DstvContour()
        {
            ContourPoints = new List<DstvContourPoint>();
        }

        public List<DstvContourPoint> ContourPoints { get; set; }

        public Face Face { get; set; }

        public ContourType TypeOfContour { get; set; }
    }
}
