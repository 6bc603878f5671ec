namespace TALLENEX.StruCam
{
    /// <summary>
    /// The face of a piece that a hole, contour or mark lies on. DSTV's four faces map to Top,
    /// Bottom, Left and Right; Front and Rear are the inner faces a tee is remapped to.
    /// </summary>
    public enum Face
    {
        None,
        Top,
        Bottom,
        Left,
        Right,
        Front,
        Rear,
    }
}
