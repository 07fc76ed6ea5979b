// Stand-in for the native engine's e-file, filing status, review and e-file print interop (IntuitTaxInterop.Filing), a host that can't be had: its return has nothing chosen for e-file, no review errors, and has never been transmitted.
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace IntuitTaxInterop
{
    public class Filing : IElectronicFilingInterop, IFilingStatusInterop, IReviewInterop, IFilingPrintInterop
    {
        private static Filing sInstance;
        private int myFilingCount;

        public static Filing Instance()
        {
            return sInstance ?? (sInstance = new Filing());
        }

        // e-file choices
        public bool InitializeExceptionCode(bool isNonFinalFormsAvailable) { return true; }
        public bool InitializeState() { return true; }
        public FilingChoice LatestFilingChoice { get; set; }
        public string FedInterviewExitCode { get { return string.Empty; } }
        public string ActiveInterviewExitCode { get { return string.Empty; } }
        public bool IsFederalSelectedForEF { get { return false; } }
        public bool IsFederalSelectedForEFDontActivate { get { return false; } }
        public bool IsFederalExtensionSelectedForEF { get { return false; } }
        public bool IsFederalAmendSelectedForEF { get { return false; } }
        public bool IsAnyStateSelectedForAmendOrExtensionEF { get { return false; } }
        public bool IsFedPrintToFile { get { return false; } }
        public bool HasStateNotInstalled { get { return false; } }
        public bool OnlyStateEFSupported { get { return false; } }
        public bool IsEFSupported() { return false; }
        public bool AllReturnsAccepted { get { return false; } }
        public bool IsHeldReturn { get { return false; } }
        public bool IsUserOptOut { get { return false; } }
        public bool IsQualifiedStateEFRebate { get { return false; } }
        public bool IsPayWithCreditCard { get { return false; } }
        public DateTime LastUpdate { get { return DateTime.MinValue; } }
        public DateTime IRSEfileGoLiveDate { get { return DateTime.MinValue; } }
        public List<StateInfo> InstalledStatesList { get { return new List<StateInfo>(); } }
        public List<StateInfo> SelectedEFilingList { get { return new List<StateInfo>(); } }
        public List<StateEstimatedPaymentInfo> SelectedEstimatedPaymentList { get { return new List<StateEstimatedPaymentInfo>(); } }
        public List<StateEstimatedPaymentInfo> TransmittedEstimatedPaymentList { get { return new List<StateEstimatedPaymentInfo>(); } }
        public List<string> UninstalledRequiredStates { get { return new List<string>(); } }
        public ReviewStatus RunReview(string formsetId, bool federal) { return ReviewStatus.NoErrors; }
        public void RestoreFederalFormset() { }
        public void SetStateFormset(string formsetId, bool activate) { }
        public void StartStateInterview(string formsetId) { }
        public void SetStateAssignmentTable(string formsetId, string requiresPrinting, string isComplete) { }
        public void SaveDataFile() { }
        public FormFieldAddress GetEFBoxAddress() { return null; }
        public string BalanceDueCreditCardNumber { get { return string.Empty; } }
        public List<CreditCardInfo> CreditCardList { get; set; }

        // filing status
        public string TaxPayerId { get { return string.Empty; } }
        public string AuthToken { get { return string.Empty; } }
        public bool FederalFiled { get { return false; } }
        public bool IsPotentiallyFiled { get { return false; } }
        public bool IsTransmitted { get { return false; } }
        public bool IsOverMinimumWaitForCheck { get { return false; } }
        public bool AnyReturnsNotTransmitted { get { return false; } }
        public bool HasEFStatusObject() { return false; }
        public bool HasAnyStatesBeenEfiled() { return false; }
        public bool HasAdditionalFilingBeenEfiled() { return false; }
        public bool HasStrictEfeRestAdditionalFilingBeenEfiled() { return false; }
        public int FilingCount() { return myFilingCount; }
        public void UpdateFilingCounter(bool incrementOrDecrement) { myFilingCount += incrementOrDecrement ? 1 : -1; }
        public void ClearFilingCounter() { myFilingCount = 0; }
        public bool DebugClearFilingInfo() { myFilingCount = 0; return true; }
        public string GetStatusRequest(string taxPayerId, string authToken) { return string.Empty; }
        public string GetPYStatusRequest(string taxPayerId, string authToken, string cyTaxYear) { return string.Empty; }
        public StatusCheckResponse GetStatusResponse(string serverResponse) { return new StatusCheckResponse(); }
        public StatusCheckResponse GetValidationResponse(string serverResponse) { return new StatusCheckResponse(); }
        public StatusCheckEFERestResponse GetEFERestStatusResponse(string serverResponse, string taxPayerId) { return new StatusCheckEFERestResponse(); }
        public FilingStatusType GetPYStatusResponse(string serverResponse, string taxPayerId) { return FilingStatusType.NotFiled; }
        public VolumeCheckResponse GetVolumeCheckResponse(string serverResponse) { return new VolumeCheckResponse { OkToCheckStatus = true }; }
        public VolumeCheckResponse GetValidationVolumeCheckResponse(string serverResponse) { return new VolumeCheckResponse { OkToCheckStatus = true }; }
        public List<FilingStatusItem> GetStatusItems(string serverResponse) { return new List<FilingStatusItem>(); }
        public FilingStatusType GetStatusForFormset(string formsetId) { return FilingStatusType.NotFiled; }
        public void SetPotentiallyFiled(string formSet, string classId) { }
        public List<CustomerServiceMessageItem> GetCSMMessages(bool isPsudoEX2) { return new List<CustomerServiceMessageItem>(); }
        public List<HistoryMessageItem> GetHistoryMessages() { return new List<HistoryMessageItem>(); }

        // review
        public int CountFederalErrors(bool activate) { return 0; }
        public int CountAllStateErrors(bool activate) { return 0; }
        public bool ReturnHasErrors(string param1, string param2) { return false; }
        public List<string> StatesWithErrors(bool activate) { return new List<string>(); }
        public List<string> StatesToRun() { return new List<string>(); }

        // e-file paperwork
        public List<string> FormsetsWithEFPaperworkToPrint { get { return new List<string>(); } }
    }
}
