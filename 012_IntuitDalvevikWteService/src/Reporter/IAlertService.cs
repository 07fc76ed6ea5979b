namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    using System.Windows.Forms;
    using Intuit.Dalvevik.Map.UI;

    /// <summary>
    /// Interface for report service supported by WTE
    /// </summary>
    public interface IAlertService
    {
        /// <summary>
        /// Startup Reporter services.
        /// </summary>
        void Startup();

        /// <summary>
        /// Show alert
        /// </summary>
        /// <param name="alrt">An instance of the AlertEventArgs</param>
        /// <returns>The DialogResult optionally provided by the alert service implementation.</returns>
        DialogResult Show(AlertEventArgs alrt);

        /// <summary>
        /// Returns the technical-support link for the given error number.
        /// </summary>
        string TechnicalSupportLink(int error);
    }
}
