/*
 * Parses DSTV steel-part text into a Piece. Read or ReadFromString trims and appends the file's
 * lines. Process then runs block passes that share one line cursor. The header pass starts where
 * the cursor stands; each later pass rewinds to line zero and scans for its own headers: BO holes,
 * AK and IK contours, KO/PU/SI marks, SL slot lines and KA bends. All results go into one
 * DstvData, which MapToCam then copies into the Piece. Comment blocks found above BO, KO, PU and
 * SI blocks are recorded so their holes and marks can later become hole groups and fitting groups,
 * while ProcessAsDstvFile runs the same passes but returns the raw DstvData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using TALLENEX.StruCam.Utility;
using TALLENEX.Shared.Geometry;

using DimensionReference = TALLENEX.StruCam.DimensionReference;
using System.Globalization;

using TALLENEX.StruCam;


namespace TALLENEX.DstvReader
{
    /// <summary>
    /// A reader keeps its lines and its DstvData between calls: Read and ReadFromString append to
    /// mLines and every pass writes into the same mDSTVData, so text read twice into one instance
    /// sits one copy after the other in a single line list.
    /// </summary>
    public class Reader
    {
        private const string STARTBLOCK = "ST";
        private const string BOBLOCK = "BO";
        private const string AKBLOCK = "AK";
        private const string IKBLOCK = "IK";
        private const string SIBLOCK = "SI";
        private const string KOBLOCK = "KO";
        private const string COMMENT = "**";
        private const string FACECODES = "ouvh";
        private const string DIMENSIONCODES = "o su";
        private const string HOLECODES = "hlms ";
        private const string SLOTCODES = "l";
        /// <summary>
        /// Matches one number: an optional minus sign, digits and an optional decimal part, or a
        /// fraction starting with a point. In "o 12.5u -3 .75" it yields "12.5", "-3" and ".75";
        /// the line parsers then read code letters at the position just after a match's end index.
        /// </summary>
        private const string TOMATCH = "(-?\\d+\\.?\\d*|\\.\\d+)";
        /// <summary>
        /// How many text-information lines ProcessHeaderBlock reads after the mitre values; each
        /// goes into TextInformation at index 0 to 3.
        /// </summary>
        private const int NUMBEROFCOMMENTLINES = 4;
        /// <summary>
        /// Fewest profile points ProcessContourToCam accepts, counted before the repeated closing
        /// point is removed, so a kept profile has at least three points left.
        /// </summary>
        private const int MINIMUMCONTOURPOINTS = 4;
        private const int MINIMUMKOPOINTS = 2;
        /// <summary>
        /// Per-axis distance below which TidyCounterSunkHoles treats two neighbouring holes as
        /// sitting at the same position.
        /// </summary>
        private const double TOLD1 = 0.1;

        /// <summary>
        /// Destination of every pass. ProcessHoleLine, ProcessSLLine, ProcessSILine and
        /// ProcessKALine set it to null when a matched number fails double parsing, after which
        /// DstvPiece returns null.
        /// </summary>
        private DSTV.DstvData mDSTVData;
        /// <summary>
        /// Trimmed file lines; all block, comment and code-letter matching is done on these trimmed
        /// copies, so leading spaces never shift the character positions the parsers read.
        /// </summary>
        private List<string> mLines;
        /// <summary>
        /// Single cursor shared by every pass and helper. The block passes other than the header
        /// reset it to zero and the helpers move it, so passes must run one after another, never
        /// interleaved.
        /// </summary>
        private int mCurrentLine;
        private DstvVersion mVersion;

        public Reader()
        {
            mDSTVData = new DSTV.DstvData();
            mLines = new List<string>();
            mCurrentLine = 0;
        }

        /// <summary>
        /// Results land in the caller's DstvData instead of a fresh one, so the caller sees them
        /// through its own reference as well as through DstvPiece.
        /// </summary>
        public Reader(DSTV.DstvData dstvData)
        {
            mDSTVData = dstvData;
            mLines = new List<string>();
            mCurrentLine = 0;
        }

        private int CurrentLineNumber
        {
            get => mCurrentLine;
            set => mCurrentLine = value;
        }

        public DstvVersion Version
        {
            get => mVersion;
            set => mVersion = value;
        }

        public DSTV.DstvData DstvPiece => mDSTVData;

        public static bool ValidBlock(string line)
        {
            // Tells the data loops where one block's lines stop. Case is ignored through ToUpper,
            // but the trimmed line must be exactly two characters long, so a data line such as "v
            // 10" is never a header.
            bool blockRead = false;
            string trimmedLine = line.Trim();
            if (trimmedLine.Length == 2)
            {
                string upperCaseLine = trimmedLine.ToUpper();

                switch (upperCaseLine)
                {
                    case STARTBLOCK:  //Start
                    case "EN":  //End
                    case BOBLOCK:  //BO
                    case SIBLOCK:  //SI
                    case AKBLOCK:  //AK
                    case IKBLOCK:  //IK
                    case "PU":  //PU
                    case KOBLOCK:  //KO
                    case "SC":
                    case "TO":
                    case "UE":
                    case "PR":
                    case "KA":
                    case "IN":
                    case "SL":
                        blockRead = true;
                        break;

                    default:
                        // Any other two-character line counts when its second character parses as
                        // a digit and its first letter is E, B, S, A, I, P or K: "b3" passes,
                        // while "X1" and "BX" do not.
                        if (int.TryParse(trimmedLine.Substring(1, 1), NumberStyles.Any, CultureInfo.InvariantCulture,
                                         out var _))
                        {
                            string codeLetter = trimmedLine.Substring(0, 1).ToUpper();
                            switch (codeLetter)
                            {
                                case "E":
                                case "B":
                                case "S":
                                case "A":
                                case "I":
                                case "P":
                                case "K":
                                    blockRead = true;
                                    break;
                            }
                        }

                        break;
                }
            }

            return blockRead;
        }

        public void Read(string fileName)
        {
            // Only stores the trimmed lines; nothing is parsed until Process or ProcessAsDstvFile
            // runs.
            using (StreamReader sr = new StreamReader(fileName))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    mLines.Add(line.Trim());
                }
            }
        }

        public void ReadFromString(string fileContents)
        {
            // Same as Read but for text already in memory; StringReader.ReadLine splits on CR, LF
            // or CR LF, so either line ending works.
            using (StringReader sr = new StringReader(fileContents))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    mLines.Add(line.Trim());
                }
            }
        }

        //reads a dstv file and returns a camfile
        public Piece Process()
        {
            // Order matters: holes and marks must be parsed, and their comment blocks recorded,
            // before MapToCam, because mapping is where those blocks become hole groups and
            // fitting groups. AK blocks are parsed before IK blocks, each in its own full pass.
            Piece currentPiece = new Piece();

            ProcessHeaderBlock(mDSTVData);
            ProcessBoBlocks(mDSTVData);
            ProcessContourBlocks(mDSTVData, DSTV.DstvContour.ContourType.External);
            ProcessContourBlocks(mDSTVData, DSTV.DstvContour.ContourType.Internal);
            ProcessScribeBlocks_KO_PU_SI(mDSTVData);
            ProcessSLBlock(mDSTVData);
            ProcessKABlocks(mDSTVData);
            MapToCam(mDSTVData, currentPiece);

            currentPiece.ProcessInternalContours();

            return currentPiece;
        }

        public DSTV.DstvData ProcessAsDstvFile()
        {
            // Same passes in the same order as Process, returning the filled DstvData without
            // building a Piece.
            ProcessHeaderBlock(mDSTVData);
            ProcessBoBlocks(mDSTVData);
            ProcessContourBlocks(mDSTVData, DSTV.DstvContour.ContourType.External);
            ProcessContourBlocks(mDSTVData, DSTV.DstvContour.ContourType.Internal);
            ProcessScribeBlocks_KO_PU_SI(mDSTVData);
            ProcessSLBlock(mDSTVData);
            ProcessKABlocks(mDSTVData);
            return mDSTVData;
        }

        private DSTV.DstvCommentBlock ReadCommentBlock()
        {
            // Collects a comment block starting at the cursor. The first line must parse as an
            // opening boundary; following comment lines are then added until a non-comment line,
            // another boundary line or the last line. The cursor is left on the line that stopped
            // the collection.
            List<string> commentBlockLines = new List<string>();
            bool done = false;
            bool moreToGo = mCurrentLine < mLines.Count - 1;
            // True only on the first loop pass, which checks for the opening boundary instead of
            // an ordinary comment line.
            bool foundFirstCommentLine = true;
            while (!done & moreToGo)
            {
                string currentLine = mLines[CurrentLineNumber];
                DSTV.DstvCommentBlock.BlockType blockType;
                DSTV.DstvCommentBlock.Boundary boundary;
                if (foundFirstCommentLine)
                {
                    if (DSTV.DstvCommentBlock.ParseLineForBoundaryTokens(
                            currentLine, out blockType, out boundary) &&
                        boundary == DSTV.DstvCommentBlock.Boundary.Open)
                    {
                        commentBlockLines.Add(currentLine);
                        moreToGo = GetNextLineNumber();
                    }
                    else
                        done = true;
                }
                else
                {
                    bool isCommentLine = CommentLine(currentLine);
                    bool isBoundary = DSTV.DstvCommentBlock.ParseLineForBoundaryTokens(
                        currentLine, out blockType, out boundary);
                    // A second boundary, such as the block's closing line, ends the collection and
                    // is not added to the lines passed to ParseBeginBlock.
                    if (isBoundary || !isCommentLine)
                        done = true;
                    else
                    {
                        commentBlockLines.Add(currentLine);
                        moreToGo = GetNextLineNumber();
                    }
                }

                foundFirstCommentLine = false;
            }

            // Null when the first line was not an opening boundary, so callers test for null
            // rather than for an empty block.
            DSTV.DstvCommentBlock foundBlock = null;
            if (commentBlockLines.Count > 0)
            {
                foundBlock = new DSTV.DstvCommentBlock();
                foundBlock.ParseBeginBlock(commentBlockLines);
            }

            return foundBlock;
        }

        private DSTV.DstvCommentBlock ReadEnclosingCommentBlock(out int foundOnLine)
        {
            // Looks upward from the line above the cursor for the nearest non-empty line that
            // parses as a boundary, and reads a block only if that line opens one. A data block
            // therefore counts as enclosed only when no other boundary lies between it and the
            // opener. foundOnLine is the opener's index, or -1.
            DSTV.DstvCommentBlock foundBlock = null;
            foundOnLine = -1;

            int oldLine = CurrentLineNumber;
            int searchLine = CurrentLineNumber;

            bool done = false;
            DSTV.DstvCommentBlock.BlockType blockType = 0;
            DSTV.DstvCommentBlock.Boundary boundary = 0;

            while (!done && searchLine > 0)
            {
                searchLine--;
                string currentLine = mLines[searchLine];
                if (!string.IsNullOrEmpty(currentLine) &&
                    DSTV.DstvCommentBlock.ParseLineForBoundaryTokens(currentLine, out blockType, out boundary))
                {
                    done = true;
                }
            }

            if (blockType != 0 && boundary == DSTV.DstvCommentBlock.Boundary.Open)
            {
                foundOnLine = searchLine;
                CurrentLineNumber = searchLine;
                foundBlock = ReadCommentBlock();
            }

            // ReadCommentBlock moved the cursor; restoring it keeps the calling pass on its own
            // block header.
            CurrentLineNumber = oldLine;
            return foundBlock;
        }

        private void GetActiveCommentBlockAtCurrentLine(ref DSTV.DstvCommentBlock activeCommentBlock,
                                                        ref int activeCommentBlockLine)
        {
            // A block found on a new line replaces the active one and is appended to CommentBlocks
            // once. Seeing the same opener line again keeps the existing object, so items from
            // several data blocks under one opener gather on a single block. When no enclosing
            // block is found, the state resets to null and -1.
            int foundOnLine = -1;
            DSTV.DstvCommentBlock newBlock = ReadEnclosingCommentBlock(out foundOnLine);
            if (newBlock != null && (activeCommentBlock == null || (foundOnLine != activeCommentBlockLine)))
            {
                activeCommentBlock = newBlock;
                activeCommentBlockLine = foundOnLine;
                mDSTVData.CommentBlocks.Add(activeCommentBlock);
            }
            else if (newBlock == null)
            {
                activeCommentBlock = null;
                activeCommentBlockLine = -1;
            }
        }


        private void ProcessScribeBlocks_KO_PU_SI(DSTV.DstvData dstvData)
        {
            // Rewinds because the header and earlier passes left the cursor elsewhere. KO, PU and
            // SI headers are found in file order, and scribeType tells which branch parses the
            // lines that follow.
            CurrentLineNumber = 0;
            List<string> markTypes = new List<string> { KOBLOCK, "PU", SIBLOCK };
            string scribeType = string.Empty;
            bool foundData = GetNextBlock(markTypes, out scribeType);

            int lastCommentBlockLine = -1;
            DSTV.DstvCommentBlock activeCommentBlock = null;

            while (foundData)
            {
                // Called while the cursor is still on the block header, because
                // ReadEnclosingCommentBlock searches upward from the cursor.
                GetActiveCommentBlockAtCurrentLine(ref activeCommentBlock, ref lastCommentBlockLine);

                bool moreToGo = GetNextLineNumber();
                if (moreToGo)
                {
                    string currentLine = mLines[CurrentLineNumber];
                    // A header followed directly by another header gives reachedNewGroup true at
                    // once, so that block adds nothing.
                    bool reachedNewGroup = ValidBlock(currentLine);

                    if (string.Compare(scribeType, SIBLOCK) == 0)
                    {
                        // For SI, each non-empty, non-comment line is its own stamp, stored
                        // immediately and also attached to the active comment block.
                        while (!reachedNewGroup & moreToGo)
                        {
                            if (!CommentLine(currentLine) && !string.IsNullOrEmpty(currentLine))
                            {
                                DSTV.DstvStamp stamp = new DSTV.DstvStamp();
                                // A stamp line that fails to parse returns from the whole KO/PU/SI
                                // pass, so later mark blocks in the file are not read.
                                if (ProcessSILine(currentLine, stamp))
                                {
                                    dstvData.StampLists.Add(stamp);
                                    if (activeCommentBlock != null)
                                    {
                                        activeCommentBlock.ItemsInBlock.Add(stamp);
                                    }
                                }
                                else
                                    return;
                            }

                            moreToGo = GetNextLineNumber();
                            // When GetNextLineNumber reports the end, the cursor stays on the last
                            // line and that line is reread; it is not parsed again because
                            // moreToGo is now false.
                            currentLine = mLines[CurrentLineNumber];
                            reachedNewGroup = ValidBlock(currentLine);
                        }
                    }
                    else
                    {
                        // PU blocks give curved marks; KO blocks give straight ones.
                        DSTV.DstvScribeContour.MarkType markType = string.Compare(scribeType, "PU") == 0
                            ? DSTV.DstvScribeContour.MarkType.CurveMark
                            : DSTV.DstvScribeContour.MarkType.StraightMark;

                        // All points of one KO or PU block share the first point's face: setFace
                        // captures it from the first point, and every later point is overwritten
                        // with it.
                        bool setFace = true;
                        DSTV.DstvScribeContour scribeContour = new DSTV.DstvScribeContour(markType);
                        StruCam.Face face = Face.None;

                        while (!reachedNewGroup & moreToGo)
                        {
                            if (!CommentLine(currentLine) && !string.IsNullOrEmpty(currentLine))
                            {
                                DSTV.DstvScribePoint scribePoint = new DSTV.DstvScribePoint();
                                // A bad point ends this block without storing its contour, but the
                                // pass carries on with the next mark block.
                                if (!ProcessKOLine(currentLine, scribePoint))
                                    break;

                                scribeContour.MarkPoint.Add(scribePoint);
                                if (setFace)
                                {
                                    face = scribePoint.Face;
                                    setFace = false;
                                }
                                else
                                    scribePoint.Face = face;
                            }

                            moreToGo = GetNextLineNumber();
                            currentLine = mLines[CurrentLineNumber];
                            reachedNewGroup = ValidBlock(currentLine);
                            // The contour is stored only when the line after its points is a block
                            // header; points still being collected when the lines run out are not
                            // stored.
                            if (reachedNewGroup)
                            {
                                scribeContour.Face = face;
                                dstvData.MarkContours.Add(scribeContour);
                                if (activeCommentBlock != null)
                                {
                                    activeCommentBlock.ItemsInBlock.Add(scribeContour);
                                }
                            }
                        }
                    }

                    // GetNextBlock starts its scan on the header line that ended this block, so an
                    // immediately following block of the same kind is not skipped.
                    if (!moreToGo)
                        foundData = false;
                    else
                        foundData = GetNextBlock(markTypes, out scribeType);
                }
                else
                    foundData = false;
            }
        }

        private void ProcessSLBlock(DSTV.DstvData dstvData)
        {
            // Same scan shape as the KO branch: the points of one SL block form one DstvSLPolyLine
            // carrying the first point's face, stored when a block header follows. SL blocks are
            // not tied to comment blocks.
            CurrentLineNumber = 0;
            string blockType = "SL";
            bool foundData = GetNextBlock(blockType);

            while (foundData)
            {
                bool moreToGo = GetNextLineNumber();
                if (moreToGo)
                {
                    string currentLine = mLines[CurrentLineNumber];
                    bool reachedNewGroup = ValidBlock(currentLine);

                    bool setFace = true;
                    DSTV.DstvSLPolyLine slotLine = new DSTV.DstvSLPolyLine();
                    StruCam.Face face = Face.None;

                    while (!reachedNewGroup & moreToGo)
                    {
                        if (!CommentLine(currentLine) && !string.IsNullOrEmpty(currentLine))
                        {
                            DSTV.DstvSLPoint cutPoint = new DSTV.DstvSLPoint();
                            // A bad SL line drops the current polyline and moves on to the next SL
                            // header.
                            if (!ProcessSLLine(currentLine, cutPoint))
                                break;

                            slotLine.CutPoint.Add(cutPoint);
                            if (setFace)
                            {
                                face = cutPoint.Face;
                                setFace = false;
                            }
                            else
                                cutPoint.Face = face;
                        }

                        moreToGo = GetNextLineNumber();
                        currentLine = mLines[CurrentLineNumber];
                        reachedNewGroup = ValidBlock(currentLine);
                        if (reachedNewGroup)
                        {
                            slotLine.Face = face;
                            dstvData.SlotLines.Add(slotLine);
                        }
                    }

                    if (!moreToGo)
                        foundData = false;
                    else
                        foundData = GetNextBlock(blockType);
                }
                else
                    foundData = false;
            }
        }

        private void ProcessKABlocks(DSTV.DstvData dstvData)
        {
            // Each KA data line becomes its own DstvBend; unlike a bad hole line, a bad KA line
            // returns from the whole pass.
            CurrentLineNumber = 0;
            string blockType = "KA";
            bool foundData = GetNextBlock(blockType);
            while (foundData)
            {
                bool moreToGo = GetNextLineNumber();
                if (moreToGo)
                {
                    string currentLine = mLines[CurrentLineNumber];
                    bool reachedNewGroup = ValidBlock(currentLine);
                    while (!reachedNewGroup & moreToGo)
                    {
                        if (!CommentLine(currentLine) && !string.IsNullOrEmpty(currentLine))
                        {
                            DSTV.DstvBend bend = new DSTV.DstvBend();
                            if (ProcessKALine(currentLine, bend))
                            {
                                dstvData.BendLines.Add(bend);
                            }
                            else
                                return;
                        }

                        moreToGo = GetNextLineNumber();
                        currentLine = mLines[CurrentLineNumber];
                        reachedNewGroup = ValidBlock(currentLine);
                    }

                    if (!moreToGo)
                        foundData = false;
                    else
                        foundData = GetNextBlock(blockType);
                }
                else
                    foundData = false;
            }
        }

        //Converts the current line into a DstvBend
        //Returns true if no error is encountered otherwise returns false and sets global to null 
        private bool ProcessKALine(string currentLine, DSTV.DstvBend bend)
        {
            MatchCollection matchString = Regex.Matches(currentLine.Trim(), TOMATCH);

            //check that all parsed substrings are valid doubles
            for (int i = 0; i < matchString.Count; i++)
            {
                // Every match must parse as a double before any field is set, so a rejected line
                // leaves the bend untouched.
                if (
                    !double.TryParse(matchString[i].Value, NumberStyles.Any, CultureInfo.InvariantCulture,
                                     out _))
                {
                    Console.WriteLine("Problem reading double , element %i\n", i);
                    mDSTVData = null;
                    return false;
                }
            }

            // The first five numbers are bend-axis start X and Y, end X and Y, and the angle; a
            // sixth becomes the radius only when the line has exactly six numbers. "100 0 100 250
            // 90 10" gives an axis from (100, 0) to (100, 250), angle 90 and radius 10.
            if (matchString.Count >= 5)
            {
                bend.XBendAxisStart = Convert.ToDouble(matchString[0].Value, CultureInfo.InvariantCulture);
                bend.YBendAxisStart = Convert.ToDouble(matchString[1].Value, CultureInfo.InvariantCulture);
                bend.XBendAxisEnd = Convert.ToDouble(matchString[2].Value, CultureInfo.InvariantCulture);
                bend.YBendAxisEnd = Convert.ToDouble(matchString[3].Value, CultureInfo.InvariantCulture);
                bend.BendAngle = Convert.ToDouble(matchString[4].Value, CultureInfo.InvariantCulture);
                if (matchString.Count == 6)
                {
                    bend.BendRadius = Convert.ToDouble(matchString[5].Value, CultureInfo.InvariantCulture);
                }
            }
            else
            {
                Console.WriteLine("Invalid number of doubles for Hole line expected 2,4, or 7 rad %i\n",
                                  matchString.Count);
                // Assigning null changes only the local parameter; the caller's object is
                // unaffected and is dropped because false is returned.
                bend = null;
                return false;
            }

            return true;
        }

        //Converts the current line into a DstvSLPoint
        //Returns true if no error is encountered otherwise returns false and sets global to null 
        private bool ProcessSLLine(string currentLine, DSTV.DstvSLPoint slotPoint)
        {
            //face characters
            char[] faceChars = { 'o', 'u', 'v', 'h' };
            //Dimension characters
            char[] dimensionChars = { 'u', 'o', 's', ' ' };
            // SL power characters
            char[] powerChars = { 'z' };

            // Line layout: an optional face letter first, X with a dimension-reference letter
            // right after it, Y with an optional 'z' power code right after it, and a radius when
            // there are exactly three numbers. In "o 10.0u 20.0z 5" the face comes from 'o', the
            // reference from 'u', the power code from 'z', and the radius is 5.
            string trimmedLine = currentLine.Trim();

            //Face can be the first character
            if ((currentLine.IndexOfAny(faceChars) == 0) &&
                Utility.ConvertFaceToDSTVFace((currentLine[0]), out StruCam.Face face))
                slotPoint.Face = face;

            MatchCollection matchString = Regex.Matches(trimmedLine, TOMATCH);

            //check that all parsed substrings are valid doubles
            for (int i = 0; i < matchString.Count; i++)
            {
                if (
                    !double.TryParse(matchString[i].Value, NumberStyles.Any, CultureInfo.InvariantCulture,
                                     out _))
                {
                    Console.WriteLine("Problem reading double , element %i\n", i);
                    mDSTVData = null;
                    return false;
                }
            }


            if (matchString.Count >= 2)
            {
                slotPoint.X = Convert.ToDouble(matchString[0].Value, CultureInfo.InvariantCulture);
                int currentPosition = matchString[0].Index + matchString[0].Length;
                // The Substring and IndexOfAny test checks only the single character right after
                // the number; when the number ends the line the substring is empty, and the
                // reference is left unchanged.
                if (trimmedLine.Substring(currentPosition).IndexOfAny(dimensionChars) == 0 &&
                    DSTV.DstvUtility.ConvertReferenceCodeToDimensionalReference(trimmedLine[currentPosition],
                                                                                out StruCam.DimensionReference
                                                                                    dimensionReference))
                {
                    slotPoint.DimensionReference = dimensionReference;
                }

                slotPoint.Y = Convert.ToDouble(matchString[1].Value, CultureInfo.InvariantCulture);
                currentPosition = matchString[1].Index + matchString[1].Length;
                if (trimmedLine.Substring(currentPosition).IndexOfAny(powerChars) == 0)
                {
                    DSTV.DstvUtility.ConvertPowerCodeCharToPowerCode(trimmedLine[currentPosition], out var powerCode);
                    slotPoint.Power = powerCode;
                }

                // A fourth or later number is ignored; only a count of exactly three sets the
                // radius.
                if (matchString.Count == 3)
                {
                    slotPoint.Radius = Convert.ToDouble(matchString[2].Value, CultureInfo.InvariantCulture);
                }
            }
            else
            {
                Console.WriteLine("Invalid number of doubles for Hole line expected 2,4, or 7 rad %i\n",
                                  matchString.Count);
                slotPoint = null;
                return false;
            }

            return true;
        }

        private void ProcessContourBlocks(DSTV.DstvData dstvData, DSTV.DstvContour.ContourType contourType)
        {
            // Reads every AK block when contourType is External, or every IK block when it is
            // Internal; any other type returns without reading.
            CurrentLineNumber = 0;
            string blockType = string.Empty;
            switch (contourType)
            {
                case DSTV.DstvContour.ContourType.Internal:
                    blockType = IKBLOCK;
                    break;
                case DSTV.DstvContour.ContourType.External:
                    blockType = AKBLOCK;
                    break;
                default:
                    return;
            }

            bool foundData = GetNextBlock(blockType);
            while (foundData)
            {
                bool moreToGo = GetNextLineNumber();
                if (moreToGo)
                {
                    string currentLine = mLines[CurrentLineNumber];
                    bool reachedNewGroup = ValidBlock(currentLine);

                    // setFace is cleared after the first successful point, so the contour's face
                    // comes from that point alone, while the points keep their own parsed faces.
                    bool setFace = true;
                    DSTV.DstvContour contour = new DSTV.DstvContour();
                    while (!reachedNewGroup & moreToGo)
                    {
                        if (!CommentLine(currentLine) && !string.IsNullOrEmpty(currentLine))
                        {
                            DSTV.DstvContourPoint contourPoint = new DSTV.DstvContourPoint();
                            // A contour line that fails to parse ends the pass for this contour
                            // type, so later AK or IK blocks are not read.
                            if (ProcessContourLine(currentLine, contourPoint))
                            {
                                contour.ContourPoints.Add(contourPoint);
                                if (setFace)
                                {
                                    contour.Face = contourPoint.Face;
                                }

                                // if the radius is on a notch point rather than the notch and the notch has no radius
                                // then set the notch radius
                                if (contourPoint.Notch == DSTV.DstvUtility.NotchType.Flat)
                                {
                                    if ((contourPoint.Radius != 0) && contour.ContourPoints.Count > 1)
                                    {
                                        var previousPoint = contour.ContourPoints[contour.ContourPoints.Count - 2];
                                        if (previousPoint.Radius == 0)
                                        {
                                            previousPoint.Radius = contourPoint.Radius;
                                        }
                                    }
                                }

                                setFace = false;
                            }
                            else
                                return;
                        }

                        moreToGo = GetNextLineNumber();
                        currentLine = mLines[CurrentLineNumber];
                        reachedNewGroup = ValidBlock(currentLine);
                        // As with marks, a contour is stored only when a block header follows its
                        // points, and its contour type is set at that moment.
                        if (reachedNewGroup)
                        {
                            contour.TypeOfContour = contourType;
                            if (contourType == DSTV.DstvContour.ContourType.External)
                            {
                                dstvData.ExternalContours.Add(contour);
                            }
                            else if (contourType == DSTV.DstvContour.ContourType.Internal)
                            {
                                dstvData.InternalContours.Add(contour);
                            }
                        }
                    }

                    if (!moreToGo)
                        foundData = false;
                    else
                        foundData = GetNextBlock(blockType);
                }
                else
                    foundData = false;
            }
        }

        private void MapHeaderDataToCam(DSTV.DstvData currentData, Piece currentPiece)
        {
            // OrderIdentification also fills Contract, and DrawingIdentification also fills Mark,
            // so those piece fields hold copies of the header values.
            currentPiece.OrderIdentification = currentData.Header.OrderIdentification;
            currentPiece.Contract = currentData.Header.OrderIdentification;
            currentPiece.DrawingIdentification = currentData.Header.DrawingIdentification;
            currentPiece.Mark = currentData.Header.DrawingIdentification;
            currentPiece.PhaseIdentification = currentData.Header.PhaseIdentification;
            currentPiece.PieceIdentification = currentData.Header.PieceIdentification;
            currentPiece.Grade = currentData.Header.SteelQuality;
            currentPiece.Quantity = currentData.Header.Quantity;
            currentPiece.Length = currentData.Header.Length;
            currentPiece.SawLength = currentData.Header.SawLength;

            // The shape string names the new Section and is assigned again to Section.Shape below;
            // the conversion's success flag is not checked.
            DSTV.DstvUtility.ConvertDstvShapeToShape(currentData.Header.Shape, out string shape);
            Section newSection = new Section(shape) { StockSize = currentData.Header.ProfileName };
            // Parameter order depends on shape: HD gives flange width, height, web thickness, then
            // flange thickness; every other shape gives height, flange width, flange thickness,
            // then web thickness. Root radius is added fifth in both cases.
            switch (currentData.Header.Shape)
            {
                case DSTV.DstvUtility.Shape.HD:
                    newSection.Parameters.Add(currentData.Header.FlangeWidth);
                    newSection.Parameters.Add(currentData.Header.ProfileHeight);
                    newSection.Parameters.Add(currentData.Header.WebThickness);
                    newSection.Parameters.Add(currentData.Header.FlangeThickness);

                    break;
                default:
                    newSection.Parameters.Add(currentData.Header.ProfileHeight);
                    newSection.Parameters.Add(currentData.Header.FlangeWidth);   
                    newSection.Parameters.Add(currentData.Header.FlangeThickness);
                    newSection.Parameters.Add(currentData.Header.WebThickness);
                    break;
            }

            newSection.Parameters.Add(currentData.Header.RootRadius);

            currentPiece.Section = newSection;
            currentPiece.Section.Shape = shape;
            // Weight takes the per-metre mass as read, without multiplying by length.
            currentPiece.Weight = currentData.Header.WeightPerMetre;
            currentPiece.Area = currentData.Header.PaintingSurface;
            ConvertMitres(currentData, currentPiece);
        }

        private static void ConvertMitres(DSTV.DstvData currentData, Piece currentPiece)
        {
            switch (currentData.Header.Shape)
            {
                case DSTV.DstvUtility.Shape.HD:
                    currentPiece.WebMitres.Add(currentData.Header.FlangeStartMitre);
                    currentPiece.WebMitres.Add(currentData.Header.FlangeEndMitre);

                    currentPiece.FlangeMitres.Add(-currentData.Header.WebStartMitre);
                    currentPiece.FlangeMitres.Add(-currentData.Header.WebEndMitre);
                    break;

                case DSTV.DstvUtility.Shape.I:
                    currentPiece.WebMitres.Add(-currentData.Header.WebStartMitre);
                    currentPiece.WebMitres.Add(-currentData.Header.WebEndMitre);

                    currentPiece.FlangeMitres.Add(-currentData.Header.FlangeEndMitre);
                    currentPiece.FlangeMitres.Add(-currentData.Header.FlangeStartMitre);
                    break;

                default:
                    currentPiece.WebMitres.Add(-currentData.Header.WebStartMitre);
                    currentPiece.WebMitres.Add(-currentData.Header.WebEndMitre);

                    currentPiece.FlangeMitres.Add(currentData.Header.FlangeStartMitre);
                    currentPiece.FlangeMitres.Add(currentData.Header.FlangeEndMitre);
                    break;
            }
        }

        private void ProcessBoBlocks(DSTV.DstvData data)
        {
            // Each parsed hole goes into data.Holes at once, but its comment-block link waits in
            // holesInCommentBlocks until after TidyCounterSunkHoles, because that step may remove
            // holes.
            CurrentLineNumber = 0;
            Dictionary<DSTV.DstvCommentBlock, List<DSTV.DstvHole>> holesInCommentBlocks =
                new Dictionary<DSTV.DstvCommentBlock, List<DSTV.DstvHole>>();
            int lastCommentBlockLine = -1;
            DSTV.DstvCommentBlock activeCommentBlock = null;
            bool foundData = GetNextBlock(BOBLOCK);

            while (foundData)
            {
                GetActiveCommentBlockAtCurrentLine(ref activeCommentBlock, ref lastCommentBlockLine);

                bool moreToGo = GetNextLineNumber();
                if (moreToGo)
                {
                    string currentLine = mLines[CurrentLineNumber];
                    bool reachedNewGroup = ValidBlock(currentLine);
                    while (!reachedNewGroup & moreToGo)
                    {
                        if (!CommentLine(currentLine) && !string.IsNullOrEmpty(currentLine))
                        {
                            DSTV.DstvHole hole = new DSTV.DstvHole();
                            // A hole line that fails to parse is skipped and the block continues,
                            // unlike contour, stamp and KA lines.
                            if (ProcessHoleLine(currentLine, hole))
                            {
                                data.Holes.Add(hole);
                                if (activeCommentBlock != null)
                                {
                                    if (!holesInCommentBlocks.ContainsKey(activeCommentBlock))
                                    {
                                        holesInCommentBlocks.Add(activeCommentBlock,
                                                                 new List<DSTV.DstvHole> { hole });
                                    }
                                    else
                                    {
                                        holesInCommentBlocks[activeCommentBlock].Add(hole);
                                    }
                                }
                            }
                        }

                        moreToGo = GetNextLineNumber();
                        currentLine = mLines[CurrentLineNumber];
                        reachedNewGroup = ValidBlock(currentLine);
                    }

                    if (!moreToGo)
                        foundData = false;
                    else
                        foundData = GetNextBlock(BOBLOCK);
                }
                else
                    foundData = false;
            }

            // Tidying runs over all holes in file order, so only holes that are neighbours in that
            // order can be merged.
            TidyCounterSunkHoles(data.Holes);

            // Only holes that survived the tidy up belong to their comment blocks
            foreach (KeyValuePair<DSTV.DstvCommentBlock, List<DSTV.DstvHole>> blockHoles in holesInCommentBlocks)
            {
                DSTV.DstvCommentBlock commentBlock = blockHoles.Key;
                foreach (DSTV.DstvHole hole in blockHoles.Value)
                {
                    // A hole removed by the tidy step is not attached, so each block's members
                    // match the final hole list.
                    if (data.Holes.Contains(hole))
                    {
                        commentBlock.ItemsInBlock.Add(hole);
                    }
                }
            }
        }

        // A countersunk hole and a plain hole at the same position are merged into the countersunk hole
        private void TidyCounterSunkHoles(IList<DSTV.DstvHole> holes)
        {
            // Each hole is compared only with the next one in the list. When both lie within TOLD1
            // in X and Y, and one is CounterSunk while the other is RoundPunch, the countersunk
            // hole takes the punch hole's Diameter and the punch hole is queued for removal.
            // Example: a countersunk hole at (50, 30) followed by a punch of diameter 22 at
            // (50.05, 30) leaves one countersunk hole with Diameter 22.
            List<int> holesToRemove = new List<int>();
            for (int i = 0; i < holes.Count - 1; i++)
            {
                DSTV.DstvHole hole = holes[i];
                DSTV.DstvHole nextHole = holes[i + 1];
                if (Math.Abs(hole.X - nextHole.X) < TOLD1 && Math.Abs(hole.Y - nextHole.Y) < TOLD1)
                {
                    if (hole.TypeOfHole == DSTV.DstvHole.HoleType.CounterSunk &&
                        nextHole.TypeOfHole == DSTV.DstvHole.HoleType.RoundPunch)
                    {
                        hole.Diameter = nextHole.Diameter;
                        holesToRemove.Add(i + 1);
                    }
                    else if (hole.TypeOfHole == DSTV.DstvHole.HoleType.RoundPunch &&
                             nextHole.TypeOfHole == DSTV.DstvHole.HoleType.CounterSunk)
                    {
                        nextHole.Diameter = hole.Diameter;
                        // The Contains check stops index i from being queued twice when the
                        // previous pair already queued it as its second hole.
                        if (!holesToRemove.Contains(i))
                            holesToRemove.Add(i);
                    }
                }
            }

            // Indexes are queued in ascending order, so removing from the end keeps the earlier
            // indexes pointing at the right holes.
            for (int i = holesToRemove.Count - 1; i >= 0; i--)
            {
                holes.RemoveAt(holesToRemove[i]);
            }
        }

        //Converts the current line into a DstvHole
        //Returns true if no error is encountered otherwise returns false and sets global to null 
        private bool ProcessHoleLine(string currentLine, DSTV.DstvHole hole)
        {
            //face characters
            char[] faceChars = { 'o', 'u', 'v', 'h' };
            //Dimension characters
            char[] dimensionChars = { 'u', 'o', 's', ' ' };
            //Hole type
            char[] holeChars = { 'g', 'l', 'm', 's' };

            // Line layout: an optional face letter first, X with an optional dimension-reference
            // letter after it, Y with an optional hole-type letter after it, a diameter, then
            // optionally a depth and three slot values.
            string trimmedLine = currentLine.Trim();

            //Face can be the first character
            if ((currentLine.IndexOfAny(faceChars) == 0) &&
                Utility.ConvertFaceToDSTVFace((currentLine[0]), out StruCam.Face face))
                hole.Face = face;

            MatchCollection matchString = Regex.Matches(trimmedLine, TOMATCH);
            //check that all parsed substrings are valid doubles
            for (int i = 0; i < matchString.Count; i++)
            {
                if (
                    !double.TryParse(matchString[i].Value, NumberStyles.Any, CultureInfo.InvariantCulture,
                                     out _))
                {
                    Console.WriteLine("Problem reading double , element %i\n", i);
                    mDSTVData = null;
                    return false;
                }
            }

            //Allowable matches for a hole are 3,4,7
            if (matchString.Count == 3 || matchString.Count == 4 || matchString.Count == 7)
            {
                hole.X = Convert.ToDouble(matchString[0].Value, CultureInfo.InvariantCulture);
                int currentPosition = matchString[0].Index + matchString[0].Length;
                if (trimmedLine.Substring(currentPosition).IndexOfAny(dimensionChars) == 0 &&
                    DSTV.DstvUtility.ConvertReferenceCodeToDimensionalReference(trimmedLine[currentPosition],
                                                                                out StruCam.DimensionReference
                                                                                    dimensionReference))
                {
                    hole.DimensionReference = dimensionReference;
                }

                hole.Y = Convert.ToDouble(matchString[1].Value, CultureInfo.InvariantCulture);
                currentPosition = matchString[1].Index + matchString[1].Length;
                // The hole-type letter is read before the third number is used, because a
                // CounterSunk type sends that number to HeadDiameter instead of Diameter.
                if (trimmedLine.Substring(currentPosition).IndexOfAny(holeChars) == 0 &&
                    DSTV.DstvUtility.ConvertHoleCodeToHoleType(trimmedLine[currentPosition], out var holeType))
                {
                    hole.TypeOfHole = holeType;
                }

                if (hole.TypeOfHole == DSTV.DstvHole.HoleType.CounterSunk)
                {
                    hole.HeadDiameter = Convert.ToDouble(matchString[2].Value, CultureInfo.InvariantCulture);
                }
                else
                {
                    hole.Diameter = Convert.ToDouble(matchString[2].Value, CultureInfo.InvariantCulture);
                }

                if (matchString.Count >= 4)
                {
                    hole.Depth = Convert.ToDouble(matchString[3].Value, CultureInfo.InvariantCulture);
                    // Seven numbers describe a slot: after the depth come slot width, slot height
                    // and an angle, which is stored as CounterSunkAngle for countersunk holes and
                    // as Angle otherwise.
                    if (matchString.Count == 7)
                    {
                        int slotPosition = matchString[3].Index + matchString[3].Length;

                        hole.SlotWidth = Convert.ToDouble(matchString[4].Value, CultureInfo.InvariantCulture);
                        hole.SlotHeight = Convert.ToDouble(matchString[5].Value, CultureInfo.InvariantCulture);
                        if (hole.TypeOfHole == DSTV.DstvHole.HoleType.CounterSunk)
                        {
                            hole.CounterSunkAngle = Convert.ToDouble(matchString[6].Value, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            hole.Angle = Convert.ToDouble(matchString[6].Value, CultureInfo.InvariantCulture);
                        }

                        // The character right after the depth decides slotting: 'l' marks a slot
                        // and forces RoundPunch, overriding any type letter read after Y. For "o
                        // 200o 60 0 0l 50 20 0" the hole becomes a RoundPunch slot 50 wide and 20
                        // high at angle 0, with diameter 0.
                        if (trimmedLine[slotPosition] == 'l')
                        {
                            hole.IsASlot = true;
                            hole.TypeOfHole = DSTV.DstvHole.HoleType.RoundPunch;
                        }
                    }
                    else
                    {
                        // With exactly four numbers, a non-countersunk hole whose depth is more
                        // than 0.01 from zero becomes THoleWithAngle; otherwise it keeps the type
                        // read from the line.
                        if ((hole.TypeOfHole != DSTV.DstvHole.HoleType.CounterSunk) && (Math.Abs(hole.Depth) > 0.01))
                        {
                            hole.TypeOfHole = DSTV.DstvHole.HoleType.THoleWithAngle;
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("Invalid number of doubles for Hole line expected 2,4, or 7 rad %i\n",
                                  matchString.Count);
                // Null reaches only the local parameter; the false return tells ProcessBoBlocks to
                // skip the line.
                hole = null;
                return false;
            }

            return true;
        }

        //Converts the current line into a DstvStamp
        //Returns true if no error is encountered otherwise returns false and sets global to null 
        private bool ProcessSILine(string currentLine, DSTV.DstvStamp stamp)
        {
            //face characters
            char[] faceChars = { 'o', 'u', 'v', 'h' };
            //Dimension characters
            char[] dimensionChars = { 'u', 'o', 's', ' ' };

            // Line layout: an optional face letter, X with an optional dimension-reference letter
            // after it, Y, text angle, text height, then free text.
            string trimmedLine = currentLine.Trim();

            //Face can be the first character
            if ((currentLine.IndexOfAny(faceChars) == 0) &&
                Utility.ConvertFaceToDSTVFace((currentLine[0]), out StruCam.Face face))
                stamp.Face = face;

            MatchCollection matchString = Regex.Matches(trimmedLine, TOMATCH);
            //check that all parsed substrings are valid doubles
            for (int i = 0; i < matchString.Count; i++)
            {
                if (
                    !double.TryParse(matchString[i].Value, NumberStyles.Any, CultureInfo.InvariantCulture,
                                     out _))
                {
                    Console.WriteLine("Problem reading double , element %i\n", i);
                    mDSTVData = null;
                    return false;
                }
            }

            // Everything after the fourth number is the stamp text.
            if (matchString.Count >= 4)
            {
                stamp.X = Convert.ToDouble(matchString[0].Value, CultureInfo.InvariantCulture);
                int currentPosition = matchString[0].Index + matchString[0].Length;
                if (trimmedLine.Substring(currentPosition).IndexOfAny(dimensionChars) == 0 &&
                    DSTV.DstvUtility.ConvertReferenceCodeToDimensionalReference(trimmedLine[currentPosition],
                                                                                out StruCam.DimensionReference
                                                                                    dimensionReference))
                {
                    stamp.DimensionReference = dimensionReference;
                }

                stamp.Y = Convert.ToDouble(matchString[1].Value, CultureInfo.InvariantCulture);
                stamp.TextAngle = Convert.ToDouble(matchString[2].Value, CultureInfo.InvariantCulture);
                stamp.TextHeight = Convert.ToDouble(matchString[3].Value, CultureInfo.InvariantCulture);
                currentPosition = matchString[3].Index + matchString[3].Length;
                // Example: "v 100 50 0 10 WEB 12" has five matches, because the 12 inside the text
                // counts. It passes the count check, and the text becomes "WEB 12" because it is
                // cut after the fourth match, not the last.
                stamp.Text = trimmedLine.Substring(currentPosition).Trim();
            }
            else
            {
                Console.WriteLine("Invalid number of doubles for Hole line expected 2,4, or 7 rad %i\n",
                                  matchString.Count);
                stamp = null;
                return false;
            }

            return true;
        }

        //Converts the current line into a DstvContourPoint
        //Returns true if no error is encountered otherwise returns false
        private bool ProcessContourLine(string currentLine, DSTV.DstvContourPoint contourPoint)
        {
            // Unlike hole and stamp lines, contour lines must carry both code letters: the
            // character after X has to convert to a dimension reference and the one after Y to a
            // notch, otherwise the line is rejected. This parser does not touch mDSTVData on
            // failure.
            bool valid = true;
            //Get string of number, there should be 6 seperated by spaces, also may have a letter at the start 
            //Two strings per position

            string trimmedLine = currentLine.Trim();

            MatchCollection matchString = Regex.Matches(trimmedLine, TOMATCH);

            //check that all parsed substrings are valid doubles
            for (int i = 0; i < matchString.Count; i++)
            {
                if (
                    !double.TryParse(matchString[i].Value, NumberStyles.Any, CultureInfo.InvariantCulture,
                                     out _))
                {
                    Console.WriteLine("Problem reading double , element %i\n", i);
                    return false;
                }
            }

            // Three numbers are X, Y and radius; five add the first weld-preparation angle and
            // height; seven add the second pair.
            if (matchString.Count == 3 || matchString.Count == 5 || matchString.Count == 7)
            {
                //first value is a face reference.  It may not always exist 
                if (Char.IsLetter(trimmedLine[0]))
                {
                    // A leading letter that is not a valid face rejects the line; a line starting
                    // with a digit, sign or point gets Face.None.
                    if (Utility.ConvertFaceToDSTVFace(trimmedLine[0], out StruCam.Face face))
                    {
                        contourPoint.Face = face;
                    }
                    else
                    {
                        Console.WriteLine("Face code is not valid");
                        contourPoint = null;
                        return false;
                    }
                }
                else
                {
                    contourPoint.Face = StruCam.Face.None;
                }

                //First value is X Dimension
                contourPoint.X = Convert.ToDouble(matchString[0].Value, CultureInfo.InvariantCulture);
                //type of x dimension can be 'o' for absolute or 'u' for relative
                int currentPosition = matchString[0].Index + matchString[0].Length;
                // The line must continue after X and after Y, because both following characters
                // are read directly by index.
                if (DSTV.DstvUtility.ConvertReferenceCodeToDimensionalReference(
                        trimmedLine[currentPosition], out StruCam.DimensionReference dimensionReference))
                {
                    contourPoint.DimensionReference = dimensionReference;
                }
                else
                {
                    Console.WriteLine("Dimension code is not valid");
                    contourPoint = null;
                    return false;
                }

                contourPoint.Y = Convert.ToDouble(matchString[1].Value, CultureInfo.InvariantCulture);
                currentPosition = matchString[1].Index + matchString[1].Length;
                if (DSTV.DstvUtility.ConvertNotch(trimmedLine[currentPosition], out DSTV.DstvUtility.NotchType
                        notch))
                {
                    contourPoint.Notch = notch;
                }
                else
                {
                    Console.WriteLine("Notch code is not valid");
                    contourPoint = null;
                    return false;
                }

                contourPoint.Radius = Convert.ToDouble(matchString[2].Value, CultureInfo.InvariantCulture);

                if (matchString.Count >= 5)
                {
                    contourPoint.WeldPrepAngle1 = Convert.ToDouble(matchString[3].Value,
                                                                   CultureInfo.InvariantCulture);
                    contourPoint.WeldPrepHeight1 = Convert.ToDouble(matchString[4].Value,
                                                                    CultureInfo.InvariantCulture);
                }

                if (matchString.Count == 7)
                {
                    contourPoint.WeldPrepAngle2 = Convert.ToDouble(matchString[5].Value,
                                                                   CultureInfo.InvariantCulture);
                    contourPoint.WeldPrepHeight2 = Convert.ToDouble(matchString[6].Value,
                                                                    CultureInfo.InvariantCulture);
                }
            }
            else
            {
                contourPoint = null;
                Console.WriteLine("Invalid number of doubles for AK block line");
                return false;
            }

            return valid;
        }

        //Reads the contents of the current line into the DSTV header.  Returns True if a header and ST
        //were found
        private bool ProcessHeaderBlock(DSTV.DstvData dstvData)
        {
            // Reads the header fields in a fixed order, one non-comment line per field. A field
            // that fails to parse keeps its earlier value, but its line is still used up, so later
            // fields stay aligned by position.
            DSTV.DstvHeader localDstvHeader = dstvData.Header;
            //Find start of Block
            bool foundHeader = false;
            // Looks for a line exactly equal to "ST", stopping before the last line; the cursor
            // ends on the line just after it.
            while (!foundHeader && (mCurrentLine < mLines.Count - 1))
            {
                if (string.Compare(mLines[mCurrentLine], STARTBLOCK) == 0)
                {
                    foundHeader = true;
                    mCurrentLine++;
                }
                else
                {
                    mCurrentLine++;
                }
            }

            if (foundHeader)
            {
                // Collect comment
                int startLine = mCurrentLine;

                // Comment lines directly after ST are copied to HeaderComments; the cursor is then
                // rewound so the field reads below start from the same place and skip those
                // comments themselves.
                bool doneComments = false;
                bool moreToGo = CurrentLineNumber < mLines.Count - 1;

                while (!doneComments & moreToGo)
                {
                    string currentLine = mLines[CurrentLineNumber];
                    if (!CommentLine(currentLine))
                    {
                        doneComments = true;
                    }
                    else
                    {
                        dstvData.HeaderComments.Add(currentLine);
                        moreToGo = GetNextLineNumber();
                    }
                }

                mCurrentLine = startLine;
            }

            if (foundHeader)
            {
                bool lineFound;
                string lineNonComment;
                lineFound = GetNextNonComment(out lineNonComment);
                if (lineFound)
                {
                    localDstvHeader.OrderIdentification = lineNonComment.Trim();
                }

                lineFound = GetNextNonComment(out lineNonComment);
                if (lineFound)
                {
                    localDstvHeader.DrawingIdentification = lineNonComment.Trim();
                }

                lineFound = GetNextNonComment(out lineNonComment);
                if (lineFound)
                {
                    localDstvHeader.PhaseIdentification = lineNonComment.Trim();
                }

                lineFound = GetNextNonComment(out lineNonComment);
                if (lineFound)
                {
                    localDstvHeader.PieceIdentification = lineNonComment.Trim();
                }

                lineFound = GetNextNonComment(out lineNonComment);
                if (lineFound)
                {
                    localDstvHeader.SteelQuality = lineNonComment.Trim();
                }

                lineFound = GetNextNonComment(out lineNonComment);
                // Example: a quantity line "two" fails int parsing, so Quantity keeps its value,
                // and the next read still takes the profile name line.
                if (lineFound && (int.TryParse(lineNonComment, NumberStyles.Any, CultureInfo.InvariantCulture,
                                               out var result)))
                {
                    localDstvHeader.Quantity = result;
                }

                lineFound = GetNextNonComment(out lineNonComment);
                if (lineFound)
                {
                    localDstvHeader.ProfileName = lineNonComment.Trim();
                }

                lineFound = GetNextNonComment(out lineNonComment);
                // Shape is set only when ConvertProfileCode recognises the code. It later decides
                // section parameter order, mitre signs, the TEE remap and T-specific handling in
                // ProcessContourToCam.
                if (lineFound && DSTV.DstvUtility.ConvertProfileCode(lineNonComment.Trim(), out var shape))
                {
                    localDstvHeader.Shape = shape;
                }

                lineFound = GetNextNonComment(out lineNonComment);
                if (lineFound)
                {
                    ProcessHeaderLengthLine(lineNonComment, localDstvHeader);
                }

                //Profile Data
                ProcessShapeData(localDstvHeader, out lineFound, out lineNonComment);

                //Mass per metre
                lineFound = GetNextNonComment(out lineNonComment);
                if (lineFound && (double.TryParse(lineNonComment, NumberStyles.Any, CultureInfo.InvariantCulture,
                                                  out var massresult)))
                {
                    localDstvHeader.WeightPerMetre = massresult;
                }

                //Painted surface
                lineFound = GetNextNonComment(out lineNonComment);
                if (lineFound && (double.TryParse(lineNonComment, NumberStyles.Any, CultureInfo.InvariantCulture,
                                                  out double painting)))
                {
                    localDstvHeader.PaintingSurface = painting;
                }

                //Mitre Data
                ProcessMitreData(localDstvHeader, out lineFound, out lineNonComment);

                // The last four non-comment lines go into TextInformation[0] to [3]; when lines
                // run out, the remaining entries are left unchanged.
                for (int i = 0; i < NUMBEROFCOMMENTLINES; i++)
                {
                    lineFound = GetNextNonComment(out lineNonComment);
                    if (lineFound)
                    {
                        localDstvHeader.TextInformation[i] = lineNonComment;
                    }
                }
            }
            else
            {
                // Process ignores this return value, so the later passes still run without a
                // header.
                Console.WriteLine("No Start Block found");
            }

            return foundHeader;
        }

        private void ProcessMitreData(DSTV.DstvHeader header, out bool bLineFound, out string line)
        {
            // Four numbers in order: web start, web end, flange start, flange end. The out values
            // report only the last read and are overwritten by the caller.
            bLineFound = GetNextNonComment(out line);
            if (bLineFound && (double.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsed)))
            {
                header.WebStartMitre = parsed;
            }

            bLineFound = GetNextNonComment(out line);
            if (bLineFound && (double.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out parsed)))
            {
                header.WebEndMitre = parsed;
            }

            bLineFound = GetNextNonComment(out line);
            if (bLineFound && (double.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out parsed)))
            {
                header.FlangeStartMitre = parsed;
            }

            bLineFound = GetNextNonComment(out line);
            if (bLineFound && (double.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out parsed)))
            {
                header.FlangeEndMitre = parsed;
            }
        }

        private void ProcessShapeData(DSTV.DstvHeader header, out bool hasMoreLines, out string line)
        {
            // Five numbers in order: profile height, flange width, flange thickness, web thickness
            // and root radius, each stored only if it parses.
            hasMoreLines = GetNextNonComment(out line);
            if (hasMoreLines && (double.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsedValue)))
            {
                header.ProfileHeight = parsedValue;
            }

            hasMoreLines = GetNextNonComment(out line);
            if (hasMoreLines && (double.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out parsedValue)))
            {
                header.FlangeWidth = parsedValue;
            }

            hasMoreLines = GetNextNonComment(out line);
            if (hasMoreLines && (double.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out parsedValue)))
            {
                header.FlangeThickness = parsedValue;
            }

            hasMoreLines = GetNextNonComment(out line);
            if (hasMoreLines && (double.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out parsedValue)))
            {
                header.WebThickness = parsedValue;
            }

            hasMoreLines = GetNextNonComment(out line);
            if (hasMoreLines && (double.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out parsedValue)))
            {
                header.RootRadius = parsedValue;
            }
        }

        private void ProcessHeaderLengthLine(string line, DSTV.DstvHeader header)
        {
            // Splits on spaces and commas. The first value is Length; a second value becomes
            // SawLength only when the line has exactly two values. "6000.0, 6010.5" gives Length
            // 6000 and SawLength 6010.5, while "6000 6010 5" sets only Length.
            char[] deliniators = { ' ', ',' };
            string[] stringedValues = line.Split(deliniators, StringSplitOptions.RemoveEmptyEntries);
            int valuesCount = stringedValues.Length;
            if (valuesCount > 0)
            {
                if (double.TryParse(stringedValues[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var lengthValue))
                {
                    header.Length = lengthValue;
                }

                if (valuesCount == 2 && (double.TryParse(stringedValues[1], NumberStyles.Any, CultureInfo.InvariantCulture, out lengthValue)))
                {
                    header.SawLength = lengthValue;
                }
            }
        }

        //Advance to the next line that is not a comment and return it, returns False if the file ends
        private bool GetNextNonComment(out string nextNonCommentLine)
        {
            // Returns the line at the cursor itself if it does not start with "**", then moves the
            // cursor one past it. Only lines before the final one are considered, and an empty
            // line counts as a value, not a comment.
            bool moreToCome = false;
            nextNonCommentLine = string.Empty;
            while (mCurrentLine < mLines.Count - 1 && !moreToCome)
            {
                if (!mLines[mCurrentLine].StartsWith(COMMENT, StringComparison.InvariantCulture))
                {
                    nextNonCommentLine = mLines[mCurrentLine];
                    mCurrentLine += 1;
                    moreToCome = true;
                    break;
                }
                else
                    mCurrentLine++;
            }

            return moreToCome;
        }

        //Converts the current line into a DstvScribePoint
        //Returns true if no error is encountered otherwise returns false
        private bool ProcessKOLine(string currentLine, DSTV.DstvScribePoint scribePoint)
        {
            // Line layout: a face letter, X with a required dimension-reference letter right after
            // it, Y, and a radius when there are exactly three numbers. An unknown first letter
            // leaves the point's face unchanged rather than rejecting the line; the KO/PU pass
            // then copies the first point's face to the rest.
            bool valid = true;
            //Get string of number, there should be 2 seperated by spaces, also may have a letter at the start 
            //2 strings per position

            string localCurrentLine = currentLine.Trim();

            MatchCollection matchString = Regex.Matches(localCurrentLine, TOMATCH);

            //check that all parsed substrings are valid doubles
            for (int i = 0; i < matchString.Count; i++)
            {
                if (
                    !double.TryParse(matchString[i].Value, NumberStyles.Any, CultureInfo.InvariantCulture,
                                     out _))
                {
                    Console.WriteLine("Problem reading double , element %i\n", i);
                    scribePoint = null;
                    return false;
                }
            }

            if (matchString.Count >= 2)
            {
                //first value is a face reference.  
                valid = Utility.ConvertFaceToDSTVFace(localCurrentLine[0], out StruCam.Face face);
                if (valid)
                {
                    scribePoint.Face = face;
                }

                //First value is X Dimension
                scribePoint.X = Convert.ToDouble(matchString[0].Value, CultureInfo.InvariantCulture);
                //type of x dimension can be 'o' for absolute or 'u' for relative
                int currentPosition = matchString[0].Index + matchString[0].Length;
                valid = DSTV.DstvUtility.ConvertReferenceCodeToDimensionalReference(
                    localCurrentLine[currentPosition], out StruCam.DimensionReference dimensionReference);
                if (valid)
                {
                    scribePoint.DimensionReference = dimensionReference;
                }
                else
                {
                    Console.WriteLine("Dimension code is not valid");
                    scribePoint = null;
                    return false;
                }

                scribePoint.Y = Convert.ToDouble(matchString[1].Value, CultureInfo.InvariantCulture);
                if (matchString.Count == 3)
                {
                    scribePoint.Radius = Convert.ToDouble(matchString[2].Value, CultureInfo.InvariantCulture);
                }
            }
            else
            {
                scribePoint = null;
                Console.WriteLine("Invalid number of doubles for KO block line");
                return false;
            }

            return valid;
        }

        private static bool CommentLine(string currentLine)
        {
            // Used by every data loop to skip "**" lines; empty lines are not comments and are
            // skipped separately by the callers.
            bool lineFound = false;
            if ((currentLine.Length >= 2) && (currentLine.StartsWith(COMMENT)))
            {
                lineFound = true;
            }

            return lineFound;
        }

        // Advance the current line counter to the next line, returns false if at end
        private bool GetNextLineNumber()
        {
            // At the last line it returns false and leaves the cursor there, so callers that
            // reread mLines[CurrentLineNumber] see the last line again instead of indexing past
            // the end.
            bool moreToCome = true;
            if (CurrentLineNumber < mLines.Count - 1)
            {
                CurrentLineNumber += 1;
            }
            else
            {
                moreToCome = false;
            }

            return moreToCome;
        }

        private void MapToCam(DSTV.DstvData data, Piece currentPiece)
        {
            //copy data to piece
            MapHeaderDataToCam(data, currentPiece);
            // The header is mapped first so the Section and its shape exist for later steps; holes
            // are mapped next, and the hole list is sorted before contours are converted.
            MapHoleDataToCam(data, currentPiece);

            currentPiece.HoleList.Sort();

            MapContourDatatoCam(data, currentPiece);
            currentPiece.ProcessInternalContours();

            // Marks and stamps become Fittings here, before the TEE remap, because that remap
            // rewrites hole, profile and fitting faces in place.
            MapScribeDataToCam_KO_PU_SI(data, currentPiece);
            MapSLDataToCam(data, currentPiece);
            MapBendDataToCam(data, currentPiece);

            // for TEE sections we need remap the data from Dstv to the Cam conventions
            if (currentPiece.Section.Shape == "TEE")
            {
                ModifyTeeFromDstv(currentPiece);
            }

            // Runs last, after every feature has been added, and measures the piece through
            // CalculateXMaxMin.
            FixUpLength(currentPiece);
        }

        private static void FixUpLength(Piece currentPiece)
        {
            // Raises Length to the measured X span only when the header length falls more than 30
            // short of it. Length 5000 with a span of 5100 gives -100, so Length becomes 5100; a
            // span of 5020 gives -20, so Length stays 5000. A header length longer than the span
            // is never reduced.
            currentPiece.CalculateXMaxMin(out double maxX, out double minX);
            double actualSpan = maxX - minX;
            if (currentPiece.Length - actualSpan < -30)
            {
                currentPiece.Length = actualSpan;
            }
        }

        private void MapBendDataToCam(DSTV.DstvData data, Piece currentPiece)
        {
            foreach (var bend in data.BendLines)
            {
                Bend camBend = new Bend();
                camBend.BendAxisStart = new Vector2(bend.XBendAxisStart, bend.YBendAxisStart);
                camBend.BendAxisEnd = new Vector2(bend.XBendAxisEnd, bend.YBendAxisEnd);
                camBend.BendAngle = bend.BendAngle;
                camBend.BendRadius = bend.BendRadius;
                currentPiece.Bends.Add(camBend);
            }
        }

        private void MapSLDataToCam(DSTV.DstvData data, Piece currentPiece)
        {
            foreach (var polyLine in data.SlotLines)
            {
                ProcessSlotPolyLineToCam(polyLine, currentPiece);
            }
        }

        private void ProcessSlotPolyLineToCam(DSTV.DstvSLPolyLine dstvPolyLine, Piece currentPiece)
        {
            // Every SLPoint is built with the polyline's face, not the point's own, matching the
            // face propagation done while parsing.
            Face dstvFace = dstvPolyLine.Face;
            SLPolyLine camPolyLine = new SLPolyLine(currentPiece);
            for (int i = 0; i < dstvPolyLine.CutPoint.Count; i++)
            {
                DSTV.DstvSLPoint dstvSlotPoint = dstvPolyLine.CutPoint[i];
                SLPoint camSLPoint = new SLPoint(dstvFace, currentPiece);
                camSLPoint.Point.X = dstvSlotPoint.X;
                camSLPoint.Point.Y = dstvSlotPoint.Y;
                camSLPoint.Radius = dstvSlotPoint.Radius;
                camSLPoint.DimRef = dstvSlotPoint.DimensionReference;
                // FullPower is true only for the NotNotrained power code; any other code gives
                // false.
                camSLPoint.FullPower = dstvSlotPoint.Power == DSTV.DstvUtility.SLPowerCode.NotNotrained;
                camPolyLine.SLPoints.Add(camSLPoint);
            }

            camPolyLine.Face = dstvFace;
            currentPiece.SLPolyLines.Add(camPolyLine);
        }

        // 1.  Changes profile faces to have internal faces more suitable for internal profiling. 
        //      Go clockwise (Front, Left, Back, Right) instead of (Top, Right, Bottom, Left)
        // 2.  Fix up the Y coordinates of profile points, sections holes and fittings.
        private void ModifyTeeFromDstv(Piece currentPiece)
        {
            // Faces are rewritten in place, so this must run only once per piece:
            // DstvTeeFaceToCamFace is not its own inverse, and a second call would move Right on
            // to Rear.
            if (currentPiece.Section.Shape != "TEE")
            {
                return;
            }

            foreach (StruCam.Hole hole in currentPiece.HoleList)
            {
                // Holes get the new face and, on Front and Rear, a Y measured back from the
                // section depth.
                Face camFace = DstvTeeFaceToCamFace(hole.Face);
                double camPosY = DstvPosYToCamTeePosY(camFace, hole.Y, currentPiece);
                hole.Face = camFace;
                hole.Y = camPosY;
            }

            foreach (var profile in currentPiece.Profiles)
            {
                Face camFace = DstvTeeFaceToCamFace(profile.Face);
                profile.Face = camFace;
                double faceDepth = profile.GetDepthOfFace();
                bool reversePts = false;
                // Front and Rear profiles are mirrored in Y about the face depth; mirroring
                // reverses the winding, so the point list is reversed afterwards to restore it.
                if (camFace == Face.Front || camFace == Face.Rear)
                {
                    reversePts = true;
                }

                for (int i = 0; i < profile.ProfilePoints.Count; i++)
                {
                    StruCam.ProfilePoint profilePoint = profile.ProfilePoints[i];
                    profilePoint.Face = camFace;
                    if (reversePts)
                    {
                        profilePoint.Point.Y = faceDepth - profilePoint.Point.Y;
                    }
                }

                if (reversePts)
                {
                    profile.ReverseProfilePoints();
                }
            }

            for (int i = 0; i < currentPiece.Fittings.Count; i++)
            {
                Fitting fitting = currentPiece.Fittings[i];
                Face camFace = DstvTeeFaceToCamFace(fitting.Face);
                fitting.Face = camFace;
                for (int j = 0; j < fitting.Contours.Count; j++)
                {
                    Contour contour = fitting.Contours[j];
                    Face contourCamFace = DstvTeeFaceToCamFace(contour.Face);
                    contour.Face = contourCamFace;

                    // if Dstv face was top or bottom then the cam Y dimension is negative
                    if (contourCamFace == Face.Front || contourCamFace == Face.Rear)
                    {
                        // Fitting contours are remapped from their own face, separately from the
                        // fitting face, and are flipped through FlipInFaceYAxis when that face
                        // becomes Front or Rear.
                        contour.FlipInFaceYAxis(false);
                    }
                }
            }
        }

        public static Face DstvTeeFaceToCamFace(Face dstvTeeFace)
        {
            // Top maps to Right, Right to Rear, Bottom to Left and Left to Front; any other face
            // comes back unchanged.
            Face newFace = dstvTeeFace;
            switch (dstvTeeFace)
            {
                case Face.Top:
                    newFace = Face.Right;
                    break;
                case Face.Right:
                    newFace = Face.Rear;
                    break;
                case Face.Bottom:
                    newFace = Face.Left;
                    break;
                case Face.Left:
                    newFace = Face.Front;
                    break;
            }

            return newFace;
        }

        // converts the Dstv inline value to the cam inline value for TEE section.
        // This function assumes the face and posY overloads are aligned 
        // correctly.
        private double DstvPosYToCamTeePosY(Face camFace, double dstvPosY, Piece currentPiece)
        {
            // Front and Rear Y values are measured back from Section.Depth: with a depth of 150, a
            // Y of 40 becomes 110. Other faces keep their value.
            double camPosY = dstvPosY;
            if (camFace == Face.Rear)
            {
                camPosY = currentPiece.Section.Depth - dstvPosY;
            }
            else if (camFace == Face.Front)
            {
                camPosY = currentPiece.Section.Depth - dstvPosY;
            }

            return camPosY;
        }

        private void MapScribeDataToCam_KO_PU_SI(DSTV.DstvData data, Piece currentPiece)
        {
            // Every stamp and mark contour starts as unprocessed. Each Welds or Layouts comment
            // block becomes one FittingGroup holding fittings made from its items, and those items
            // are struck from the unprocessed lists; whatever remains is mapped afterwards as
            // ungrouped fittings.
            List<DSTV.DstvStamp> unprocessedStamps = new List<DSTV.DstvStamp>();
            List<DSTV.DstvScribeContour> unprocessedContours = new List<DSTV.DstvScribeContour>();

            unprocessedStamps.AddRange(data.StampLists);
            unprocessedContours.AddRange(data.MarkContours);

            foreach (var commentBlock in data.CommentBlocks)
            {
                if (commentBlock.TypeOfBlock == DSTV.DstvCommentBlock.BlockType.Welds ||
                    commentBlock.TypeOfBlock == DSTV.DstvCommentBlock.BlockType.Layouts)
                {
                    // A Standard group is kept when the block's data is not the weld or layout
                    // data type expected for its block type.
                    FittingGroup fittingGroup = new FittingGroup(FittingGroup.GroupType.Standard);
                    switch (commentBlock.TypeOfBlock)
                    {
                        case DSTV.DstvCommentBlock.BlockType.Welds:
                            if (commentBlock.BlockData is DSTV.DstvCommentWeldMarkingData weldMarkingData)
                            {
                                FittingGroupWeldMarkingData fgWeldMarkingData =
                                    new FittingGroupWeldMarkingData(weldMarkingData.WeldGuid,
                                                                    weldMarkingData.PrimaryGuid,
                                                                    weldMarkingData.SecondaryGuid);
                                fittingGroup = new FittingGroup(FittingGroup.GroupType.WeldMarking,
                                                                fgWeldMarkingData);
                            }

                            break;
                        case DSTV.DstvCommentBlock.BlockType.Layouts:
                            if (commentBlock.BlockData is DSTV.DstvCommentLayoutMarkingData layoutMarkingData)
                            {
                                FittingGroupLayoutMarkingData fgLayoutMarkingData =
                                    new FittingGroupLayoutMarkingData(
                                        layoutMarkingData.PrimaryGuid,
                                        layoutMarkingData.SecondaryGuid);
                                fittingGroup = new FittingGroup(FittingGroup.GroupType.LayoutMarking,
                                                                fgLayoutMarkingData);
                            }

                            break;
                    }

                    // The first mark contour in the block fixes the mark type for the whole group,
                    // stamps included; a block with no contours defaults to Straight. A block
                    // holding a PU contour, then a KO contour, then a stamp gives all three
                    // fittings Curved.
                    Fitting.ProfileMarkType? foundType = null;
                    foreach (object scribeItem in commentBlock.ItemsInBlock)
                    {
                        Fitting camScribe = null;
                        if (scribeItem is DSTV.DstvScribeContour scribeContour)
                        {
                            unprocessedContours.Remove(scribeContour);
                            camScribe = ProcessScribeContourToCam(scribeContour, currentPiece);
                            if (foundType == null)
                            {
                                foundType = (scribeContour.TypeOfMark == DSTV.DstvScribeContour.MarkType.StraightMark)
                                    ? Fitting.ProfileMarkType.Straight
                                    : Fitting.ProfileMarkType.Curved;
                            }
                        }
                        else if (scribeItem is DSTV.DstvStamp stamp)
                        {
                            unprocessedStamps.Remove(stamp);
                            camScribe = ProcessStampToCam(stamp, currentPiece);
                        }

                        if (camScribe != null)
                        {
                            // Each fitting was already added to currentPiece.Fittings by the
                            // Process call above, so grouped fittings appear both on the piece and
                            // in their group.
                            fittingGroup.AddFitting(camScribe);
                        }
                    }

                    if (foundType == null)
                    {
                        foundType = Fitting.ProfileMarkType.Straight;
                    }

                    foreach (Fitting fitting in fittingGroup.Fittings)
                    {
                        fitting.TypeOfProfileMark = foundType.Value;
                    }

                    currentPiece.FittingGroups.Add(fittingGroup);
                }
            }

            // Remaining contours are not contained in comment blocks and so do not belong in FittingGroups
            foreach (var scribeContour in unprocessedContours)
            {
                ProcessScribeContourToCam(scribeContour, currentPiece);
            }

            // Remaining stamps are not contained in comment blocks and so do not belong in FittingGroups
            foreach (var stamp in unprocessedStamps)
            {
                ProcessStampToCam(stamp, currentPiece);
            }
        }

        private Fitting ProcessStampToCam(DSTV.DstvStamp stamp, Piece currentPiece)
        {
            // Position, angle, height and text are copied one to one; the text becomes MarkName.
            Fitting camFitting = new Fitting();
            camFitting.Face = stamp.Face;
            camFitting.X = stamp.X;
            camFitting.Y = stamp.Y;
            camFitting.Angle = stamp.TextAngle;
            camFitting.DstvDimensionalReference = stamp.DimensionReference;
            camFitting.Height = stamp.TextHeight;
            camFitting.MarkName = stamp.Text;
            currentPiece.Fittings.Add(camFitting);
            return camFitting;
        }

        private Fitting ProcessScribeContourToCam(DSTV.DstvScribeContour dstvScribeContour, Piece currentPiece)
        {
            Face dstvFace = dstvScribeContour.Face;
            Fitting camFitting = new Fitting();
            camFitting.TypeOfProfileMark = (dstvScribeContour.TypeOfMark == DSTV.DstvScribeContour.MarkType
                                                .StraightMark)
                ? Fitting.ProfileMarkType.Straight
                : Fitting.ProfileMarkType.Curved;
            camFitting.Face = dstvFace;
            if (camFitting.MarkName == null)
            {
                camFitting.MarkName = string.Empty;
            }

            // The whole DSTV contour is passed to the ScribeContour, so no point-by-point copying
            // is done here.
            ScribeContour camContour = new ScribeContour(currentPiece, dstvScribeContour);
            camFitting.Contours.Add(camContour);
            currentPiece.Fittings.Add(camFitting);
            return camFitting;
        }

        //Map the objects in memory into a piece object and add that to the current list
        private void MapContourDatatoCam(DSTV.DstvData dstvData, Piece currentPiece)
        {
            // A file with no AK blocks is flagged with HasExternalContours set to false, and
            // CreateContours is called before the loop, which then maps whatever ExternalContours
            // holds.
            if (dstvData.ExternalContours.Count == 0)
            {
                currentPiece.HasExternalContours = false;
                dstvData.CreateContours();
            }

            DSTV.DstvUtility.Shape shape = dstvData.Header.Shape;
            foreach (DSTV.DstvContour externalContour in dstvData.ExternalContours)
            {
                // Contours with fewer than three points are skipped; the result of
                // ProcessContourToCam is not used, so a rejected contour simply adds no profile.
                if (externalContour.ContourPoints.Count >= 3)
                {
                    ProcessContourToCam(shape, externalContour, currentPiece);
                }
            }

            foreach (DSTV.DstvContour internalContour in dstvData.InternalContours)
            {
                if (internalContour.ContourPoints.Count >= 3)
                {
                    ProcessContourToCam(shape, internalContour, currentPiece);
                }
            }
        }

        private bool ProcessContourToCam(DSTV.DstvUtility.Shape pieceShape, DSTV.DstvContour currentContour,
                                         Piece currentPiece)
        {
            // Straight points are copied across. A point carrying a radius starts an arc, which is
            // expanded into interpolated points up to its end point; the loop then resumes from
            // that end point. The result must close on itself within 0.002 and have at least
            // MINIMUMCONTOURPOINTS points, or it is discarded.
            Profile camProfile = new Profile(currentPiece);
            Face camFace = currentContour.Face;

            camProfile.Face = camFace;
            int max;
            // Seeded with the last point so the duplicate test has a previous point; the test
            // itself is skipped for index 0.
            DSTV.DstvContourPoint previousDstvPoint = currentContour.ContourPoints[currentContour.ContourPoints.Count - 1];

            for (int i = 0; i < currentContour.ContourPoints.Count; i++)
            {
                DSTV.DstvContourPoint currentDstvPoint = currentContour.ContourPoints[i];
                // Drops a radius-free point closer than 0.1 to the previous one (squared distance
                // under 0.01). (100, 0) after (100, 0.05) is dropped, while the same point with a
                // radius is kept because it starts an arc.
                if (Math.Pow(currentDstvPoint.X - previousDstvPoint.X, 2) + Math.Pow(currentDstvPoint.Y - previousDstvPoint.Y, 2) < 0.01 && i != 0 && Math.Abs(currentDstvPoint.Radius) <= 1e-08)
                {
                    previousDstvPoint = currentDstvPoint;
                    continue;
                }

                // The last point never starts an arc, since it closes the contour.
                if (Math.Abs(currentDstvPoint.Radius) > 1e-08 &&
                    (i != currentContour.ContourPoints.Count - 1))
                {
                    bool isNotch = false;
                    DSTV.DstvContourPoint notchPoint = null;

                    DSTV.DstvContourPoint startRadiusPoint = currentDstvPoint;

                    double radius = currentDstvPoint.Radius;
                    int direction = 1;
                    int nextPosition;

                    // External contours on Right or Top use direction -1, which makes the signed
                    // radius given to the centre finder, and the sweep tests below, negative;
                    // other faces and internal contours use +1.
                    if (currentContour.TypeOfContour == DSTV.DstvContour.ContourType.External)
                    {
                        if (camFace == Face.Right || camFace == Face.Top)
                        {
                            direction = -1;
                        }
                        else if (camFace == Face.Left || camFace == Face.Bottom)
                        {
                            direction = 1;
                        }
                    }
                    else
                    {
                        direction = 1;
                    }

                    startRadiusPoint = currentDstvPoint;
                    if (i == (currentContour.ContourPoints.Count - 1))
                    {
                        nextPosition = 1;
                    }
                    else
                    {
                        nextPosition = i + 1;
                    }

                    // The arc normally ends at the next point. Where a step would land on the last
                    // index it wraps to 1 rather than 0, because a closed contour's last point
                    // repeats point 0.
                    DSTV.DstvContourPoint endRadiusPoint = currentContour.ContourPoints[nextPosition];

                    DSTV.DstvUtility.NotchType notch = endRadiusPoint.Notch;
                    switch (notch)
                    {
                        // A flat-notch end point is stepped over, so the arc ends one point
                        // further on.
                        case DSTV.DstvUtility.NotchType.Flat:
                            if (nextPosition == (currentContour.ContourPoints.Count - 1))
                            {
                                nextPosition = 1;
                            }
                            else
                            {
                                nextPosition = nextPosition + 1;
                            }

                            endRadiusPoint = currentContour.ContourPoints[nextPosition];
                            break;

                        case DSTV.DstvUtility.NotchType.Radial:
                            // A radial-notch end point with the same radius (within 0.01) marks a
                            // notch: that point becomes the arc centre, and the arc ends two
                            // points further on, each step wrapping as above. A different radius
                            // leaves the end point where it is.
                            if (Math.Abs(endRadiusPoint.Radius - currentDstvPoint.Radius) < 0.01)
                            {
                                // We have found a notch as the radius is the same
                                isNotch = true;
                                notchPoint = endRadiusPoint;
                                if (nextPosition == (currentContour.ContourPoints.Count - 1))
                                {
                                    nextPosition = 1;
                                }
                                else
                                {
                                    nextPosition = nextPosition + 1;
                                }

                                if (nextPosition == (currentContour.ContourPoints.Count - 1))
                                {
                                    nextPosition = 1;
                                }
                                else
                                {
                                    nextPosition = nextPosition + 1;
                                }

                                endRadiusPoint = currentContour.ContourPoints[nextPosition];
                            }

                            break;

                        case DSTV.DstvUtility.NotchType.Unknown:
                            // do nothing
                            break;
                    }

                    DSTV.DstvContourPoint endAtRightAngle = endRadiusPoint;

                    double xCenterArc;
                    double yCenterArc;
                    bool semiCircleArc = false;
                    if (isNotch)
                    {
                        // center determined by notch radius 
                        // and the center of the arc print out
                        xCenterArc = notchPoint.X;
                        yCenterArc = notchPoint.Y;
                    }
                    else if (Math.Abs(endAtRightAngle.X - startRadiusPoint.X) < 0.001 &&
                             Math.Abs(endAtRightAngle.Y - startRadiusPoint.Y) < 0.001)
                    {
                        // Start and end at the same place mean a full circle, so its centre is
                        // found from the start point and the contour's middle point at index Count
                        // / 2.
                        semiCircleArc = true;

                        int nextPoint = currentContour.ContourPoints.Count / 2;
                        DSTV.DstvContourPoint pointAtCircle = currentContour.ContourPoints[nextPoint];

                        Geometry.FindCentreFromRadiusAndTwoPoints(startRadiusPoint.X, startRadiusPoint.Y,
                                                                  pointAtCircle.X, pointAtCircle.Y
                                                                , direction * radius, out xCenterArc, out yCenterArc);
                    }
                    else
                    {
                        Geometry.FindCentreFromRadiusAndTwoPoints(startRadiusPoint.X, startRadiusPoint.Y,
                                                                  endAtRightAngle.X, endAtRightAngle.Y
                                                                , direction * radius, out xCenterArc, out yCenterArc);
                    }

                    double startAngle;
                    double endAngle;
                    if (semiCircleArc)
                    {
                        // Semi circle arcs between the vertical or horizontal faces
                        // were giving start and end of 90 and 270.  The true values should be 0 to 360
                        startAngle = 0.0;
                        endAngle = Math.PI * 2;
                    }
                    else
                    {
                        // Atan2 gives angles between -π and π, measured around the centre.
                        startAngle = Math.Atan2(startRadiusPoint.Y - yCenterArc, startRadiusPoint.X - xCenterArc);
                        endAngle = Math.Atan2(endAtRightAngle.Y - yCenterArc, endAtRightAngle.X - xCenterArc);
                    }

                    // A negative signed radius means a clockwise sweep, so the start must exceed
                    // the end: 2π is added to a lower start, and an end reading π is rewritten as
                    // -π, the same direction. The positive branch mirrors this; with start 170°
                    // and end -170°, the end becomes 190°, giving a 20° sweep rather than 340°.
                    if (direction * radius < 0)
                    {
                        if (startAngle < endAngle)
                        {
                            startAngle += Math.PI * 2;
                        }
                        else if ((Math.Abs(endAngle - Math.PI) < 0.001) && (startAngle > -0.001))
                        {
                            endAngle = -Math.PI;
                        }
                    }
                    else
                    {
                        if (startAngle > endAngle)
                        {
                            endAngle += Math.PI * 2;
                        }
                        else if ((Math.Abs(startAngle - Math.PI) < 0.001) && (endAngle > -0.001))
                        {
                            startAngle = -Math.PI;
                        }
                    }

                    double totalAngle = endAngle - startAngle;
                    // The division count is the larger of one per π/10 of sweep and one per 48 of
                    // arc length, with a floor of five. A radius of 200 over a quarter turn gives
                    // about 5 by angle and ceil(314.16 / 48) = 7 by length, so 7 divisions.
                    int proposedDivisions = Convert.ToInt32(Math.Ceiling(totalAngle / (Math.PI / 10.0)));
                    proposedDivisions = Math.Abs(proposedDivisions);


                    // Whole extra turns are removed from the length term only, so a sweep beyond
                    // 2π does not inflate the length-based count.
                    double testTotalAngle = Math.Abs(totalAngle);
                    while (testTotalAngle > Math.PI * 2)
                    {
                        testTotalAngle -= Math.PI * 2;
                    }

                    int divs = Convert.ToInt32(Math.Ceiling((Math.Abs(radius) * testTotalAngle) / 48.0));
                    proposedDivisions = Math.Max(proposedDivisions, divs);

                    // Minimum of five divisions to curves in final version.
                    if (proposedDivisions < 5)
                    {
                        proposedDivisions = 5;
                    }

                    // Points are emitted for j from 0 to divisions minus 1, so the arc's end point
                    // is not emitted here; the loop emits it next as a straight point or as the
                    // start of another arc.
                    for (int j = 0; j < proposedDivisions; j++)
                    {
                        double angle = startAngle + (((j) * totalAngle) / proposedDivisions);
                        double x1 = xCenterArc + (Math.Abs(radius) * Math.Cos(angle));
                        double y1 = yCenterArc + (Math.Abs(radius) * Math.Sin(angle));
                        StruCam.Pair newPair = new StruCam.Pair(x1, y1);
                        StruCam.Pair currentRadiusWeldingInfo = new StruCam.Pair(startRadiusPoint.WeldPrepAngle1, currentDstvPoint.WeldPrepHeight1);
                        StruCam.Pair currentRadiusWeldingInfo2 = new StruCam.Pair(startRadiusPoint.WeldPrepAngle2, currentDstvPoint.WeldPrepHeight2);

                        StruCam.ProfilePoint newCamCutPoint = new StruCam.ProfilePoint(currentPiece, camFace, newPair, currentRadiusWeldingInfo, currentRadiusWeldingInfo2);
                        // The first point and, except for full circles, the last interpolated
                        // point are tagged RadiusEdge; the points between are ArcEdge.
                        if (j == 0 || (j == (proposedDivisions - 1) && !semiCircleArc))
                        {
                            newCamCutPoint.SourceEdgeType = StruCam.ProfilePoint.EdgeType.RadiusEdge;
                        }
                        else
                        {
                            newCamCutPoint.SourceEdgeType = StruCam.ProfilePoint.EdgeType.ArcEdge;
                        }

                        newCamCutPoint.DstvDimensionalReference = startRadiusPoint.DimensionReference;
                        camProfile.ProfilePoints.Add(newCamCutPoint);
                    }

                    // A full circle gets one more point at angle 0, repeating its first point and
                    // closing the ring.
                    if (semiCircleArc)
                    {
                        double x1 = xCenterArc + (Math.Abs(radius) * Math.Cos(0));
                        double y1 = yCenterArc + (Math.Abs(radius) * Math.Sin(0));
                        StruCam.Pair newPair = new StruCam.Pair(x1, y1);
                        StruCam.Pair currentRadiusWeldingInfo = new StruCam.Pair(startRadiusPoint.WeldPrepAngle1, currentDstvPoint.WeldPrepHeight1);
                        StruCam.Pair currentRadiusWeldingInfo2 = new StruCam.Pair(startRadiusPoint.WeldPrepAngle2, currentDstvPoint.WeldPrepHeight2);
                        StruCam.ProfilePoint newCamCutPoint = new StruCam.ProfilePoint(currentPiece, camFace, newPair, currentRadiusWeldingInfo, currentRadiusWeldingInfo2);
                        newCamCutPoint.DstvDimensionalReference = startRadiusPoint.DimensionReference;
                        newCamCutPoint.SourceEdgeType = StruCam.ProfilePoint.EdgeType.RadiusEdge;
                        camProfile.ProfilePoints.Add(newCamCutPoint);
                    }

                    // if we took up to the next notch point or the one after) reset count to be then incremented
                    if (i < nextPosition)
                    {
                        // Setting i to nextPosition minus 1 makes the loop increment land on the
                        // arc's end point: an arc starting at i = 3 and ending at 5 sets i to 4.
                        // When the end wrapped to a lower index, i is left alone.
                        i = nextPosition - 1;
                    }
                }
                else
                {
                    double y = currentDstvPoint.Y;
                    // if it is a T section
                    if (pieceShape == DSTV.DstvUtility.Shape.T)
                    {
                        // ConvertYDimension returns its input unchanged, so T sections get the
                        // same Y as other shapes.
                        y = ConvertYDimension(currentDstvPoint.Y, camFace, currentPiece);
                    }

                    StruCam.Pair newPair = new StruCam.Pair(currentDstvPoint.X, y);
                    StruCam.Pair currentRadiusWeldingInfo = new StruCam.Pair(currentDstvPoint.WeldPrepAngle1, currentDstvPoint.WeldPrepHeight1);
                    StruCam.Pair currentRadiusWeldingInfo2 = new StruCam.Pair(currentDstvPoint.WeldPrepAngle2, currentDstvPoint.WeldPrepHeight2);
                    StruCam.ProfilePoint newCamCutPoint = new StruCam.ProfilePoint(currentPiece, camFace, newPair, currentRadiusWeldingInfo, currentRadiusWeldingInfo2);
                    newCamCutPoint.SourceEdgeType = StruCam.ProfilePoint.EdgeType.StraightEdge;
                    newCamCutPoint.DstvDimensionalReference = currentDstvPoint.DimensionReference;
                    camProfile.ProfilePoints.Add(newCamCutPoint);
                }

                previousDstvPoint = currentDstvPoint;
            }

            max = camProfile.ProfilePoints.Count;
            bool validProfile = true;
            // The closure check needs at least MINIMUMCONTOURPOINTS points, with the first and
            // last within 0.002 in both X and Y; otherwise nothing is added to the piece.
            if (max >= MINIMUMCONTOURPOINTS)
            {
                if (Math.Abs(camProfile.ProfilePoints[0].X - camProfile.ProfilePoints[max - 1].X) > 0.002)
                {
                    validProfile = false;
                }
                else
                {
                    if (Math.Abs(camProfile.ProfilePoints[0].Y - camProfile.ProfilePoints[max - 1].Y) > 0.002)
                    {
                        validProfile = false;
                    }
                }
            }
            else
            {
                validProfile = false;
            }

            if (validProfile)
            {
                max = camProfile.ProfilePoints.Count;
                // The last point duplicates the first, so it is removed before the winding is set.
                camProfile.ProfilePoints.RemoveAt(max - 1);
                switch (currentContour.TypeOfContour)
                {
                    case DSTV.DstvContour.ContourType.External:
                        // AK contours become Waste profiles wound clockwise, and IK contours
                        // become External profiles wound anticlockwise; SetRotation is called only
                        // when the current direction differs.
                        camProfile.ProfileTypeSetting = Profile.ProfileType.Waste;
                        if (camProfile.ContourDirection != Profile.WindingOrder.Clockwise)
                        {
                            camProfile.SetRotation(Profile.WindingOrder.Clockwise);
                        }

                        break;
                    case DSTV.DstvContour.ContourType.Internal:
                        camProfile.ProfileTypeSetting = Profile.ProfileType.External;
                        if (camProfile.ContourDirection !=
                            Profile.WindingOrder.AntiClockwise)
                        {
                            camProfile.SetRotation(Profile.WindingOrder.AntiClockwise);
                        }

                        break;
                }

                currentPiece.Profiles.Add(camProfile);
                // IsProfile is set only by a kept contour on a T shape.
                if (pieceShape == DSTV.DstvUtility.Shape.T)
                {
                    currentPiece.IsProfile = true;
                }
            }

            return validProfile;
        }

        private bool SemiCircle(DSTV.DstvContourPoint currentPoint, DSTV.DstvContourPoint nextPoint,
                                int direction)
        {
            // Reports whether two points of equal radius (within 0.01) span at least π around the
            // centre found from them. Angles are wrapped only when start and end have opposite
            // signs, with the same direction rules as ProcessContourToCam; if no centre is found
            // the result is false.
            bool semiCircle = false;
            //are the radii the same for there two points
            if (Math.Abs(currentPoint.Radius - nextPoint.Radius) < 0.01)
            {
                double xCenterArc;
                double yCenterArc;
                double radius = currentPoint.Radius;
                if (Geometry.FindCentreFromRadiusAndTwoPoints(currentPoint.X, currentPoint.Y, nextPoint.X,
                    nextPoint.Y
                  , direction * radius, out xCenterArc, out yCenterArc))
                {
                    double startAngle = Math.Atan2(currentPoint.Y - yCenterArc, currentPoint.X - xCenterArc);
                    double endAngle = Math.Atan2(nextPoint.Y - yCenterArc, nextPoint.X - xCenterArc);

                    if (direction * radius < 0)
                    {
                        if (startAngle < endAngle && startAngle * endAngle < 0)
                        {
                            startAngle += Math.PI * 2;
                        }
                        else if ((Math.Abs(endAngle - Math.PI) < 0.01) && (startAngle > -0.01))
                        {
                            endAngle = -Math.PI;
                        }
                    }
                    else
                    {
                        if (startAngle > endAngle && startAngle * endAngle < 0)
                        {
                            endAngle += Math.PI * 2;
                        }
                        else if (Math.Abs(startAngle - Math.PI) < 0.01 && endAngle > -0.01)
                        {
                            startAngle = -Math.PI;
                        }
                    }

                    // Start -10° and end 175° differ by 185°, giving true; 170° and 10° differ by
                    // 160°, giving false.
                    if (Math.Abs(startAngle - endAngle) >= Math.PI)
                    {
                        semiCircle = true;
                    }
                }
            }

            return semiCircle;
        }

        //Map the objects in memory into a piece object  
        private void MapHoleDataToCam(DSTV.DstvData data, Piece currentPiece)
        {
            // Holes inside AssemblyHoles blocks form Standard groups, and holes inside
            // WorkshopHoles blocks form Workshop groups; every other hole is mapped afterwards
            // without a group. slotIdCount is shared by both stages, so each slot gets its own id
            // starting at 1.
            int slotIdCount = 1;
            List<DSTV.DstvHole> unprocessedHoles = new List<DSTV.DstvHole>();
            unprocessedHoles.AddRange(data.Holes);

            foreach (DSTV.DstvCommentBlock commentBlock in data.CommentBlocks)
            {
                if (commentBlock.TypeOfBlock == DSTV.DstvCommentBlock.BlockType.AssemblyHoles ||
                    commentBlock.TypeOfBlock == DSTV.DstvCommentBlock.BlockType.WorkshopHoles)
                {
                    HoleGroup holeGroup = new HoleGroup(commentBlock.TypeOfBlock ==
                                                        DSTV.DstvCommentBlock.BlockType.AssemblyHoles
                        ? HoleGroup.GroupType.Standard
                        : HoleGroup.GroupType.Workshop);
                    foreach (object holeItem in commentBlock.ItemsInBlock)
                    {
                        DSTV.DstvHole dstvHole = holeItem as DSTV.DstvHole;
                        unprocessedHoles.Remove(dstvHole);
                        // MapHoleToCam adds the holes to the piece and returns just those it
                        // added, one for a plain hole or two for a slot, which the group then
                        // records.
                        foreach (StruCam.Hole newHole in MapHoleToCam(ref slotIdCount, dstvHole, currentPiece))
                        {
                            holeGroup.AddHole(newHole);
                        }
                    }

                    currentPiece.HoleGroups.Add(holeGroup);
                }
            }

            foreach (var hole in unprocessedHoles)
            {
                MapHoleToCam(ref slotIdCount, hole, currentPiece);
            }
        }

        private List<StruCam.Hole> MapHoleToCam(ref int currentSlotId, DSTV.DstvHole currentHole,
                                                        Piece currentPiece)
        {
            // The last index before mapping is kept so the holes appended by this call can be
            // returned at the end.
            int oldHoleListMax = currentPiece.HoleList.Count - 1;
            StruCam.Hole camHole = new StruCam.Hole(currentPiece);
            camHole.X = currentHole.X;
            camHole.Y = ConvertYDimension(currentHole.Y, currentHole.Face, currentPiece);
            // For a countersunk entry, ProcessHoleLine put the line's size figure in HeadDiameter,
            // so Diameter here is whatever TidyCounterSunkHoles copied from a paired punch hole.
            camHole.Diameter = currentHole.Diameter;
            camHole.Face = currentHole.Face;
            camHole.DimReference = currentHole.DimensionReference;

            switch (currentHole.TypeOfHole)
            {
                case DSTV.DstvHole.HoleType.RoundPunch:
                    if (currentHole.IsASlot)
                    {
                        // A slot with zero diameter takes its size from the slot itself. Equal
                        // width and height give a single round punch hole moved half a diameter
                        // along X; width 20 and height 20 at X 200 give diameter 20 at X 210. Any
                        // other shape becomes a RoundPunchSlot pair whose diameter is the slot
                        // height.
                        if (Math.Abs(currentHole.Diameter) < 1e-08)
                        {
                            if (Math.Abs(currentHole.SlotHeight - currentHole.SlotWidth) < 1e-8)
                            {
                                camHole.Diameter = currentHole.SlotHeight;
                                camHole.X = camHole.X + (0.5 * camHole.Diameter);
                                camHole.ToolType = ToolType.RoundPunch;
                                currentPiece.HoleList.Add(camHole);
                            }
                            else
                            {
                                camHole.IsSlot = true;
                                camHole.ToolType = ToolType.RoundPunchSlot;
                                camHole.Diameter = currentHole.SlotHeight;
                                camHole.SlotHeight = currentHole.SlotHeight;
                                camHole.SlotLength = currentHole.SlotWidth;
                                camHole.SlotAngle = currentHole.Angle;
                                camHole.SlotId = currentSlotId;
                                currentPiece.HoleList.Add(camHole);

                                StruCam.Hole virtualSlotHole = new StruCam.Hole(currentPiece);
                                virtualSlotHole.Face = camHole.Face;
                                virtualSlotHole.Diameter = currentHole.SlotHeight;
                                virtualSlotHole.SlotHeight = currentHole.SlotHeight;
                                virtualSlotHole.IsVirtual = true;
                                virtualSlotHole.ToolType = ToolType.RoundPunchSlot;
                                // The slot's second end is a virtual hole offset by SlotWidth
                                // along Angle in degrees, sharing the slot id; X 100, Y 50, width
                                // 40 and angle 90 put it at about X 100, Y 90.
                                virtualSlotHole.X = camHole.X +
                                                    ((Math.Cos(currentHole.Angle * (Math.PI / 180.0)) *
                                                      currentHole.SlotWidth));
                                double y = Math.Sin(currentHole.Angle * (Math.PI / 180.0)) *
                                           currentHole.SlotWidth;
                                y = currentHole.Y + y;
                                virtualSlotHole.Y = ConvertYDimension(y, currentHole.Face, currentPiece);
                                virtualSlotHole.SlotId = currentSlotId;
                                currentPiece.HoleList.Add(virtualSlotHole);

                                currentSlotId++;
                            }
                        }
                        else
                        {
                            // With a non-zero diameter, both ends use the Drill tool and the
                            // hole's diameter, and the second end is placed the same way as above.
                            camHole.IsSlot = true;
                            camHole.ToolType = ToolType.Drill;
                            camHole.Diameter = currentHole.Diameter;
                            camHole.SlotHeight = currentHole.SlotHeight;
                            camHole.SlotLength = currentHole.SlotWidth;
                            camHole.SlotAngle = currentHole.Angle;
                            camHole.SlotId = currentSlotId;
                            currentPiece.HoleList.Add(camHole);

                            // virtual hole for the second end of the slot
                            StruCam.Hole virtualSlotHole = new StruCam.Hole(currentPiece);
                            virtualSlotHole.Face = camHole.Face;
                            virtualSlotHole.Diameter = currentHole.Diameter;
                            virtualSlotHole.SlotHeight = currentHole.SlotHeight;
                            virtualSlotHole.IsVirtual = true;
                            virtualSlotHole.ToolType = ToolType.Drill;
                            virtualSlotHole.X = camHole.X + ((Math.Cos((currentHole.Angle) * (Math.PI / 180.0)) *
                                                              currentHole.SlotWidth));
                            double y = Math.Sin((currentHole.Angle) * (Math.PI / 180.0)) *
                                       currentHole.SlotWidth;
                            y = currentHole.Y + y;
                            virtualSlotHole.Y = ConvertYDimension(y, currentHole.Face, currentPiece);
                            virtualSlotHole.SlotId = currentSlotId;
                            currentPiece.HoleList.Add(virtualSlotHole);
                            currentSlotId++;
                        }
                    }
                    else
                    {
                        // A plain round punch entry maps to the Drill tool and keeps its depth.
                        camHole.ToolType = ToolType.Drill;
                        camHole.Depth = currentHole.Depth;
                        currentPiece.HoleList.Add(camHole);
                    }

                    break;
                case DSTV.DstvHole.HoleType.OvalPunch:
                    camHole.ToolType = ToolType.OvalPunch;
                    currentPiece.HoleList.Add(camHole);
                    break;
                case DSTV.DstvHole.HoleType.SquarePunch:
                    camHole.ToolType = ToolType.SquarePunch;
                    currentPiece.HoleList.Add(camHole);
                    break;
                case DSTV.DstvHole.HoleType.DrillSlot:
                    camHole.ToolType = ToolType.DrillSlot;
                    currentPiece.HoleList.Add(camHole);
                    break;
                case DSTV.DstvHole.HoleType.CounterSunk:
                    camHole.ToolType = ToolType.CounterSunk;
                    camHole.Depth = currentHole.Depth;
                    camHole.HeadDiameter = currentHole.HeadDiameter;
                    camHole.CounterSunkAngle = currentHole.CounterSunkAngle;
                    currentPiece.HoleList.Add(camHole);
                    break;
                case DSTV.DstvHole.HoleType.THoleWithAngle:
                    camHole.ToolType = ToolType.THole;
                    camHole.Depth = currentHole.Depth;
                    currentPiece.HoleList.Add(camHole);
                    break;
            }

            // Number of holes appended by this call. With four holes before, oldHoleListMax is 3;
            // a slot adds two, so 6 - 1 - 3 = 2 new holes at indexes 4 and 5. A hole type not
            // listed in the switch adds nothing and yields an empty list.
            int newHoleListMax = currentPiece.HoleList.Count - 1 - oldHoleListMax;
            int newStart = oldHoleListMax + 1;
            List<StruCam.Hole> newHoles = new List<StruCam.Hole>();
            for (int i = newStart; i < newStart + newHoleListMax; i++)
            {
                newHoles.Add(currentPiece.HoleList[i]);
            }

            return newHoles;
        }

        private double ConvertYDimension(double value, Face face, Piece currentPiece)
        {
            // Returns the value unchanged for every face and piece; hole, virtual slot-end and
            // T-section points all route Y through here.
            return value;
        }

        private bool GetNextBlock(string blockName)
        {
            // Scans from the cursor's own line onward for a line exactly equal to blockName,
            // case-sensitive, and leaves the cursor on it. With no match it returns false, and the
            // cursor ends one past the last index.
            bool found = false;
            while (!found && CurrentLineNumber < mLines.Count)
            {
                if (string.Compare(mLines[mCurrentLine], blockName) == 0)
                {
                    found = true;
                    break;
                }

                CurrentLineNumber++;
            }

            return found;
        }

        private bool GetNextBlock(List<string> blockNames)
        {
            // Same scan, stopping at the first line that equals any name in the list.
            bool found = false;
            while (!found && CurrentLineNumber < mLines.Count)
            {
                foreach (string blockName in blockNames)
                {
                    if (string.Compare(mLines[mCurrentLine], blockName) == 0)
                    {
                        return true;
                    }
                }

                CurrentLineNumber++;
            }

            return found;
        }

        private bool GetNextBlock(List<string> blockNames, out string matchedName)
        {
            // Also reports which name matched, so the KO/PU/SI pass can choose its branch;
            // matchedName stays null when nothing is found.
            matchedName = null;
            bool found = false;
            while (!found && CurrentLineNumber < mLines.Count)
            {
                foreach (string blockName in blockNames)
                {
                    if (string.Compare(mLines[mCurrentLine], blockName) == 0)
                    {
                        matchedName = blockName;
                        return true;
                    }
                }

                CurrentLineNumber++;
            }

            return found;
        }
    }
}
