namespace Intuit.Dalvevik.Wte.Kernel
{
    /// <summary>
    /// Shorthand for string.Format, used in log and exception messages.
    /// </summary>
    public static class StringExtensions
    {
        public static string F(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
