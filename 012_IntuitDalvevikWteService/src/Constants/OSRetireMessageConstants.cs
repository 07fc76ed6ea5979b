/*
 * Holds three message texts about an operating system that is losing support. Each text contains a
 * {0} slot, so it needs string.Format or similar with one argument before it is shown.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    /// <summary>
    /// Texts shown when an operating system is no longer supported.
    /// </summary>
    internal static class OSRetireMessageConstants
    {
        internal const string HeaderText = "TurboTax {0} CD/Download products will not support Microsoft Windows 8.1";
        internal const string ReasonForRetirement = "Microsoft has ended support for Windows 8.1.  You will need to update your operating system before installing or downloading next year's version of TurboTax, TurboTax {0}.";
        /// <summary>
        /// This text ends with a space, so any text appended to it stays separated.
        /// </summary>
        internal const string OtherSupportedOSs = "TurboTax {0} CD/Download products will work best with Windows 10 or 11. ";
    }
}
