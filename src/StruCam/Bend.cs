using TALLENEX.Shared.Geometry;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// A bend line (DSTV KA block): the axis from start to end, the angle and the radius.
    /// </summary>
    public class Bend
    {
        public Vector2 BendAxisStart { get; set; }

        public Vector2 BendAxisEnd { get; set; }

        public double BendAngle { get; set; }

        public double BendRadius { get; set; }
    }
}
