namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// Identifies a .NET Framework version.
    /// </summary>
    public enum DotNetVersion
    {
        /// <summary>
        /// Values are fixed explicitly, so stored numbers keep their meaning if members are
        /// reordered.
        /// </summary>
        DotNet20 = 0,
        DotNet30 = 1,
        DotNet35 = 2
    }
}
