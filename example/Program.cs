/*
 * Loads one DSTV part file through a Reader, turns it into a Piece with Process, and writes a text
 * summary of that piece to the console. Main checks the arguments first, then calls Read, and only
 * after Read succeeds calls Process on the same Reader. Print writes the header fields, section,
 * lengths and mitres, then one line for each hole, profile, fitting, slot line, bend, hole group
 * and fitting group.
 */
using System;
using System.IO;
using TALLENEX.DstvReader;
using TALLENEX.StruCam;

namespace DstvExample
{
    /// <summary>
    /// Reads the DSTV file named on the command line into a CAM piece and prints it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The only argument is the file path; with none, or with two or more, the usage line
            // is printed and the exit code is 1.
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: DstvExample <file.nc1>");
                return 1;
            }

            Reader reader = new Reader();
            // Only IO and access errors from Read become a message and exit code 1, and Process is
            // not reached in that case.
            try
            {
                reader.Read(args[0]);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                Console.WriteLine($"Cannot read {args[0]}: {exception.Message}");
                return 1;
            }

            // Exit code 0 means the file was read and printed.
            Print(reader.Process());
            return 0;
        }

        private static void Print(Piece piece)
        {
            Console.WriteLine($"Order {piece.OrderIdentification}, drawing {piece.DrawingIdentification}, " +
                              $"phase {piece.PhaseIdentification}, piece {piece.PieceIdentification}");
            Console.WriteLine($"Grade {piece.Grade}, quantity {piece.Quantity}");
            Console.WriteLine($"Section {piece.Section.Shape} {piece.Section.StockSize} " +
                              $"({string.Join(", ", piece.Section.Parameters)})");
            Console.WriteLine($"Length {piece.Length}, saw length {piece.SawLength}");
            Console.WriteLine($"Web mitres {string.Join(", ", piece.WebMitres)}; " +
                              $"flange mitres {string.Join(", ", piece.FlangeMitres)}");
            foreach (Hole hole in piece.HoleList)
            {
                Console.WriteLine($"Hole {hole.Face} X {hole.X} Y {hole.Y} diameter {hole.Diameter} " +
                                  $"{hole.ToolType} slot {hole.SlotId}");
            }

            foreach (Profile profile in piece.Profiles)
            {
                Console.WriteLine($"Profile {profile.Face} {profile.ProfileTypeSetting} " +
                                  $"{profile.ProfilePoints.Count} points");
            }

            foreach (Fitting fitting in piece.Fittings)
            {
                // A null or empty MarkName marks a scribed fitting: it prints its contour count
                // and the first contour's point count, or 0 points when there is no contour. Any
                // other name is a stamp, printed with its position.
                string what = string.IsNullOrEmpty(fitting.MarkName)
                    ? $"mark of {fitting.Contours.Count} contour(s), " +
                      $"{(fitting.Contours.Count > 0 ? fitting.Contours[0].Points.Count : 0)} points"
                    : $"stamp '{fitting.MarkName}' at X {fitting.X} Y {fitting.Y}";
                Console.WriteLine($"Fitting {fitting.Face} {what}");
            }

            foreach (SLPolyLine slotLine in piece.SLPolyLines)
            {
                Console.WriteLine($"Slot line {slotLine.Face} {slotLine.SLPoints.Count} points");
            }

            foreach (Bend bend in piece.Bends)
            {
                Console.WriteLine($"Bend ({bend.BendAxisStart.X}, {bend.BendAxisStart.Y}) to " +
                                  $"({bend.BendAxisEnd.X}, {bend.BendAxisEnd.Y}) angle {bend.BendAngle} " +
                                  $"radius {bend.BendRadius}");
            }

            foreach (HoleGroup holeGroup in piece.HoleGroups)
            {
                Console.WriteLine($"Hole group {holeGroup.TypeOfGroup} {holeGroup.Holes.Count} holes");
            }

            foreach (FittingGroup fittingGroup in piece.FittingGroups)
            {
                Console.WriteLine($"Fitting group {fittingGroup.TypeOfGroup} {fittingGroup.Fittings.Count} fittings");
            }
        }
    }
}
