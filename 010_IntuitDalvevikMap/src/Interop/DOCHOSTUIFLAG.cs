namespace Intuit.Dalvevik.Map.Interop
{
    /// <summary>
    /// For more info, read:
    /// http://msdn.microsoft.com/en-us/library/aa770041(VS.85).aspx
    /// </summary>
    internal enum DOCHOSTUIFLAG : int
    {
        /// <summary>
        /// Bit flags meant to be combined with OR into DOCHOSTUIINFO.dwFlags.
        /// </summary>
        DOCHOSTUIFLAG_SCROLL_NO = 0x00000008,
        DOCHOSTUIFLAG_NO3DBORDER = 0x00000004
    }
}
