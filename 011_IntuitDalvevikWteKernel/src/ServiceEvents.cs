namespace Intuit.Dalvevik.Wte.Kernel
{
    /// <summary>
    /// Defines a set of events for the Taxcut appication and the Tax Engine Server
    /// </summary>
    public class ServiceEvents
    {
        /// <summary>
        /// Event fires to update progress control
        /// </summary>
        public const string Progress = "Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress";

        /// <summary>
        /// Event fired to update the imported items list
        /// </summary>
        public const string ImportedListUpdated = "Intuit.Dalvevik.Wte.Kernel.ServiceEvents.ImportedListUpdated";

        /// <summary>
        /// Event fired to request jumping to a URL
        /// </summary>
        public const string JumpToUrlRequested = "Intuit.Dalvevik.Wte.Kernel.ServiceEvents.JumpToUrlRequested";

        /// <summary>
        /// Event fired to notify subscribers that the tax return has been saved successfully.
        /// But, in TI, the new name may not be updated yet.
        /// </summary>
        public const string TaxReturnSaved = "Intuit.Dalvevik.Wte.Kernel.ServiceEvents.TaxReturnSaved";

        /// <summary>
        /// Event fired to request the shell to show the help others prompt
        /// </summary>
        public const string HelpOthersPrompt = "Intuit.Dalvevik.Wte.Kernel.ServiceEvents.HelpOthersPrompt";
    }
}
