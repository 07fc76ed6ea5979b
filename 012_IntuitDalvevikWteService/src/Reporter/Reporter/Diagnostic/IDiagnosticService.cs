using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Reporter.Reporter.Diagnostic
{
    /// <summary>
    /// Sends a sanitized copy of the return, with the logs, to the support agents.
    /// </summary>
    public interface IDiagnosticService
    {
        void showDialogForDiagnosticFeature(PersistTaxReturnProjectContext context);

        /// <summary>
        /// Returns the record (case) id, or the message of what went wrong.
        /// </summary>
        string sendDiagnosticFiles(PersistTaxReturnProjectContext context, bool alsoSaveSanitizedFile);

        void setFeatureFlow();
    }
}
