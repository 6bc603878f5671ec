/*
 * Holds the immutable pair of part GUIDs for a layout-marking fitting group, set only through the
 * constructor.
 */
using System;

namespace TALLENEX.StruCam
{
    public class FittingGroupLayoutMarkingData
    {
        public FittingGroupLayoutMarkingData(Guid primary, Guid secondary)
        {
            PrimaryGuid = primary;
            SecondaryGuid = secondary;
        }

        public Guid PrimaryGuid { get; }

        public Guid SecondaryGuid { get; }
    }
}
