using System.Collections.Generic;
using System.Linq;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// The CAM piece a DSTV file describes: its header data, holes, profiles, fittings, slot lines and
    /// bends.
    /// </summary>
    public class Piece
    {
        public Piece()
        {
            WebMitres = new List<double>();
            FlangeMitres = new List<double>();
            HoleList = new List<Hole>();
            HoleGroups = new List<HoleGroup>();
            Profiles = new List<Profile>();
            Fittings = new List<Fitting>();
            FittingGroups = new List<FittingGroup>();
            SLPolyLines = new List<SLPolyLine>();
            Bends = new List<Bend>();
            HasExternalContours = true;
        }

        public string OrderIdentification { get; set; }

        public string Contract { get; set; }

        public string DrawingIdentification { get; set; }

        public string Mark { get; set; }

        public string PhaseIdentification { get; set; }

        public string PieceIdentification { get; set; }

        public string Grade { get; set; }

        public int Quantity { get; set; }

        public double Length { get; set; }

        public double SawLength { get; set; }

        public double Weight { get; set; }

        public double Area { get; set; }

        public Section Section { get; set; }

        public List<double> WebMitres { get; }

        public List<double> FlangeMitres { get; }

        public List<Hole> HoleList { get; }

        public List<HoleGroup> HoleGroups { get; }

        public List<Profile> Profiles { get; }

        public List<Fitting> Fittings { get; }

        public List<FittingGroup> FittingGroups { get; }

        public List<SLPolyLine> SLPolyLines { get; }

        public List<Bend> Bends { get; }

        /// <summary>
        /// True until the Reader finds no AK block and gives the piece its header outline instead.
        /// </summary>
        public bool HasExternalContours { get; set; }

        public bool IsProfile { get; set; }

        /// <summary>
        /// The largest and smallest X over all profile points and all holes; 0 and 0 when there is
        /// neither.
        /// </summary>
        public void CalculateXMaxMin(out double maxX, out double minX)
        {
            List<double> xValues = Profiles.SelectMany(profile => profile.ProfilePoints)
                                           .Select(point => point.X)
                                           .Concat(HoleList.Select(hole => hole.X))
                                           .ToList();
            maxX = xValues.Count > 0 ? xValues.Max() : 0.0;
            minX = xValues.Count > 0 ? xValues.Min() : 0.0;
        }

        /// <summary>
        /// Puts the internal cut-outs (ProfileType External) before the outer contours (Waste), each
        /// kept in its order, so cut-outs are cut before the piece is cut free. A second call changes
        /// nothing.
        /// </summary>
        public void ProcessInternalContours()
        {
            List<Profile> ordered = Profiles.Where(profile => profile.ProfileTypeSetting == Profile.ProfileType.External)
                                            .Concat(Profiles.Where(profile =>
                                                        profile.ProfileTypeSetting != Profile.ProfileType.External))
                                            .ToList();
            Profiles.Clear();
            Profiles.AddRange(ordered);
        }
    }
}
