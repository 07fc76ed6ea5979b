using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// A state as the add/remove state screens show it.
  /// </summary>
  public interface IState
  {
    string FormsetId { get; }
    string DisplayName { get; }
    string StateCommonName { get; }
    string MctCode { get; }
    string PostalCode { get; }
    string TemplateTitle { get; set; }
    StateInfo Info { get; }
    StateResidency Residency { get; set; }
    bool HasIncomeTax { get; set; }
    bool IsEntitled { get; }
    bool IsPartOfReturn { get; set; }
    bool IsInstalled { get; set; }
    bool IsUserSpecified { get; set; }
    StateFileRequirement FileRequirement { get; set; }
  }

  /// <summary>
  /// The state lists of the add/remove state screens.
  /// </summary>
  public interface ITaxReturnStates
  {
    List<IState> AllStates { get; }
    List<IState> NotSupportedStates { get; }
    IList<IState> NoEFilingRequiredStates { get; }
    List<IState> InstalledStates { get; }
    List<IState> PartOfReturnStates { get; }

    /// <summary>
    /// Adds the state with the given MCT code to the return; returns whether it was added.
    /// </summary>
    bool AddStateToReturnByMCTCode(string mctCode);

    void Refresh();
  }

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

  /// <summary>
  /// A state the user named in the interview.
  /// </summary>
  public class StateInfo
  {
    public string FormsetId { get; set; }
    public string PostalCode { get; set; }
    public string MctCode { get; set; }
    public StateFileRequirement FileReq { get; set; }
    public StateResidency ResidentStatus { get; set; }
    public bool IsAdditionalStateFiling { get; set; }
    public bool Extension { get; set; }
  }

  public enum StateResidency
  {
    NotPrimaryResidency,
    FullTime,
    PartTime,
    Resident,
    NonResident,
    PartYearResident
  }

  public enum StateFileRequirement
  {
    Undefined,
    FileState,
    NotFileState,
    NoIncomeTaxState,
    NFR,
    NSS,
    RFF
  }
}
