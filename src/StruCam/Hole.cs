using System;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// A hole on a piece. Holes sort by face, then X, then Y.
    /// </summary>
    public class Hole : IComparable<Hole>
    {
        public Hole(Piece piece)
        {
            Piece = piece;
        }

        public Piece Piece { get; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Diameter { get; set; }

        public Face Face { get; set; }

        public DimensionReference DimReference { get; set; }

        public ToolType ToolType { get; set; }

        public double Depth { get; set; }

        public double HeadDiameter { get; set; }

        public double CounterSunkAngle { get; set; }

        public bool IsSlot { get; set; }

        public double SlotHeight { get; set; }

        public double SlotLength { get; set; }

        public double SlotAngle { get; set; }

        public int SlotId { get; set; }

        /// <summary>
        /// The second end of a slot, added so that both ends are tooled.
        /// </summary>
        public bool IsVirtual { get; set; }

        public int CompareTo(Hole other)
        {
            if (other == null)
            {
                return 1;
            }

            int result = Face.CompareTo(other.Face);
            if (result == 0)
            {
                result = X.CompareTo(other.X);
            }

            if (result == 0)
            {
                result = Y.CompareTo(other.Y);
            }

            return result;
        }
    }
}
