/*
 * Width and height pair passed in arrays to IOleObject's SetExtent and GetExtent.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    public struct SIZEL
    {
        public int cx;
        public int cy;
    }
}
