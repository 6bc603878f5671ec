using System.Collections.Generic;

namespace TALLENEX.StruCam
{
    /// <summary>
    /// Holes that a DSTV comment block groups: AssemblyHoles give a Standard group, WorkshopHoles a
    /// Workshop one.
    /// </summary>
    public class HoleGroup
    {
        public enum GroupType
        {
            Standard,
            Workshop,
        }

        private readonly List<Hole> mHoles;

        public HoleGroup(GroupType groupType)
        {
            TypeOfGroup = groupType;
            mHoles = new List<Hole>();
        }

        public GroupType TypeOfGroup { get; }

        public IReadOnlyList<Hole> Holes => mHoles;

        public void AddHole(Hole hole)
        {
            mHoles.Add(hole);
        }
    }
}
