/*
 * Defines string keys for filing commands. Each value is the constant's name prefixed with the
 * full class path, so every key is unique across the program.
 */
namespace Intuit.Dalvevik.Wte.Service.Filing {
    /// <summary>
    /// These are compile-time constants, so their values are copied into every assembly that uses
    /// them. Changing a value therefore needs those callers to be rebuilt.
    /// </summary>
    public class FilingCommands {
        public const string FilingPrintedCopy = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.FilingPrintedCopy";
        public const string FilingElectronically = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.FilingElectronically";
        public const string CheckElectronicStatus = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.CheckElectronicStatus";
        public const string PrintElectronicPaperwork = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.PrintElectronicPaperwork";
        public const string PrintElectronicPostmark = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.PrintElectronicPostmark";
        public const string ElectronicStatusHistory = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.ElectronicStatusHistory";
        public const string ElectronicCustomerServiceMessage = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.ElectronicCustomerServiceMessage";
        public const string AlternateElectronicFilingStatus = "Intuit.Dalvevik.Wte.Service.Filing.FilingCommands.AlternateElectronicFilingStatus";
    }
    
}
