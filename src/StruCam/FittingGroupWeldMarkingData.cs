/*
 * Holds the immutable GUIDs of a weld and of the two parts it joins, for a weld-marking fitting
 * group, set only by the constructor.
 */
using System;

namespace TALLENEX.StruCam
{
    public class FittingGroupWeldMarkingData
    {
        public FittingGroupWeldMarkingData(Guid weld, Guid primary, Guid secondary)
        {
            WeldGuid = weld;
            PrimaryGuid = primary;
            SecondaryGuid = secondary;
        }

        public Guid WeldGuid { get; }

        public Guid PrimaryGuid { get; }

        public Guid SecondaryGuid { get; }
    }
}
