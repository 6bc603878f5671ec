/*
 * Checks how comment lines starting with two asterisks and BEGIN or END group the items between
 * them. With Process they become hole groups and fitting groups on the Piece; with
 * ProcessAsDstvFile they stay raw comment blocks that point at the same DSTV objects. Items
 * outside any block are still read but join no group. Block keywords are matched without regard to
 * case.
 */
using System;
using System.Linq;
using TALLENEX.DstvReader.DSTV;
using TALLENEX.StruCam;
using Xunit;

namespace TALLENEX.DstvReader.Tests
{
    public class CommentBlockTests
    {
        /// <summary>
        /// Three distinct, well-formed GUIDs; the tests only compare them after Guid.Parse.
        /// </summary>
        private const string WELD = "11111111-1111-1111-1111-111111111111";
        private const string PRIMARY = "22222222-2222-2222-2222-222222222222";
        private const string SECONDARY = "33333333-3333-3333-3333-333333333333";

        [Fact]
        public void HolesInAssemblyAndWorkshopBlocksFormHoleGroups()
        {
            Piece piece = DstvText.Process(DstvText.Part(
                "B", "1000.00",
                "** BEGIN AssemblyHoles", "BO", "v 100.00o 50.00 20.00", "v 200.00o 50.00 20.00", "** END AssemblyHoles",
                "** BEGIN WorkshopHoles", "BO", "v 300.00o 50.00 18.00", "** END WorkshopHoles",
                "BO", "v 400.00o 50.00 16.00"));

            // All four holes stay in HoleList whether grouped or not. AssemblyHoles gives a
            // Standard group and WorkshopHoles a Workshop group. The X 400 hole lies outside both
            // blocks, so it adds no group.
            Assert.Equal(4, piece.HoleList.Count);
            Assert.Equal(2, piece.HoleGroups.Count);
            Assert.Equal(HoleGroup.GroupType.Standard, piece.HoleGroups[0].TypeOfGroup);
            Assert.Equal(new[] { 100.0, 200.0 }, piece.HoleGroups[0].Holes.Select(hole => hole.X));
            Assert.Equal(HoleGroup.GroupType.Workshop, piece.HoleGroups[1].TypeOfGroup);
            Assert.Equal(300.0, Assert.Single(piece.HoleGroups[1].Holes).X);
        }

        [Fact]
        public void WeldAndLayoutBlocksFormMarkingFittingGroups()
        {
            Piece piece = DstvText.Process(DstvText.Part(
                "B", "1000.00",
                "** BEGIN Welds", "** WeldGuid=" + WELD, "** PrimaryGuid=" + PRIMARY, "** SecondaryGuid=" + SECONDARY,
                "KO", "v 10.00o 20.00", "v 50.00o 20.00", "SI", "v 30.00o 40.00 0.00 10.00 W1", "** END Welds",
                "** begin layouts", "** PrimaryGuid=" + PRIMARY, "** SecondaryGuid=" + SECONDARY,
                "KO", "v 60.00o 20.00", "v 90.00o 20.00", "** END Layouts",
                "** BEGIN Welds", "** WeldGuid=not-a-guid", "** PrimaryGuid=" + PRIMARY, "** SecondaryGuid=" + SECONDARY,
                "KO", "v 100.00o 20.00", "v 150.00o 20.00", "** END Welds",
                "KO", "v 500.00o 20.00", "v 600.00o 20.00"));

            // Five fittings: a KO and an SI in the first weld block, one KO in the layout, one in
            // the weld block with a bad GUID, and one loose. Only the three blocked ones form
            // groups.
            Assert.Equal(5, piece.Fittings.Count);
            Assert.Equal(3, piece.FittingGroups.Count);
            FittingGroup weld = piece.FittingGroups[0];
            Assert.Equal(FittingGroup.GroupType.WeldMarking, weld.TypeOfGroup);
            Assert.Equal((Guid.Parse(WELD), Guid.Parse(PRIMARY), Guid.Parse(SECONDARY)),
                         (weld.WeldMarkingData.WeldGuid, weld.WeldMarkingData.PrimaryGuid,
                          weld.WeldMarkingData.SecondaryGuid));
            // The KO mark has no text, so its MarkName is empty, while the SI fitting carries W1.
            Assert.Equal(new[] { string.Empty, "W1" }, weld.Fittings.Select(fitting => fitting.MarkName));
            FittingGroup layout = piece.FittingGroups[1];
            Assert.Equal(FittingGroup.GroupType.LayoutMarking, layout.TypeOfGroup);
            Assert.Equal((Guid.Parse(PRIMARY), Guid.Parse(SECONDARY)),
                         (layout.LayoutMarkingData.PrimaryGuid, layout.LayoutMarkingData.SecondaryGuid));
            Assert.Single(layout.Fittings);
            // The weld block whose WeldGuid fails to parse still groups its fitting, but as
            // Standard with null weld data. The lower-case begin layouts line shows block names
            // match across case.
            FittingGroup unparsed = piece.FittingGroups[2];
            Assert.Equal(FittingGroup.GroupType.Standard, unparsed.TypeOfGroup);
            Assert.Null(unparsed.WeldMarkingData);
            Assert.Single(unparsed.Fittings);
        }

