/*
 * Groups fittings under a fixed type, and for weld or layout groups holds the GUID data given at
 * construction. Type and marking data cannot change after that. Fittings are added only through
 * AddFitting and read back in insertion order.
 */
using System.Collections.Generic;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// Fittings that a DSTV comment block groups. A weld or layout marking group carries the GUIDs
    /// its block gave.
    /// </summary>
    public class FittingGroup
    {
        public enum GroupType
        {
            Standard,
            WeldMarking,
            LayoutMarking,
        }

        private readonly List<Fitting> mFittings;

        public FittingGroup(GroupType groupType)
        {
            TypeOfGroup = groupType;
            mFittings = new List<Fitting>();
        }

        /// <summary>
        /// Each data constructor sets only its own property and leaves the other marking data null;
        /// the one-argument constructor leaves both null.
        /// </summary>
        public FittingGroup(GroupType groupType, FittingGroupWeldMarkingData weldMarkingData)
            : this(groupType)
        {
            WeldMarkingData = weldMarkingData;
        }

        public FittingGroup(GroupType groupType, FittingGroupLayoutMarkingData layoutMarkingData)
            : this(groupType)
        {
            LayoutMarkingData = layoutMarkingData;
        }

        public GroupType TypeOfGroup { get; }

        public FittingGroupWeldMarkingData WeldMarkingData { get; }

        public FittingGroupLayoutMarkingData LayoutMarkingData { get; }

        /// <summary>
        /// Fittings is a read-only view of the live list, so it also shows fittings added later.
        /// </summary>
        public IReadOnlyList<Fitting> Fittings => mFittings;

        public void AddFitting(Fitting fitting)
        {
            mFittings.Add(fitting);
        }
    }
}
