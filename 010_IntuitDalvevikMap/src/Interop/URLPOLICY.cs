/*
 * Policy results; only 0 and 3 are named.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    public enum URLPOLICY : uint
    {
        /// <summary>
        /// Casting any other number yields an unnamed value that ToString prints as digits.
        /// </summary>
        ALLOW = 0,
        DISALLOW = 3
    }
}
