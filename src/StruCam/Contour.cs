using System.Collections.Generic;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// A line of points on one face of a piece, such as a scribed mark.
    /// </summary>
    public class Contour
    {
        public Contour(Piece piece)
        {
            Piece = piece;
            Points = new List<Pair>();
        }

        public Piece Piece { get; }

        public Face Face { get; set; }

        public List<Pair> Points { get; }

        /// <summary>
        /// Mirrors each point's Y about the depth of the contour's face (Y becomes depth - Y), and
        /// reverses the order of the points when asked.
        /// </summary>
        public void FlipInFaceYAxis(bool reversePoints)
        {
            double faceDepth = Piece.Section.GetDepthOfFace(Face);
            foreach (Pair point in Points)
            {
                point.Y = faceDepth - point.Y;
            }

            if (reversePoints)
            {
                Points.Reverse();
            }
        }
    }
}
