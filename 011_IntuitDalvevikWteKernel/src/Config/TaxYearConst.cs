/*
 * Holds the current-year, last-year and next-year identifiers as string and integer constants,
 * plus filing-deadline text and per-year application-data subpaths built from the year tags.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Config
{
    using System.IO;

    public static class TaxYearConst
    {
        /// <summary>
        /// The Cy/Ly tags also end the directory paths below, so changing a tag moves its folder.
        /// </summary>
        public const string CyTynn = "TY15";
        public const string LyTynn = "TY14";
        public const string Cy4Digit = "2015";
        public const string Cy2Digit = "15";
        public const string Cy1Digit = "5";
        public const string Ly4Digit = "2014";
        public const string Ly2Digit = "14";
        public const string Ly1Digit = "4";

        /// <summary>
        /// These integers must be kept in step with the four-digit strings by hand; nothing derives
        /// one from the other.
        /// </summary>
        public const int CyInt = 2015;
        public const int LyInt = 2014;
        public const int NyInt = 2016;

        public const string Ny4Digit = "2016";

        public const string FilingDueDate = "18";
        public const string FilingDueDateFull = "April 18, 2016";
        public const string TaxSeasonEndDate = "April 18";

        /// <summary>
        /// Built at type initialization using the platform separator, so the path begins with a
        /// separator and ends in the current-year tag.
        /// </summary>
        public static readonly string CyAppDataDir =
            Path.DirectorySeparatorChar + "Intuit" + Path.DirectorySeparatorChar
            + "TurboTax" + Path.DirectorySeparatorChar + CyTynn;

        public static readonly string LyAppDataDir =
            Path.DirectorySeparatorChar + "Intuit" + Path.DirectorySeparatorChar
            + "TurboTax" + Path.DirectorySeparatorChar + LyTynn;
    }
}
