using System.Collections.Generic;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// A mark on a piece: a stamp (MarkName, Height, Angle) or a scribed line held in Contours.
    /// </summary>
    public class Fitting
    {
        public enum ProfileMarkType
        {
            Straight,
            Curved,
        }

        public Fitting()
        {
            Contours = new List<Contour>();
        }

        public Face Face { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Angle { get; set; }

        public double Height { get; set; }

        public string MarkName { get; set; }

        public DimensionReference DstvDimensionalReference { get; set; }

        public ProfileMarkType TypeOfProfileMark { get; set; }

        public List<Contour> Contours { get; }
    }
}
