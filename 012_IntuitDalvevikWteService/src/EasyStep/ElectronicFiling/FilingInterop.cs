/*
 * Declares the contracts through which the e-file screens reach the tax engine, and the plain
 * value types they exchange; nothing here implements behavior. ElectronicFilingStates resolves
 * IElectronicFilingInterop with Ioc.TryResolve, so a missing implementation reads as no states. It
 * reads the installed and selected state lists and hands queued formset ids back through
 * StartStateInterview. The status-check members come in request and response pairs: a request
 * method builds what is sent to the filing host from the taxpayer id and auth token, and a
 * response method turns the host's reply string into a response object.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Filing
{
    /// <summary>
    /// The engine's side of electronic filing: what the user chose to file, the state formsets,
    /// the review run before transmitting and the payment details of the filing.
    /// </summary>
    public interface IElectronicFilingInterop
    {
        bool InitializeExceptionCode(bool isNonFinalFormsAvailable);
        bool InitializeState();
        FilingChoice LatestFilingChoice { get; set; }
        string FedInterviewExitCode { get; }
        string ActiveInterviewExitCode { get; }
        bool IsFederalSelectedForEF { get; }
        bool IsFederalSelectedForEFDontActivate { get; }
        bool IsFederalExtensionSelectedForEF { get; }
        bool IsFederalAmendSelectedForEF { get; }
        bool IsAnyStateSelectedForAmendOrExtensionEF { get; }
        bool IsFedPrintToFile { get; }
        bool HasStateNotInstalled { get; }
        bool OnlyStateEFSupported { get; }
        bool IsEFSupported();
        bool AllReturnsAccepted { get; }
        bool IsHeldReturn { get; }
        bool IsUserOptOut { get; }
        bool IsQualifiedStateEFRebate { get; }
        bool IsPayWithCreditCard { get; }
        DateTime LastUpdate { get; }
        DateTime IRSEfileGoLiveDate { get; }
        /// <summary>
        /// ElectronicFilingStates.AnyInstalledStates counts this list only when it is not null, so
        /// a null here reads as no installed states rather than an error.
        /// </summary>
        List<StateInfo> InstalledStatesList { get; }
        /// <summary>
        /// ElectronicFilingStates replaces a null list with an empty one and queues each entry's
        /// FormsetId in list order; IsAdditionalStateFiling entries are left out only by
        /// AnySelectedEFStatesExcludingAdditionalFiling.
        /// </summary>
        List<StateInfo> SelectedEFilingList { get; }
        List<StateEstimatedPaymentInfo> SelectedEstimatedPaymentList { get; }
        List<StateEstimatedPaymentInfo> TransmittedEstimatedPaymentList { get; }
        List<string> UninstalledRequiredStates { get; }
        ReviewStatus RunReview(string formsetId, bool federal);
        void RestoreFederalFormset();
        void SetStateFormset(string formsetId, bool activate);
        /// <summary>
        /// ElectronicFilingStates.StartNextInterview calls this with one dequeued formset id per
        /// call, so each selected state's interview starts once per Initialize round.
        /// </summary>
        void StartStateInterview(string formsetId);
        void SetStateAssignmentTable(string formsetId, string requiresPrinting, string isComplete);
        void SaveDataFile();
        FormFieldAddress GetEFBoxAddress();
        string BalanceDueCreditCardNumber { get; }
        List<CreditCardInfo> CreditCardList { get; set; }
    }

    /// <summary>
    /// The engine's side of the e-file status check: the requests sent to the filing host, the
    /// parsed answers and the filing state kept in the return.
    /// </summary>
    public interface IFilingStatusInterop
    {
        string TaxPayerId { get; }
        string AuthToken { get; }
        bool FederalFiled { get; }
        bool IsPotentiallyFiled { get; }
        bool IsTransmitted { get; }
        bool IsOverMinimumWaitForCheck { get; }
        bool AnyReturnsNotTransmitted { get; }
        bool HasEFStatusObject();
        bool HasAnyStatesBeenEfiled();
        bool HasAdditionalFilingBeenEfiled();
        bool HasStrictEfeRestAdditionalFilingBeenEfiled();
        int FilingCount();
        void UpdateFilingCounter(bool incrementOrDecrement);
        void ClearFilingCounter();
        bool DebugClearFilingInfo();
        string GetStatusRequest(string taxPayerId, string authToken);
        string GetPYStatusRequest(string taxPayerId, string authToken, string cyTaxYear);
        StatusCheckResponse GetStatusResponse(string serverResponse);
        StatusCheckResponse GetValidationResponse(string serverResponse);
        StatusCheckEFERestResponse GetEFERestStatusResponse(string serverResponse, string taxPayerId);
        FilingStatusType GetPYStatusResponse(string serverResponse, string taxPayerId);
        VolumeCheckResponse GetVolumeCheckResponse(string serverResponse);
        VolumeCheckResponse GetValidationVolumeCheckResponse(string serverResponse);
        List<FilingStatusItem> GetStatusItems(string serverResponse);
        FilingStatusType GetStatusForFormset(string formsetId);
        /// <summary>
        /// Takes the same formset and class id pair that a FilingStatusItem carries in FormSet and
        /// ClassID.
        /// </summary>
        void SetPotentiallyFiled(string formSet, string classId);
        List<CustomerServiceMessageItem> GetCSMMessages(bool isPsudoEX2);
        List<HistoryMessageItem> GetHistoryMessages();
    }

    /// <summary>
    /// The engine's review of the return: error counts of the federal and state formsets.
    /// </summary>
    public interface IReviewInterop
    {
        int CountFederalErrors(bool activate);
        int CountAllStateErrors(bool activate);
        bool ReturnHasErrors(string param1, string param2);
        List<string> StatesWithErrors(bool activate);
        List<string> StatesToRun();
    }

    /// <summary>
    /// The engine's list of formsets whose e-file paperwork must be printed.
    /// </summary>
    public interface IFilingPrintInterop
    {
        List<string> FormsetsWithEFPaperworkToPrint { get; }
    }

    /// <summary>
    /// NothingChosen is the zero value, so an unset FilingChoice field or default(FilingChoice)
    /// means nothing chosen; putting a member ahead of it would change that.
    /// </summary>
    public enum FilingChoice
    {
        NothingChosen,
        FederalOnly,
        FederalPlusSomeStates,
        FederalExtOnly,
        FederalExtPlusSomeStates,
        SomeStatesOnly
    }

    public enum ReviewStatus
    {
        NoErrors,
        HasErrors
    }

    /// <summary>
    /// NotFiled is the zero value, so a new FilingStatusItem reads as NotFiled, with null FormSet
    /// and ClassID, until its properties are set.
    /// </summary>
    public enum FilingStatusType
    {
        NotFiled,
        PotentiallyFiled,
        Acknowledged,
        Rejected
    }

    public class StateEstimatedPaymentInfo
    {
        public string FormsetId { get; set; }
    }

    public class StatusCheckResponse
    {
        public bool DisplayMessageToUser { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Since this derives from StatusCheckResponse, code written for the base type reads
    /// DisplayMessageToUser and ErrorMessage from a REST answer too; ShouldFallBack starts out
    /// false.
    /// </summary>
    public class StatusCheckEFERestResponse : StatusCheckResponse
    {
        public bool ShouldFallBack { get; set; }
    }

    /// <summary>
    /// All three flags default to false, so a newly created response reports no error but also does
    /// not allow a status check until OkToCheckStatus is set.
    /// </summary>
    public class VolumeCheckResponse
    {
        public bool HasError { get; set; }
        public string ErrorMessage { get; set; }
        public bool OkToCheckStatus { get; set; }
    }

    public class FilingStatusItem
    {
        public FilingStatusType FilingStatus { get; set; }
        public string FormSet { get; set; }
        public string ClassID { get; set; }
    }

    /// <summary>A customer-service message of the filing host, as the history dialog shows it.</summary>
    public class CustomerServiceMessageItem
    {
        public string ReplyDateTime { get; set; }
        public string ReplyMessage { get; set; }
    }

    public class HistoryMessageItem
    {
        public string ReplyDateTime { get; set; }
        public string FormName { get; set; }
        public string ReplyMessage { get; set; }
    }

    public class CreditCardInfo
    {
        public string CreditCard { get; set; }
        public string Token { get; set; }
    }
}
