namespace TALLENEX.StruCam
{
    public class ProfilePoint
    {
        public enum EdgeType
        {
            StraightEdge,
            ArcEdge,
            RadiusEdge,
        }

        public ProfilePoint(Piece piece, Face face, Pair point, Pair weldPrep1, Pair weldPrep2)
        {
            Piece = piece;
            Face = face;
            Point = point;
            WeldPrep1 = weldPrep1;
            WeldPrep2 = weldPrep2;
        }

        public Piece Piece { get; }

        public Face Face { get; set; }

        public Pair Point { get; }

        public double X => Point.X;

        public double Y => Point.Y;

        /// <summary>
        /// The first weld preparation: angle as X, height as Y.
        /// </summary>
        public Pair WeldPrep1 { get; }

        /// <summary>
        /// The second weld preparation: angle as X, height as Y.
        /// </summary>
        public Pair WeldPrep2 { get; }

        public DimensionReference DstvDimensionalReference { get; set; }

        public EdgeType SourceEdgeType { get; set; }
    }
}
