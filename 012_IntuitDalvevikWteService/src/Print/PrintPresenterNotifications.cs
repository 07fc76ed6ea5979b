using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;


namespace Intuit.Dalvevik.Wte.Service.Print
{
    /// <summary>
    /// This class defines all the delegate for the presenter
    /// </summary>
    public abstract class PrintPresenterNotifications
    {
        protected PrintPresenterNotifications()
        {
        }

        /// <summary>
        /// This notification is raised when the user starts the print dialog.
        /// </summary>
        public static readonly string PrintNotification = "Intuit.Dalvevik.Wte.Service.Print.PrintNotification";
        /// <summary>
        /// Notification names are full type-qualified strings; publishers and subscribers must use
        /// these exact values, including the spelling of PrintPreviewNotitification.
        /// </summary>
        public static readonly string PrintOfficialFormsetNotification = "Intuit.Dalvevik.Wte.Service.Print.PrintOfficialFormsetNotification";
        public static readonly string PrintPreviewNotitification = "Intuit.Dalvevik.Wte.Service.Print.PrintPreviewNotitification";


        /// <summary>
        /// notification for Save As PDF menu items
        /// </summary>
        public static readonly string SaveAsPDFNotification = "Intuit.Dalvevik.Wte.Service.Print.SaveAsPDFNotification";
    }
}
