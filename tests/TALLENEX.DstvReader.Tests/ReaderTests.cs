/*
 * Drives the Reader end to end, either into a Piece through Process or into the raw DstvData model
 * through ProcessAsDstvFile, and pins down header mapping, block parsing, bad-line tolerance and
 * its static code converters. One test runs on a worker task with a timeout so that a read that
 * never finishes fails rather than stalls the run.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TALLENEX.DstvReader.DSTV;
using TALLENEX.StruCam;
using Xunit;

namespace TALLENEX.DstvReader.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void ProcessPutsTheHeaderOnThePiece()
        {
            // A length line with two numbers supplies both Length (1000) and SawLength (990).
            Piece piece = DstvText.Process(DstvText.Part("I", "1000.00 990.00"));

            Assert.Equal("ORD-1", piece.OrderIdentification);
            Assert.Equal("DRW-2", piece.DrawingIdentification);
            Assert.Equal("PH-3", piece.PhaseIdentification);
            Assert.Equal("P-4", piece.PieceIdentification);
            Assert.Equal("S355", piece.Grade);
            Assert.Equal(3, piece.Quantity);
            Assert.Equal("I", piece.Section.Shape);
            Assert.Equal("HEA200", piece.Section.StockSize);
            Assert.Equal(new[] { 190.0, 200.0, 10.0, 6.5, 18.0 }, piece.Section.Parameters);
            Assert.Equal(1000.0, piece.Length);
            Assert.Equal(990.0, piece.SawLength);
            // The header mitres 1 to 4 come out negated on the Piece: web 1 and 2 as -1 and -2,
            // and flange 3 and 4 reversed as -4 and -3.
            Assert.Equal(new[] { -1.0, -2.0 }, piece.WebMitres);
            Assert.Equal(new[] { -4.0, -3.0 }, piece.FlangeMitres);
        }

        [Fact]
        public void ProcessAsDstvFileGivesTheDstvModel()
        {
            DstvData data = DstvText.ProcessAsDstvFile(DstvText.Part(
                "I", "1000.00",
                "AK", "v 0.00o 0.00 0.00", "v 1000.00o 0.00 0.00", "v 1000.00o 190.00 0.00", "v 0.00o 190.00 0.00",
                "v 0.00o 0.00 0.00",
                "IK", "v 400.00o 50.00 0.00", "v 600.00o 50.00 0.00", "v 600.00o 150.00 0.00", "v 400.00o 50.00 0.00",
                "BO", "v 100.00u 50.00 22.00",
                "SI", "o 200.00o 100.00 0.00 10.00 P-4",
                "KO", "o 250.00o 20.00", "o 350.00o 20.00",
                "SL", "v 10.00o 20.00z", "v 60.00o 20.00 5.00",
                "KA", "10.00 0.00 10.00 190.00 90.00 5.00"));

            // The DSTV model keeps the raw header values, such as the flange end mitre as +4, and
            // keeps the ST comment line among HeaderComments.
            Assert.Equal(DstvUtility.Shape.I, data.Header.Shape);
            Assert.Equal(190.0, data.Header.ProfileHeight);
            Assert.Equal(4.0, data.Header.FlangeEndMitre);
            Assert.Equal(new[] { "** test part" }, data.HeaderComments);
            DstvHole hole = Assert.Single(data.Holes);
            // The u after the hole's X is expected to read as a Relative dimension reference.
            Assert.Equal((Face.Left, 100.0, 50.0, 22.0, DimensionReference.Relative),
                         (hole.Face, hole.X, hole.Y, hole.Diameter, hole.DimensionReference));
            // The raw external contour keeps all five AK points, including the repeated closing
            // point.
            Assert.Equal(5, Assert.Single(data.ExternalContours).ContourPoints.Count);
            Assert.Equal(DstvContour.ContourType.Internal, Assert.Single(data.InternalContours).TypeOfContour);
            DstvStamp stamp = Assert.Single(data.StampLists);
            Assert.Equal(("P-4", 10.0, Face.Top), (stamp.Text, stamp.TextHeight, stamp.Face));
            DstvScribeContour mark = Assert.Single(data.MarkContours);
            Assert.Equal(new[] { 250.0, 350.0 }, mark.MarkPoint.Select(point => point.X));
            DstvSLPolyLine slotLine = Assert.Single(data.SlotLines);
            // The z suffix on the first SL point is expected to give the NotNotrained power code,
            // and the third number on the second point is its radius, 5.
            Assert.Equal(DstvUtility.SLPowerCode.NotNotrained, slotLine.CutPoint[0].Power);
            Assert.Equal(5.0, slotLine.CutPoint[1].Radius);
            DstvBend bend = Assert.Single(data.BendLines);
            // The six KA numbers yield a bend axis ending at Y 190, an angle of 90 and a radius of
            // 5.
            Assert.Equal((190.0, 90.0, 5.0), (bend.YBendAxisEnd, bend.BendAngle, bend.BendRadius));
        }

        [Theory]
        [InlineData("BO")]
        [InlineData("AK")]
        [InlineData("KO")]
        [InlineData("SL")]
        [InlineData("KA")]
        public void FileEndingOnABlockHeaderIsReadWithoutHanging(string lastLine)
        {
            // Dropping EN leaves the file ending right after a bare block header. The 10-second
            // wait turns any endless loop into a failed assertion, and the hole read before it
            // must survive.
            string text = DstvText.Part("B", "1000.00", "BO", "v 100.00o 50.00 22.00", lastLine).Replace("\nEN\n", "\n");
            Task<DstvData> read = Task.Run(() => DstvText.ProcessAsDstvFile(text));

            Assert.True(read.Wait(TimeSpan.FromSeconds(10)));
            Assert.Single(read.Result.Holes);
        }

        [Fact]
        public void ValidBlockTellsBlockHeadersFromDataLines()
        {
            // ValidBlock trims the line and ignores case, so " ak " passes. It accepts
            // two-character codes such as E1 and rejects data lines, unknown codes and the single
            // letter B.
            Assert.True(Reader.ValidBlock("BO"));
            Assert.True(Reader.ValidBlock(" ak "));
            Assert.True(Reader.ValidBlock("E1"));
            Assert.False(Reader.ValidBlock("v 100.00o 50.00 22.00"));
            Assert.False(Reader.ValidBlock("X1"));
            Assert.False(Reader.ValidBlock("B"));
        }

        [Fact]
        public void SiLineWithThreeNumbersIsRejectedWithoutFailingTheFile()
        {
            // An SI line needs four numbers before its text. The PART line has only three, so it
            // is skipped and the file still yields the GOOD fitting.
            Piece piece = DstvText.Process(DstvText.Part(
                "B", "1000.00", "SI", "v 100.00o 50.00 0.00 10.00 GOOD", "v 100.00o 50.00 0.00 PART"));

            Assert.Equal("GOOD", Assert.Single(piece.Fittings).MarkName);
        }

        [Fact]
        public void CounterSunkHoleTakesTheDiameterOfThePlainHoleAtItsPosition()
        {
            // The s hole at X 100 is countersunk with head 30. The plain 18 hole 0.05 away merges
            // into it, so a single hole remains with diameter 18 and head 30.
            DstvData data = DstvText.ProcessAsDstvFile(DstvText.Part(
                "B", "1000.00", "BO", "v 100.00o 50.00s 30.00", "v 100.05o 50.00 18.00"));

            DstvHole hole = Assert.Single(data.Holes);
            Assert.Equal((DstvHole.HoleType.CounterSunk, 18.0, 30.0), (hole.TypeOfHole, hole.Diameter, hole.HeadDiameter));
        }

        [Fact]
        public void DstvCodesConvertAndUnknownCodesAreRefused()
        {
            // Profile codes match regardless of case, T maps to the CAM shape TEE, and unknown
            // profile, notch, reference and face codes return false.
            Assert.True(DstvUtility.ConvertProfileCode("ro", out DstvUtility.Shape shape));
            Assert.Equal(DstvUtility.Shape.RO, shape);
            Assert.False(DstvUtility.ConvertProfileCode("X", out _));
            DstvUtility.ConvertDstvShapeToShape(DstvUtility.Shape.T, out string camShape);
            Assert.Equal("TEE", camShape);
            Assert.False(DstvUtility.ConvertNotch('x', out _));
            Assert.False(DstvUtility.ConvertReferenceCodeToDimensionalReference('x', out _));
            Assert.False(StruCam.Utility.Utility.ConvertFaceToDSTVFace('x', out _));
        }
    }
}
