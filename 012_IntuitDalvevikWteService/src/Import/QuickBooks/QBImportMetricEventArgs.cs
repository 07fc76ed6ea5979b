using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// This event is used for communicating with the metrics service.
    /// </summary>
    public class QBImportMetricEventArgs : EventArgs
    {
        /// <summary>
        /// Public and mutable, so any caller can change names globally; entries must stay in step
        /// with QBImportEventType or lookups for a missing type will throw.
        /// </summary>
        public static IDictionary<QBImportEventType, string> QBImportEventTypeNameMapping;

        /// <summary>
        /// Filled once in the static constructor; the names are the values sent to the metrics
        /// service, so renaming one changes what is reported.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This static constructor doesn't do any work, just initializes a field.")]
        static QBImportMetricEventArgs()
        {
            // Mapping from event type to event name, which is in our taxonomy
            QBImportEventTypeNameMapping = new Dictionary<QBImportEventType, string>()
            {
                {QBImportEventType.ImportStarted, "QuickBooksImportStarted"},
                {QBImportEventType.ImportFailedToStart, "QuickBooksImportFailedToStart"},
                {QBImportEventType.ImportCompleted, "QuickBooksImportCompleted"},
                {QBImportEventType.TaxLineAssignmentRequiredUserInput, "QBImport.TLAsRequiredUserInput"},
                {QBImportEventType.TaxLineAssignmentRequiredUserReview, "QBImport.TLAsRequiredUserReview"},
            };
        }

        /// <summary>
        /// Only the event type is set here; every other property stays null or false unless the
        /// publisher fills it in.
        /// </summary>
        public QBImportMetricEventArgs(QBImportEventType importEventType)
        {
            ImportEventType = importEventType;
        }

        public QBImportEventType ImportEventType { get; set; }
        public string QBConnectStatus { get; set; }
        public string QBVersionInfo { get; set; }
        /// <summary>
        /// Null unless set; consumers must handle both null and an empty list.
        /// </summary>
        public IList<string> QBUnassignedAccountNames { get; set; }
        /// <summary>
        /// True when the user went past the tax line assignment screen without importing.
        /// </summary>
        public bool SkippedImportFromTLAScreen { get; set; }
        public bool BalanceSheetImported { get; set; }

        /// <summary>
        /// Gets or sets the import complete status. This value should come form the
        /// QBImportParams.Status value.
        /// </summary>
        ///
        /// <value> The import complete status. </value>
        public string ImportCompleteStatus { get; set; }

        /// <summary>
        /// Gets or sets a list of information about the imported accounts. The account information
        /// will be comprised of the balance line name, account name, and QB balance amount in that
        /// order. These will be comma delimited.
        /// </summary>
        ///
        /// <value> A list of the imported account infos. </value>
        public List<string> ImportedAccountInfoList { get; set; }

        /// <summary>
        /// Gets or sets the import errors. This value should come from the
        /// QBImportParams.XmlErrorMessages value.
        /// </summary>
        ///
        /// <value> The import errors. </value>
        public List<string> ImportErrors { get; set; }
    }
}
