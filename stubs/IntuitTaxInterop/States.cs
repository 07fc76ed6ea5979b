// Stand-in for the native engine's states interop (IntuitTaxInterop.States), a host that can't be had: the interview named no states, and no state form set can be entered or has actions or errors.
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace IntuitTaxInterop
{
    public class States : IStatesInterop
    {
        public List<StateInfo> UserSpecifiedStates { get { return new List<StateInfo>(); } }
        public bool IsPrintToMailOnly { get { return false; } }
        public bool IsTrueJelfState { get { return false; } }
        public bool CanJumpToThisInterviewTopic(bool fromEasyStep, string formsetId, string topic) { return false; }
        public bool EstablishFederalFormSetContext() { return false; }
        public bool InstallOneStateFormSetContext(bool useSingleState) { return false; }
        public bool InstallStateFormSetContext(string stateFormset) { return false; }
        public string GetLastStateVisitedDisplayName() { return string.Empty; }
        public string StateReturnCompletedBeforeCity() { return string.Empty; }
        public bool StateReturnHasActions(string formsetId, string classId) { return false; }
        public bool StateReturnHasErrors(string formsetId, string classId) { return false; }
        public string StateSupportsInterview() { return string.Empty; }
    }
}
