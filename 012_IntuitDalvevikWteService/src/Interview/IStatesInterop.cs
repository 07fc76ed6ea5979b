using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// What the interview engine offers the state EasyStep: the states the user named, the form
    /// set it works on, and the state return's status.
    /// </summary>
    public interface IStatesInterop
    {
        List<StateInfo> UserSpecifiedStates { get; }
        bool IsPrintToMailOnly { get; }
        bool IsTrueJelfState { get; }
        bool CanJumpToThisInterviewTopic(bool fromEasyStep, string formsetId, string topic);
        bool EstablishFederalFormSetContext();
        bool InstallOneStateFormSetContext(bool useSingleState);
        bool InstallStateFormSetContext(string stateFormset);
        string GetLastStateVisitedDisplayName();
        string StateReturnCompletedBeforeCity();
        bool StateReturnHasActions(string formsetId, string classId);
        bool StateReturnHasErrors(string formsetId, string classId);
        string StateSupportsInterview();
    }
}
