namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Where the user stands in the federal and state EasyStep interviews, kept in the return.
    /// </summary>
    public interface IEasyStepStatus
    {
        bool InEasyStep { get; set; }
        bool InFederalEasyStep { get; set; }
        bool InStateEasyStep { get; set; }
        EZStepLocation CurrentLocation { get; set; }
        EZStepLocation CurrentFederalLocation { get; set; }
        EZStepLocation CurrentStateLocation { get; set; }
        EasyStepCompleteLocation CurrentCompleteLocation { get; set; }
        FederalPrintChoices FederalPrintChoice { get; set; }
        StatePrintChoices StatePrintChoice { get; set; }
        string StorageData { get; set; }
        string CurrentFormsetId { get; }
        void LoadStatus();
        void StoreStatus();
    }
}
