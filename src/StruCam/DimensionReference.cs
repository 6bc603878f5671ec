namespace TALLENEX.StruCam
{
    /// <summary>
    /// How a DSTV dimension is measured: no code, absolute ('o'), symmetric ('s') or relative ('u').
    /// </summary>
    public enum DimensionReference
    {
        None,
        Absolute,
        Symmetric,
        Relative,
    }
}
