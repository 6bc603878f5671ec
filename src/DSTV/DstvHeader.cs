/*
 * Holds the parsed DSTV header values: identifiers, grade, quantity, profile, dimensions and
 * mitres. DstvData keeps one as its Header and reads Length and ProfileHeight from it when it
 * builds a fallback outline.
 */
namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// The header lines that follow ST, in file order.
    /// </summary>
    public class DstvHeader
    {
        public DstvHeader()
        {
            // TextInformation starts as four null strings rather than null, so indexes 0 to 3 are
            // usable before any text is stored.
            TextInformation = new string[4];
        }

        public string OrderIdentification { get; set; }

        public string DrawingIdentification { get; set; }

        public string PhaseIdentification { get; set; }

        public string PieceIdentification { get; set; }

        public string SteelQuality { get; set; }

        public int Quantity { get; set; }

        public string ProfileName { get; set; }

        public DstvUtility.Shape Shape { get; set; }

        public double Length { get; set; }

        public double SawLength { get; set; }

        public double ProfileHeight { get; set; }

        public double FlangeWidth { get; set; }

        public double FlangeThickness { get; set; }

        public double WebThickness { get; set; }

        public double RootRadius { get; set; }

        public double WeightPerMetre { get; set; }

        public double PaintingSurface { get; set; }

        public double WebStartMitre { get; set; }

        public double WebEndMitre { get; set; }

        public double FlangeStartMitre { get; set; }

        public double FlangeEndMitre { get; set; }

        public string[] TextInformation { get; set; }
    }
}
