/*
 * Feeds hand-built DSTV text through DstvText into the Reader and checks the CAM Piece that comes
 * back, so each test pins one conversion rule to concrete numbers. The header from DstvText.Part
 * fixes the section height at 190 and the flange width at 200, and those two values drive every
 * header outline and mirrored Y below. The last test calls the shared Geometry centre finder
 * directly, without a file.
 */
using System;
using System.Linq;
using TALLENEX.Shared.Geometry;
using TALLENEX.StruCam;
using Xunit;

namespace TALLENEX.DstvReader.Tests
{
    public class CamGeometryTests
    {
        [Fact]
        public void RoundedCornerGivesClockwiseWasteAndTheCutOutComesFirst()
        {
            // The AK corner at 1000,140 carries radius 50 on its way to 950,190, so the outline
            // gains an arc there. The IK cut-out is given clockwise: its shoelace sum, twice the
            // area, is -40000.
            Piece piece = DstvText.Process(DstvText.Part(
                "B", "1000.00",
                "AK", "v 0.00o 0.00 0.00", "v 1000.00o 0.00 0.00", "v 1000.00o 140.00 50.00", "v 950.00o 190.00 0.00",
                "v 0.00o 190.00 0.00", "v 0.00o 0.00 0.00",
                "IK", "v 400.00o 50.00 0.00", "v 400.00o 150.00 0.00", "v 600.00o 150.00 0.00", "v 600.00o 50.00 0.00",
                "v 400.00o 50.00 0.00"));

            Assert.Equal(2, piece.Profiles.Count);
            Profile cutOut = piece.Profiles[0];
            Assert.Equal(Profile.ProfileType.External, cutOut.ProfileTypeSetting);
            // The expected cut-out is the IK points reversed, without the repeated closing point,
            // which makes it anticlockwise. It sits at index 0 because internal cut-outs are
            // ordered ahead of the Waste outline.
            Assert.Equal(new[] { (600.0, 50.0), (600.0, 150.0), (400.0, 150.0), (400.0, 50.0) },
                         cutOut.ProfilePoints.Select(point => (point.X, point.Y)));

            Profile outline = piece.Profiles[1];
            Assert.Equal(Profile.ProfileType.Waste, outline.ProfileTypeSetting);
            // The AK points run anticlockwise, so the Waste outline is reversed to clockwise; it
            // starts at 0,190 and ends at 0,0 once the closing duplicate is dropped.
            Assert.Equal((0.0, 190.0), (outline.ProfilePoints[0].X, outline.ProfilePoints[0].Y));
            Assert.Equal((950.0, 190.0), (outline.ProfilePoints[1].X, outline.ProfilePoints[1].Y));
            Assert.Equal((0.0, 0.0), (outline.ProfilePoints.Last().X, outline.ProfilePoints.Last().Y));
            ProfilePoint[] arc = outline.ProfilePoints
                                        .Where(point => point.SourceEdgeType != ProfilePoint.EdgeType.StraightEdge)
                                        .ToArray();
            // The radius corner is expected to become five non-straight points, each lying 50 from
            // the centre 950,140 to six decimal places.
            Assert.Equal(5, arc.Length);
            Assert.All(arc, point => Assert.Equal(50.0, Math.Sqrt(Math.Pow(point.X - 950.0, 2) +
                                                                  Math.Pow(point.Y - 140.0, 2)), 6));
        }

        [Fact]
        public void NoAkBlockGivesTheHeaderOutline()
        {
            // With no AK block, the outline is built from the header: length 1000 by height 190 on
            // the Left face, clockwise from the top-left corner.
            Piece piece = DstvText.Process(DstvText.Part("B", "1000.00", "BO", "v 100.00o 50.00 22.00"));

            Assert.False(piece.HasExternalContours);
            Profile outline = Assert.Single(piece.Profiles);
            Assert.Equal(Face.Left, outline.Face);
            Assert.Equal(new[] { (0.0, 190.0), (1000.0, 190.0), (1000.0, 0.0), (0.0, 0.0) },
                         outline.ProfilePoints.Select(point => (point.X, point.Y)));
        }

        [Fact]
        public void HolesAreSortedByFaceThenXThenY()
        {
            Piece piece = DstvText.Process(DstvText.Part(
                "I", "1000.00", "BO", "v 300.00o 50.00 20.00", "o 100.00o 30.00 20.00", "v 100.00o 80.00 20.00",
                "v 100.00o 20.00 20.00"));

            // Top sorts before Left. Within Left, X comes first, so the X 300 hole goes last, and
            // the two holes at X 100 order by Y, 20 before 80.
            Assert.Equal(new[] { (Face.Top, 100.0, 30.0), (Face.Left, 100.0, 20.0), (Face.Left, 100.0, 80.0),
                                 (Face.Left, 300.0, 50.0) },
                         piece.HoleList.Select(hole => (hole.Face, hole.X, hole.Y)));
        }

