namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// A line of a KA block: the bend axis from start to end, the angle and the radius.
    /// </summary>
    public class DstvBend
    {
        public double XBendAxisStart { get; set; }

        public double YBendAxisStart { get; set; }

        public double XBendAxisEnd { get; set; }

        public double YBendAxisEnd { get; set; }

        public double BendAngle { get; set; }

        public double BendRadius { get; set; }
    }
}
