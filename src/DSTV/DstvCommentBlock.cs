using System;
using System.Collections.Generic;

namespace TALLENEX.DstvReader.DSTV
{
    /// <summary>
    /// DSTV comment lines that group the blocks they enclose. A block opens with
    /// "** BEGIN &lt;type&gt;", may carry "** &lt;Name&gt;=&lt;guid&gt;" data lines right after it, and closes
    /// with "** END &lt;type&gt;"; the type is AssemblyHoles, WorkshopHoles, Welds or Layouts, case
    /// ignored.
    /// </summary>
    public class DstvCommentBlock
    {
        private const string COMMENT = "**";

        public enum BlockType
        {
            None,
            AssemblyHoles,
            WorkshopHoles,
            Welds,
            Layouts,
        }

        public enum Boundary
        {
            None,
            Open,
            Close,
        }

        public DstvCommentBlock()
        {
            ItemsInBlock = new List<object>();
        }

        public BlockType TypeOfBlock { get; set; }

        /// <summary>
        /// The block's GUIDs: a DstvCommentWeldMarkingData for Welds, a DstvCommentLayoutMarkingData
        /// for Layouts; null for other blocks and where a GUID is missing or does not parse.
        /// </summary>
        public object BlockData { get; set; }

        public List<object> ItemsInBlock { get; set; }

        /// <summary>
        /// True for a BEGIN (Open) or END (Close) line of a known block type.
        /// </summary>
        public static bool ParseLineForBoundaryTokens(string line, out BlockType blockType, out Boundary boundary)
        {
            blockType = BlockType.None;
            boundary = BlockBoundary(CommentText(line), out string typeName);
            foreach (BlockType knownType in Enum.GetValues<BlockType>())
            {
                if (knownType != BlockType.None &&
                    string.Equals(knownType.ToString(), typeName, StringComparison.OrdinalIgnoreCase))
                {
                    blockType = knownType;
                }
            }

            if (blockType == BlockType.None)
            {
                boundary = Boundary.None;
            }

            return boundary != Boundary.None;
        }

        /// <summary>
        /// Reads a block's lines, the BEGIN line first and its data lines after it.
        /// </summary>
        public void ParseBeginBlock(List<string> lines)
        {
            if (lines.Count == 0 || !ParseLineForBoundaryTokens(lines[0], out BlockType blockType, out Boundary boundary) ||
                boundary != Boundary.Open)
            {
                return;
            }

            TypeOfBlock = blockType;
            Dictionary<string, Guid> guids = new Dictionary<string, Guid>();
            for (int i = 1; i < lines.Count; i++)
            {
                string text = CommentText(lines[i]);
                int equalsAt = text.IndexOf('=');
                if (equalsAt > 0 && Guid.TryParse(text.Substring(equalsAt + 1).Trim(), out Guid value))
                {
                    guids[text.Substring(0, equalsAt).Trim()] = value;
                }
            }

            bool hasParts = guids.TryGetValue("PrimaryGuid", out Guid primary) &
                            guids.TryGetValue("SecondaryGuid", out Guid secondary);
            if (TypeOfBlock == BlockType.Welds && hasParts && guids.TryGetValue("WeldGuid", out Guid weld))
            {
                BlockData = new DstvCommentWeldMarkingData
                {
                    WeldGuid = weld,
                    PrimaryGuid = primary,
                    SecondaryGuid = secondary,
                };
            }
            else if (TypeOfBlock == BlockType.Layouts && hasParts)
            {
                BlockData = new DstvCommentLayoutMarkingData { PrimaryGuid = primary, SecondaryGuid = secondary };
            }
        }

        // The text after "**", trimmed; empty for a line that is no comment
        private static string CommentText(string line)
        {
            string trimmedLine = line?.Trim() ?? string.Empty;
            return trimmedLine.StartsWith(COMMENT, StringComparison.Ordinal)
                ? trimmedLine.Substring(COMMENT.Length).Trim()
                : string.Empty;
        }

        private static Boundary BlockBoundary(string commentText, out string typeName)
        {
            typeName = null;
            string[] tokens = commentText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length != 2)
            {
                return Boundary.None;
            }

            typeName = tokens[1];
            if (string.Equals(tokens[0], "BEGIN", StringComparison.OrdinalIgnoreCase))
            {
                return Boundary.Open;
            }

            return string.Equals(tokens[0], "END", StringComparison.OrdinalIgnoreCase) ? Boundary.Close : Boundary.None;
        }
    }
}
