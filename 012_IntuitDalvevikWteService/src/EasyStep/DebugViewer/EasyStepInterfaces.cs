/*
 * Declares contracts and enums for debug access to a QuickBase client, for import document types,
 * for card-number tokenization, and for the W-2 data import widget. The widget contract reports
 * load, validation, submission, screen and back navigation, skip, load failure and help requests.
 * Its done and failure handlers return a W2GetDataImportStatus. It also raises TryAgainWidget for
 * the host to handle.
 */
using System;
using System.Security;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Jalrato.Map.Features.QuickBaseApi;
using Intuit.Jalrato.Map.Core.Transport.QuickBase;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    /// <summary>
    /// Connects to a QuickBase client and queries its tables.
    /// </summary>
    public interface IQuickBaseClientConnect
    {
        QuickBaseClient QuickBaseClient { get; }
        /// <summary>
        /// Takes the account credentials and the service address; the QuickBaseClient property
        /// exposes the resulting client.
        /// </summary>
        void ConnectQuickBaseClient(string username, string password, Uri uri);
        /// <summary>
        /// Queries one table with a query string and a list of column numbers, and returns the
        /// result as a single string.
        /// </summary>
        string GenResultsTable(string databaseTable, string query, int[] columnList, GenResultTableOptions options);
        void SetAppToken(string appToken);
    }
}

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Import
{
    public enum ImportType
    {
        TypeW2,
        Type1099,
        Type1098
    }
}

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    /// <summary>
    /// Builds tokenization requests for card numbers and parses their responses.
    /// </summary>
    public interface ITokenizationHelper
    {
        Endpoint TokenizationEndPoint { get; }
        /// <summary>
        /// Takes the card number as a SecureString rather than a plain string and returns the
        /// request text.
        /// </summary>
        string BuildRequest(SecureString ccNumber);
        /// <summary>
        /// Turns the raw response text into a TokenResult.
        /// </summary>
        TokenResult ParseResponse(string response);
    }
}

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// Events of the W-2 data import widget.
    /// </summary>
    public interface IW2GetDataImportEvents
    {
        string CopyNumber { get; }
        void WidgetLoadEvent();
        void TaxImportWidgetDoneEvent();
        void ImportSuccessEvent();
        void ValidationSuccessEvent();
        void ValidationFailedEvent();
        void FormSubmittedEvent();
        void ScreenLoadedEvent();
        void ExecuteBackEvent();
        /// <summary>
        /// Returns an import status and also hands back, through formMl, a string derived from the
        /// widget response.
        /// </summary>
        W2GetDataImportStatus ImportDoneEvent(string widgetResponse, out string formMl);
        void SkipImportEvent();
        W2GetDataImportStatus ImportFailureEvent(string data);
        event EventHandler TryAgainWidget;
        void ExecuteWidgetLoadFailureEvent();
        void PONHandler(bool displayNativeHelp, string helpId);
    }

    /// <summary>
    /// Success is last with value 4, not 0, so a default W2GetDataImportStatus reads as
    /// EIN_Not_Found.
    /// </summary>
    public enum W2GetDataImportStatus
    {
        EIN_Not_Found,
        No_Internet_Connectivity,
        Unknown_Failure,
        Credential_Failure,
        Success
    }
}

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    public enum AccountsToReconcile
    {
        AllUnassignedAccounts,
        MatchingTaxLinesAvailable,
        UnableToAutomaticallyAssign
    }
}
