namespace TALLENEX.StruCam.Utility
{
    public static class Utility
    {
        /// <summary>
        /// Maps a DSTV face code to its face: 'o' Top, 'u' Bottom, 'v' Left and 'h' Right. Any other
        /// character gives false and Face.None.
        /// </summary>
        public static bool ConvertFaceToDSTVFace(char faceCode, out Face face)
        {
            bool known = true;
            switch (faceCode)
            {
                case 'o':
                    face = Face.Top;
                    break;
                case 'u':
                    face = Face.Bottom;
                    break;
                case 'v':
                    face = Face.Left;
                    break;
                case 'h':
                    face = Face.Right;
                    break;
                default:
                    face = Face.None;
                    known = false;
                    break;
            }

            return known;
        }
    }
}
