using System.Collections.Generic;
using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// A slot line: the points of one SL block.
    /// </summary>
    public class DstvSLPolyLine
    {
        public DstvSLPolyLine()
        {
            CutPoint = new List<DstvSLPoint>();
        }

        public List<DstvSLPoint> CutPoint { get; set; }

        public Face Face { get; set; }
    }
}