        [Fact]
        public void LengthGrowsOnlyWhenTheGeometryExceedsItByMoreThanThirty()
        {
            // A hole at X 1020 overruns the 1000 length by 20, within 30, so the length stays; one
            // at X 1100 overruns it by 100, so the length becomes 1100.
            Piece within = DstvText.Process(DstvText.Part("B", "1000.00", "BO", "v 1020.00o 50.00 20.00"));
            Piece beyond = DstvText.Process(DstvText.Part("B", "1000.00", "BO", "v 1100.00o 50.00 20.00"));

            Assert.Equal(1000.0, within.Length);
            Assert.Equal(1100.0, beyond.Length);
        }

        [Fact]
        public void TeeIsRemappedToCamFacesWithYMirroredOnFrontAndRear()
        {
            Piece piece = DstvText.Process(DstvText.Part(
                "T", "1000.00",
                "AK", "v 0.00o 0.00 0.00", "v 1000.00o 0.00 0.00", "v 1000.00o 40.00 0.00", "v 0.00o 40.00 0.00",
                "v 0.00o 0.00 0.00",
                "BO", "v 100.00o 30.00 18.00", "o 200.00o 60.00 18.00",
                "KO", "v 300.00o 20.00", "v 400.00o 20.00"));

            // On a tee the DSTV v face maps to Front with Y mirrored about the 190 depth (30
            // becomes 160). The o face maps to Right with Y kept (60). Right sorts ahead of Front.
            Assert.Equal(new[] { (Face.Right, 200.0, 60.0), (Face.Front, 100.0, 160.0) },
                         piece.HoleList.Select(hole => (hole.Face, hole.X, hole.Y)));
            Profile profile = Assert.Single(piece.Profiles);
            Assert.True(piece.IsProfile);
            Assert.Equal(Face.Front, profile.Face);
            // The AK Y values 0 and 40 mirror to 190 and 150 on Front, and the reversal to
            // clockwise starts the outline at 0,190.
            Assert.Equal(new[] { (0.0, 190.0), (1000.0, 190.0), (1000.0, 150.0), (0.0, 150.0) },
                         profile.ProfilePoints.Select(point => (point.X, point.Y)));
            Fitting mark = Assert.Single(piece.Fittings);
            Contour contour = Assert.Single(mark.Contours);
            Assert.Equal((Face.Front, Face.Front), (mark.Face, contour.Face));
            // The KO mark on v moves to Front, and its Y of 20 mirrors to 190 minus 20, giving
            // 170.
            Assert.Equal(new[] { (300.0, 170.0), (400.0, 170.0) }, contour.Points.Select(point => (point.X, point.Y)));
        }

        [Fact]
        public void CentreLiesLeftForPositiveRadiusRightForNegativeAndFailsBeyondTheDiameter()
        {
            // For the chord 0,0 to 10,0 the half chord is 5, so radius 5√2 puts the centre 5 off
            // the chord. A positive radius puts it left of the direction of travel, at 5,5; a
            // negative one puts it right, at 5,-5.
            double radius = 5.0 * Math.Sqrt(2.0);

            Assert.True(Geometry.FindCentreFromRadiusAndTwoPoints(0, 0, 10, 0, radius, out double x, out double y));
            Assert.Equal((5.0, 5.0), (Math.Round(x, 9), Math.Round(y, 9)));
            Assert.True(Geometry.FindCentreFromRadiusAndTwoPoints(0, 0, 10, 0, -radius, out x, out y));
            Assert.Equal((5.0, -5.0), (Math.Round(x, 9), Math.Round(y, 9)));
            // A radius a hair under the half chord still succeeds and yields exactly the midpoint.
            // Radius 4 fails but still leaves the midpoint in the outputs. Coincident points fail
            // outright.
            Assert.True(Geometry.FindCentreFromRadiusAndTwoPoints(0, 0, 10, 0, 4.99999999, out x, out y));
            Assert.Equal((5.0, 0.0), (x, y));
            Assert.False(Geometry.FindCentreFromRadiusAndTwoPoints(0, 0, 10, 0, 4.0, out x, out y));
            Assert.Equal((5.0, 0.0), (x, y));
            Assert.False(Geometry.FindCentreFromRadiusAndTwoPoints(3, 3, 3, 3, 4.0, out x, out y));
        }
    }
}
