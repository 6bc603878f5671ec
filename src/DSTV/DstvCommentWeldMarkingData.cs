using System;

namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// The GUIDs of a Welds comment block: the weld and the two parts it joins.
    /// </summary>
    public class DstvCommentWeldMarkingData
    {
        public Guid WeldGuid { get; set; }

        public Guid PrimaryGuid { get; set; }

        public Guid SecondaryGuid { get; set; }
    }
}
