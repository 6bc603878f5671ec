using System.Collections.Generic;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// A cut contour of a piece. The outer contour is Waste and runs clockwise; an internal cut-out
    /// is External and runs anticlockwise.
    /// </summary>
    public class Profile
    {
        public enum ProfileType
        {
            Waste,
            External,
        }

        public enum WindingOrder
        {
            Clockwise,
            AntiClockwise,
        }

        public Profile(Piece piece)
        {
            Piece = piece;
            ProfilePoints = new List<ProfilePoint>();
        }

        public Piece Piece { get; }

        public Face Face { get; set; }

        public List<ProfilePoint> ProfilePoints { get; }

        public ProfileType ProfileTypeSetting { get; set; }

        /// <summary>
        /// From the signed (shoelace) area of the points: positive is AntiClockwise, anything else
        /// Clockwise.
        /// </summary>
        public WindingOrder ContourDirection
        {
            get
            {
                double twiceArea = 0.0;
                for (int i = 0; i < ProfilePoints.Count; i++)
                {
                    ProfilePoint current = ProfilePoints[i];
                    ProfilePoint next = ProfilePoints[(i + 1) % ProfilePoints.Count];
                    twiceArea += (current.X * next.Y) - (next.X * current.Y);
                }

                return twiceArea > 0.0 ? WindingOrder.AntiClockwise : WindingOrder.Clockwise;
            }
        }

        public void SetRotation(WindingOrder order)
        {
            if (ContourDirection != order)
            {
                ReverseProfilePoints();
            }
        }

        public void ReverseProfilePoints()
        {
            ProfilePoints.Reverse();
        }

        public double GetDepthOfFace()
        {
            return Piece.Section.GetDepthOfFace(Face);
        }
    }
}
