/*
 * Declares an int-backed enum whose two members hold values 0 and 1.
 */
namespace TALLENEX.DstvReader
{
    public enum DstvVersion : int
    {
        Standard1990 = 0,
        Standard1998 = 1,
    }
}
