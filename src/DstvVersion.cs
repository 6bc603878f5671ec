using TALLENEX.Shared.Geometry;
using StruCamNet;
#pragma warning disable CS0472
#pragma warning disable CS8600
#pragma warning disable CS8618
#pragma warning disable CS8619
#pragma warning disable CS8622
#pragma warning disable CS8625
#pragma warning disable CS8629
#pragma warning disable CS0105
#pragma warning disable CS0162
#pragma warning disable CS8618
#pragma warning disable CS8632
#pragma warning disable CS8604
#pragma warning disable CS0114

namespace TALLENEX.DstvReader
{
    /// <summary>
    /// Edition of the DSTV format a part file follows; the explicit int values let a stored or cast
    /// number map back to an edition.
    /// </summary>
    public enum DstvVersion : int
    {
        /// <summary>
        /// Zero is also the enum's default, so an unset version reads as the 1990 edition.
        /// </summary>
        Standard1990 = 0,
        Standard1998 = 1,
    }
}
