namespace Intuit.Dalvevik.Common
{
    /// <summary>
    /// Named counts and indexes: an empty length or first index, and counts of one, two and three.
    /// </summary>
    public static class PhiCommon
    {
        public const int Empty = 0;
        public const int CountSingle = 1;
        public const int CountDouble = 2;
        public const int CountTriple = 3;
    }

    /// <summary>
    /// Named characters and strings.
    /// </summary>
    public static class PhiConstants
    {
        public const string BackSlash = "\\";
    }
}
