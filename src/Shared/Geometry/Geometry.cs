using System;

namespace TALLENEX.Shared.Geometry
{
    public static class Geometry
    {
        /// <summary>
        /// The centre of the circle of radius |radius| through both points: on the left of the
        /// direction from the first point to the second for a positive radius (an anticlockwise
        /// sweep), on the right for a negative one. Returns false, with the chord's midpoint as the
        /// centre, when the points coincide or lie more than 2|radius| apart. A chord longer than
        /// 2|radius| only by rounding (1e-6 relative) gives the half circle centred on its midpoint.
        /// </summary>
        public static bool FindCentreFromRadiusAndTwoPoints(double x1, double y1, double x2, double y2, double radius,
                                                            out double xCentre, out double yCentre)
        {
            const double ROUNDING = 1e-6;
            double dx = x2 - x1;
            double dy = y2 - y1;
            double chord = Math.Sqrt((dx * dx) + (dy * dy));
            double absRadius = Math.Abs(radius);
            xCentre = (x1 + x2) / 2.0;
            yCentre = (y1 + y2) / 2.0;

            if (chord == 0.0 || chord > 2.0 * absRadius * (1.0 + ROUNDING))
            {
                return false;
            }

            double halfChord = chord / 2.0;
            double offset = Math.Sqrt(Math.Max(0.0, (absRadius * absRadius) - (halfChord * halfChord)));
            double side = radius > 0.0 ? 1.0 : -1.0;
            // (-dy, dx) is the chord direction turned a quarter anticlockwise, to its left
            xCentre += side * offset * (-dy / chord);
            yCentre += side * offset * (dx / chord);
            return true;
        }
    }
}
