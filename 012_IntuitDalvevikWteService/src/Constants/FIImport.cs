namespace Intuit.Dalvevik.Wte.Service.Constants
{    
    /// <summary>
    /// Stock transaction import limits and the keys that configure them.
    /// </summary>
    public class FIImport
    {
        /// <summary>
        /// Admin configable OFX stock transaction limit config key
        /// </summary>
        public const string OFXStockKey = "Intuit.Dalvevik.Wte.Service.Import.OFXStockTransactionsLimit";

        /// <summary>
        /// Admin configable OFX stock transaction limit name
        /// </summary>
        public const string OFXLimit = "OFXStockTransactionsLimit";

        /// <summary>
        /// Hard OFX stock transaction import limit
        /// </summary>
        public const int OFXStockTransactionHardLimit = 10000;

        /// <summary>
        /// Admin configable MEF stock transaction limit config key
        /// </summary>
        public const string MEFStockKey = "Intuit.Dalvevik.Wte.Service.Import.MEFStockTransactionsLimit";

        /// <summary>
        /// Admin configable MEF stock transaction limit name
        /// </summary>
        public const string MEFLimit = "MEFStockTransactionsLimit";

        /// <summary>
        /// Hard MEF stock transaction import limit
        /// </summary>
        public const int MEFStockTransactionHardLimit = 10000;

        /// <summary>
        /// Feature name and log tag for the stock transaction limit check.
        /// </summary>
        public const string importStockTransactionsLimit = "importstocktransactionslimit";
        public const string importStockTransactionsLoggingTag = "ImportStockTransactions";

        /// <summary>
        /// Context setting key to indicate if request has already been sent to FDP
        /// </summary>
        public const string FDPOverride = "FDPOverride";
    }
}
