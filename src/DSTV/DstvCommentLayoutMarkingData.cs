using System;

namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// The GUIDs of a Layouts comment block: the two parts the layout places.
    /// </summary>
    public class DstvCommentLayoutMarkingData
    {
        public Guid PrimaryGuid { get; set; }

        public Guid SecondaryGuid { get; set; }
    }
}
