using System;
using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// Converts DSTV codes. Each converter returns false and leaves the default where the code is
    /// unknown.
    /// </summary>
    public static class DstvUtility
    {
        public enum Shape
        {
            I,
            L,
            U,
            B,
            RU,
            RO,
            M,
            C,
            T,
            SO,
            HD,
        }

        /// <summary>
        /// Unknown (' ') is a point with no notch; 't' is a flat notch and 'w' a radial one.
        /// </summary>
        public enum NotchType
        {
            Unknown,
            Flat,
            Radial,
        }

        public enum SLPowerCode
        {
            Restrained,
            NotNotrained,
        }

        /// <summary>
        /// Takes a DSTV profile code such as "I", "RO" or "HD"; case is ignored.
        /// </summary>
        public static bool ConvertProfileCode(string profileCode, out Shape shape)
        {
            shape = default;
            foreach (Shape knownShape in Enum.GetValues<Shape>())
            {
                if (string.Equals(knownShape.ToString(), profileCode, StringComparison.OrdinalIgnoreCase))
                {
                    shape = knownShape;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The CAM shape name: "TEE" for a tee, the DSTV code for every other shape.
        /// </summary>
        public static bool ConvertDstvShapeToShape(Shape dstvShape, out string shape)
        {
            shape = dstvShape == Shape.T ? "TEE" : dstvShape.ToString();
            return true;
        }

        public static bool ConvertReferenceCodeToDimensionalReference(char code,
                                                                      out DimensionReference dimensionReference)
        {
            bool known = true;
            switch (code)
            {
                case ' ':
                    dimensionReference = DimensionReference.None;
                    break;
                case 'o':
                    dimensionReference = DimensionReference.Absolute;
                    break;
                case 's':
                    dimensionReference = DimensionReference.Symmetric;
                    break;
                case 'u':
                    dimensionReference = DimensionReference.Relative;
                    break;
                default:
                    dimensionReference = default;
                    known = false;
                    break;
            }

            return known;
        }

        public static bool ConvertNotch(char code, out NotchType notch)
        {
            bool known = true;
            switch (code)
            {
                case ' ':
                    notch = NotchType.Unknown;
                    break;
                case 't':
                    notch = NotchType.Flat;
                    break;
                case 'w':
                    notch = NotchType.Radial;
                    break;
                default:
                    notch = default;
                    known = false;
                    break;
            }

            return known;
        }

        /// <summary>
        /// 'g' (thread) a tapped hole, 'l' (slot) a drilled slot, 'm' (mark) a round punch and 's'
        /// (countersink) a countersunk hole.
        /// </summary>
        public static bool ConvertHoleCodeToHoleType(char code, out DstvHole.HoleType holeType)
        {
            bool known = true;
            switch (code)
            {
                case 'g':
                    holeType = DstvHole.HoleType.THoleWithAngle;
                    break;
                case 'l':
                    holeType = DstvHole.HoleType.DrillSlot;
                    break;
                case 'm':
                    holeType = DstvHole.HoleType.RoundPunch;
                    break;
                case 's':
                    holeType = DstvHole.HoleType.CounterSunk;
                    break;
                default:
                    holeType = default;
                    known = false;
                    break;
            }

            return known;
        }

        public static bool ConvertPowerCodeCharToPowerCode(char code, out SLPowerCode powerCode)
        {
            powerCode = code == 'z' ? SLPowerCode.NotNotrained : default;
            return code == 'z';
        }
    }
}