        [Fact]
        public void ProcessAsDstvFileListsTheBlocksWithTheirItems()
        {
            DstvData data = DstvText.ProcessAsDstvFile(DstvText.Part(
                "B", "1000.00",
                "** BEGIN AssemblyHoles", "BO", "v 100.00o 50.00 20.00", "v 200.00o 50.00 20.00", "** END AssemblyHoles",
                "** BEGIN Welds", "** WeldGuid=" + WELD, "** PrimaryGuid=" + PRIMARY, "** SecondaryGuid=" + SECONDARY,
                "KO", "v 10.00o 20.00", "v 50.00o 20.00", "** END Welds"));

            // ItemsInBlock holds the same objects as the top-level lists, checked by reference for
            // the mark contour, and a weld block exposes its parsed GUIDs through BlockData.
            Assert.Equal(2, data.CommentBlocks.Count);
            DstvCommentBlock holes = data.CommentBlocks[0];
            Assert.Equal(DstvCommentBlock.BlockType.AssemblyHoles, holes.TypeOfBlock);
            Assert.Equal(data.Holes, holes.ItemsInBlock.Cast<DstvHole>());
            DstvCommentBlock welds = data.CommentBlocks[1];
            Assert.Equal(DstvCommentBlock.BlockType.Welds, welds.TypeOfBlock);
            Assert.Same(Assert.Single(data.MarkContours), Assert.Single(welds.ItemsInBlock));
            Assert.Equal(Guid.Parse(WELD), Assert.IsType<DstvCommentWeldMarkingData>(welds.BlockData).WeldGuid);
        }

        [Fact]
        public void BoundaryLinesNeedBeginOrEndAndAKnownType()
        {
            // Boundary lines need the two-asterisk prefix, though the space after it is optional;
            // BEGIN or END in any case; and a known block type. Bolts, a data line, or a missing
            // prefix gives false.
            Assert.True(DstvCommentBlock.ParseLineForBoundaryTokens("** begin WELDS", out var blockType, out var boundary));
            Assert.Equal((DstvCommentBlock.BlockType.Welds, DstvCommentBlock.Boundary.Open), (blockType, boundary));
            Assert.True(DstvCommentBlock.ParseLineForBoundaryTokens("**END Layouts", out blockType, out boundary));
            Assert.Equal((DstvCommentBlock.BlockType.Layouts, DstvCommentBlock.Boundary.Close), (blockType, boundary));
            Assert.False(DstvCommentBlock.ParseLineForBoundaryTokens("** BEGIN Bolts", out _, out _));
            Assert.False(DstvCommentBlock.ParseLineForBoundaryTokens("** WeldGuid=" + WELD, out _, out _));
            Assert.False(DstvCommentBlock.ParseLineForBoundaryTokens("BEGIN Welds", out _, out _));
        }
    }
}
