using System.Collections.Generic;

namespace TALLENEX.StruCam
{
    public class Section
    {
        public Section(string shape)
        {
            Shape = shape;
            Parameters = new List<double>();
        }

        public string Shape { get; set; }

        public string StockSize { get; set; }

        /// <summary>
        /// The section's sizes in the order the Reader adds them: profile height, flange width, flange
        /// thickness, web thickness, root radius (HD: flange width, height, web, flange thickness, radius).
        /// </summary>
        public List<double> Parameters { get; }

        /// <summary>
        /// The first parameter (the profile height, a tee's web); 0 while there is none.
        /// </summary>
        public double Depth => Parameters.Count > 0 ? Parameters[0] : 0.0;

        /// <summary>
        /// The depth that Y is mirrored about on a face: Depth for Front and Rear, the flange width
        /// (second parameter) for any other face. Profiles and contours both take it from here.
        /// </summary>
        internal double GetDepthOfFace(Face face)
        {
            if (face == Face.Front || face == Face.Rear)
            {
                return Depth;
            }

            return Parameters.Count > 1 ? Parameters[1] : 0.0;
        }
    }
}
