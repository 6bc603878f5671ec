/*
 * Holds one DSTV hole: its face, position and dimension reference, its type and diameter, and the
 * extra sizes that only some types use, such as head diameter, depth, slot size and angles.
 */
using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.DSTV
{
    public class DstvHole
    {
        /// <summary>
        /// RoundPunch comes first: a hole with no type code is a round punch.
        /// </summary>
        public enum HoleType
        {
            RoundPunch,
            OvalPunch,
            SquarePunch,
            DrillSlot,
            CounterSunk,
            THoleWithAngle,
        }

        public Face Face { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public DimensionReference DimensionReference { get; set; }

        public HoleType TypeOfHole { get; set; }

        public double Diameter { get; set; }

        public double HeadDiameter { get; set; }

        public double Depth { get; set; }

        public double SlotWidth { get; set; }

        public double SlotHeight { get; set; }

        public double Angle { get; set; }

        public double CounterSunkAngle { get; set; }

        /// <summary>
        /// IsASlot is kept apart from TypeOfHole, so the slot flag does not depend on the hole's
        /// type.
        /// </summary>
        public bool IsASlot { get; set; }
    }
}
