using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// A line of an SI block: text stamped at X, Y.
    /// </summary>
    public class DstvStamp
    {
        public Face Face { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public DimensionReference DimensionReference { get; set; }

        public double TextAngle { get; set; }

        public double TextHeight { get; set; }

        public string Text { get; set; }
    }
}
