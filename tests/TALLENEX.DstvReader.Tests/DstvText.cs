using TALLENEX.StruCam;

namespace TALLENEX.DstvReader.Tests
{
    /// <summary>
    /// Builds DSTV part files for the tests and runs them through the Reader.
    /// </summary>
    internal static class DstvText
    {
        /// <summary>
        /// A part with order ORD-1, drawing DRW-2, phase PH-3, piece P-4, grade S355, quantity 3,
        /// profile HEA200 of the given code, the given length line, height 190, flange width 200,
        /// flange thickness 10, web thickness 6.5, root radius 18, mitres 1 to 4; then the block
        /// lines and EN.
        /// </summary>
        public static string Part(string profileCode, string lengthLine, params string[] blockLines)
        {
            string[] header =
            {
                "ST", "** test part", "ORD-1", "DRW-2", "PH-3", "P-4", "S355", "3", "HEA200", profileCode, lengthLine,
                "190.00", "200.00", "10.00", "6.50", "18.00", "42.30", "1.14", "1.00", "2.00", "3.00", "4.00",
                "-", "-", "-", "-",
            };
            return string.Join("\n", header) + "\n" + string.Join("\n", blockLines) + "\nEN\n";
        }

        public static Piece Process(string text)
        {
            Reader reader = new Reader();
            reader.ReadFromString(text);
            return reader.Process();
        }

        public static DSTV.DstvData ProcessAsDstvFile(string text)
        {
            Reader reader = new Reader();
            reader.ReadFromString(text);
            return reader.ProcessAsDstvFile();
        }
    }
}
