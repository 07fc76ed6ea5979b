/*
 * Declares accessors for the help engine and the help popup control, through which callers set the
 * font size, print, and move back or forward. It also declares a service that shows help of a
 * given type for a screen id, and an enum of the places help can be opened from.
 */
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    public interface IHelpAccessor
    {
        IHelp Help { get; }
    }

    /// <summary>
    /// Access to the help popup control.
    /// </summary>
    public interface IHelpPopupControlAccessor
    {
        UserControl Control { get; }
        void SetSmallFont();
        void SetLargeFont();
        void PrintHelp();
        void GoBack();
        void GoForward();
    }

    public interface IHelpService
    {
        /// <summary>
        /// isFormsMode is optional and is false when omitted.
        /// </summary>
        void DisplayHelp(HelpType type, string screenId, bool showPopup, bool isFormsMode = false);
    }
}

namespace Intuit.Dalvevik.Wte.Service.Help.Help
{
    public enum HelpOthersSourceType
    {
        FormsMode,
        InterviewMode,
        TaxHelp
    }
}
