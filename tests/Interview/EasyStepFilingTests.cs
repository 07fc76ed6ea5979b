/*
 * Exercises the EasyStep final review and e-file actions against a test double of the engine
 * interop. The double is registered in the Ioc container for each test and cleared in finally, so
 * later tests do not resolve it. It computes error counts from its fields, records each formset
 * call as text in Opened, and throws NotSupportedException for calls the tests should not reach.
 * The tests check the return strings of the actions and the order of formset calls they make. The
 * last test swaps in a tax data model double and restores whatever was registered before.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Xunit;
using ElectronicFilingActions = Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling.ElectronicFiling;
using FinalReviewActions = Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview.FinalReview;

namespace Tests.Interview
{
    public class EasyStepFilingTests
    {
        /// <summary>Test double of the native engine's review and e-file interop: records the formsets it is asked to open.</summary>
        private class FilingEngineDouble : IReviewInterop, IElectronicFilingInterop
        {
            /// <summary>
            /// FederalErrors drives both the federal count and ReturnHasErrors. StateErrors lists
            /// the ids of states in error, and its size is the state count.
            /// </summary>
            public int FederalErrors;
            public List<string> StateErrors = new List<string>();
            /// <summary>
            /// Entries read like "set ZCA", "start ZCA", "federal" or "assign ZNY X|". Tests
            /// compare the whole sequence.
            /// </summary>
            public readonly List<string> Opened = new List<string>();

            public int CountFederalErrors(bool activate) { return FederalErrors; }
            public int CountAllStateErrors(bool activate) { return StateErrors.Count; }
            public bool ReturnHasErrors(string param1, string param2) { return FederalErrors > 0; }
            public List<string> StatesWithErrors(bool activate) { return StateErrors; }
            public List<string> StatesToRun() { return new List<string>(); }

            /// <summary>
            /// The activate flag is ignored; only the formset id is recorded.
            /// </summary>
            public void SetStateFormset(string formsetId, bool activate) { Opened.Add("set " + formsetId); }
            public void StartStateInterview(string formsetId) { Opened.Add("start " + formsetId); }
            public void RestoreFederalFormset() { Opened.Add("federal"); }

            /// <summary>
            /// Members that throw make the test fail if an action reaches them.
            /// </summary>
            public bool InitializeExceptionCode(bool isNonFinalFormsAvailable) { throw new NotSupportedException(); }
            public bool InitializeState() { throw new NotSupportedException(); }
            public FilingChoice LatestFilingChoice { get; set; }
            public string FedInterviewExitCode { get; set; }
            public string ActiveInterviewExitCode { get; set; }
            public bool IsFederalSelectedForEF { get; set; }
            public bool IsFederalSelectedForEFDontActivate { get; set; }
            public bool IsFederalExtensionSelectedForEF { get; set; }
            public bool IsFederalAmendSelectedForEF { get; set; }
            public bool IsAnyStateSelectedForAmendOrExtensionEF { get; set; }
            public bool IsFedPrintToFile { get; set; }
            public bool HasStateNotInstalled { get; set; }
            public bool OnlyStateEFSupported { get; set; }
            public bool IsEFSupported() { return true; }
            public bool AllReturnsAccepted { get; set; }
            public bool IsHeldReturn { get; set; }
            public bool IsUserOptOut { get; set; }
            public bool IsQualifiedStateEFRebate { get; set; }
            public bool IsPayWithCreditCard { get; set; }
            public DateTime LastUpdate { get; set; }
            public DateTime IRSEfileGoLiveDate { get; set; }
            public List<StateInfo> InstalledStatesList { get; set; }
            public List<StateInfo> SelectedEFilingList { get; set; }
            public List<StateEstimatedPaymentInfo> SelectedEstimatedPaymentList { get; set; }
            public List<StateEstimatedPaymentInfo> TransmittedEstimatedPaymentList { get; set; }
            public List<string> UninstalledRequiredStates { get; set; }
            public ReviewStatus RunReview(string formsetId, bool federal) { throw new NotSupportedException(); }
            /// <summary>
            /// Joins the two flags with |, so the test can see what the action passed. For example,
            /// requiresprinting=1 and iscomplete=0 arrive as "X" and "", giving "assign ZNY X|".
            /// </summary>
            public void SetStateAssignmentTable(string formsetId, string requiresPrinting, string isComplete) { Opened.Add("assign " + formsetId + " " + requiresPrinting + "|" + isComplete); }
            public void SaveDataFile() { throw new NotSupportedException(); }
            public FormFieldAddress GetEFBoxAddress() { return null; }
            public string BalanceDueCreditCardNumber { get; set; }
            public List<CreditCardInfo> CreditCardList { get; set; }
        }

        [Fact]
        public void StatesInErrorAreOpenedOneAtATimeThenTheFederalReturn()
        {
            // The collection initializer adds both ids to the list the field already holds.
            var engine = new FilingEngineDouble { StateErrors = { "ZCA", "ZNY" } };
            Ioc.Register<IReviewInterop>(engine);
            Ioc.Register<IElectronicFilingInterop>(engine);
            // Clears the static queue of states in error, which may hold entries left by an
            // earlier run.
            StatesErrorManager.ClearErrors();
            try
            {
                // The interview engine calls the final review actions by name with three unused parameters.
                Assert.Equal("kEPRC_Button2", FinalReviewActions.ReturnsHaveDiagnosticErrors(null, null, null));
                // With no federal errors and two state errors, the call above returned
                // kEPRC_Button2, and the count is the state total as text.
                Assert.Equal("2", FinalReviewActions.GetNumberOfErrors());

                // Each call opens the next pending state, first with set and then with start. The
                // third call finds none left, restores the federal formset and returns
                // kEPRC_False.
                Assert.Equal("kEPRC_True", FinalReviewActions.FinalRevStateSetPendingFormSetActive(null, null, null));
                Assert.Equal("kEPRC_True", FinalReviewActions.FinalRevStateSetPendingFormSetActive(null, null, null));
                Assert.Equal("kEPRC_False", FinalReviewActions.FinalRevStateSetPendingFormSetActive(null, null, null));
                Assert.Equal(new[] { "set ZCA", "start ZCA", "set ZNY", "start ZNY", "federal" }, engine.Opened);

                // Federal errors come first: states are then neither checked nor queued.
                engine.FederalErrors = 1;
                // One federal error changes the result to kEPRC_Button1, and the action returns
                // before any state formset is queued.
                Assert.Equal("kEPRC_Button1", FinalReviewActions.ReturnsHaveDiagnosticErrors(null, null, null));
                Assert.False(StatesErrorManager.HasFormSetsInError);
            }
            finally
            {
                // Registering null clears the double so other tests cannot resolve it.
                Ioc.Register<IReviewInterop>(null);
                Ioc.Register<IElectronicFilingInterop>(null);
            }
        }

        [Fact]
        public void PostAcknowledgementStepFollowsTheEngineExitCode()
        {
            var engine = new FilingEngineDouble();
            Ioc.Register<IElectronicFilingInterop>(engine);
            try
            {
                // The exit code of the engine's post-acknowledgement screen names the next step as key=value pairs.
                engine.ActiveInterviewExitCode = "action=runstate;id=ZCA";
                // runstate with an id opens that state's formset, which records only "set ZCA"
                // with no start.
                Assert.Equal("kEPRC_Button1", ElectronicFilingActions.PostAckNextStep(null, null, null));
                engine.ActiveInterviewExitCode = "action=statepostackdone;id=ZNY;requiresprinting=1;iscomplete=0";
                // statepostackdone restores the federal formset and then writes the state
                // assignment for the given id.
                Assert.Equal("kEPRC_Button1", ElectronicFilingActions.PostAckNextStep(null, null, null));
                Assert.Equal(new[] { "set ZCA", "federal", "assign ZNY X|" }, engine.Opened);

                engine.ActiveInterviewExitCode = "action=done";
                // done yields kEPRC_True and status yields kEPRC_Button2.
                Assert.Equal("kEPRC_True", ElectronicFilingActions.PostAckNextStep(null, null, null));
                engine.ActiveInterviewExitCode = "action=status";
                Assert.Equal("kEPRC_Button2", ElectronicFilingActions.PostAckNextStep(null, null, null));
            }
            finally
            {
                Ioc.Register<IElectronicFilingInterop>(null);
            }
        }

        // The refund bonus step names the return's fields; when the increment field is empty (read as 0),
        // an amount within the maximum is written as it is.
        [Fact]
        public void BonusAllocationIsWrittenWhenTheIncrementFieldIsEmpty()
        {
            var engine = new Returns.EngineDouble();
            // Whatever service was registered before is kept so the finally block can put it back.
            ITaxDataModelService previous = Ioc.TryResolve<ITaxDataModelService>();
            Ioc.Register<ITaxDataModelService>(engine);
            try
            {
                var bonus = new AmazonRefundBonusService();
                // Each setter takes a form id and a field name: the field written, the maximum
                // read, and the increment read.
                bonus.SetRefundBonusFieldAddress("AMZ", "BONUS");
                bonus.SetMaxBonusFieldAddress("AMZ", "MAX");
                bonus.SetBonusIncrementFieldAddress("AMZ", "INCR");
                engine.SetFormFieldValue("AMZ", "MAX", 0, "500");

                bonus.BonusAllocation = 130;
                Assert.Equal("130", engine.GetFormFieldValue("AMZ", "BONUS", 0));
            }
            finally
            {
                Ioc.Register<ITaxDataModelService>(previous);
            }
        }
    }
}
