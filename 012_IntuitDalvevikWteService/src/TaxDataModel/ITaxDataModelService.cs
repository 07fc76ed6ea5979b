using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// The tax data of the open return as the engine holds it: the active return and form set,
  /// form field and named values, form set and form copies, states and check results.
  /// </summary>
  public interface ITaxDataModelService
  {
    TaxReturnProject ActiveTaxReturnProject { get; }
    TaxRuntime ActiveRuntime { get; }

    /// <summary>
    /// The form set the user works in and where its forms are kept.
    /// </summary>
    TaxReturnContext ActiveTaxReturnContext { get; }
    string ActiveFormsetId { get; }
    string FederalFormsetId { get; }
    bool IsActiveFormsetFederal { get; }
    ITaxReturnStates States { get; }
    string PersistentDataStore { get; set; }
    ICollection<GroupCopyErrorItem> GroupCopyErrors { get; }
    ICollection<GroupCopyErrorItem> GroupCopyWarnings { get; }
    ICollection<GroupCopyErrorItem> NotFinalFormErrors { get; }

    event EventHandler<EventArgs> CalcsComplete;
    event EventHandler<FieldChangedEventArgs> FieldChanged;
    event EventHandler<RefundMonitorEventArgs> UpdateRefundMonitor;

    string GetFormFieldValue(string formId, string fieldId, int copy = 0);
    string GetFormFieldValue(string formId, string fieldId, int element, int copy);
    bool SetFormFieldValue(string formId, string fieldId, int copy, string value);
    void SetFormFieldValue(string formId, int copy, string fieldId, int element, string value);
    void SetFormFieldValue(string formsetId, string formId, string fieldId, int element, string value);
    int GetNumOfFormCopies(string formId);
    string NamedValue(FieldAddressType addressType, string name, bool federal = false);
    List<string> NamedValues(FieldAddressType addressType, string name);
    void SetNamedAttributeValue(string name, string value, bool forceUpdate, bool persist = false, int index = 0);
    void SetNamedAttributeValues(IList<string> values, bool forceUpdate, bool persist);
    string GetFormsetInfoMapValue(string keyName, string keyValue, string valueName);

    /// <summary>
    /// The unique identifier that the engine keeps for copy <paramref name="copy"/> of a form.
    /// </summary>
    string GetUUIdForm(string formId, int copy);
    void CompleteCalculations();
    IList<GroupTemplate> EnumerateGroupTemplates(EnumerateGroupTemplatesContext context);
    IList<GroupCopy> EnumerateGroupCopies(EnumerateGroupCopiesContext context);
    GroupCopy CreateGroupCopy(CreateGroupCopyContext context);
    void RemoveGroupCopy(RemoveGroupCopyContext context);
    IList<ContainerTemplateList> EnumerateContainerTemplates(EnumerateContainerTemplatesContext context);
    IList<ContainerCopyList> EnumerateContainerCopies(EnumerateContainerCopiesContext context);
    bool RemoveContainerCopyByUUID(RemoveContainerCopyContext context, string formId);
    void SetFormML(string formML);

    /// <summary>
    /// The help FAQs of the screen the return is on.
    /// </summary>
    IList<HelpFaqItem> GetCurrentHelpFAQList(TaxReturnProjectContext context);
  }

  /// <summary>
  /// Where a named value is read from.
  /// </summary>
  public enum FieldAddressType
  {
    User,
    Intermediate,
    Hardcoded,
    InstanceId,
    NamedAttribute,
    FederalField,
    State,
    Filing,
    ClientSpecific
  }

  /// <summary>
  /// A form set that has errors or warnings, with the forms that hold them.
  /// </summary>
  public class GroupCopyErrorItem
  {
    public string FormSetId { get; set; }
    public string GroupCopyName { get; set; }
    public GroupType Type { get; set; }
    public ICollection<ContainerCopyErrorItem> ContainerCopyErrors { get; set; }

    public enum GroupType
    {
      Federal,
      State
    }
  }

  /// <summary>
  /// A form of a form set that has an error, a warning, or is not final yet.
  /// </summary>
  public class ContainerCopyErrorItem
  {
    public string FormId { get; set; }
    public string ContainerCopyName { get; set; }
    public string Description { get; set; }
    public ErrorType Type { get; set; }

    public enum ErrorType
    {
      Error,
      Warning,
      NonFinal
    }
  }

  /// <summary>
  /// A form field whose value the engine changed.
  /// </summary>
  public class FieldChangedEventArgs : EventArgs
  {
    public string FormId { get; set; }
    public string FieldId { get; set; }
    public int ElementIndex { get; set; }
  }

  public class EnumerateGroupTemplatesContext
  {
    public EnumerateGroupTemplatesContext(string runtimeId)
    {
      RuntimeId = runtimeId;
    }

    public EnumerateGroupTemplatesContext(TaxRuntime runtime)
      : this(runtime == null ? null : runtime.Id)
    {
    }

    public string RuntimeId { get; private set; }
    public string TaxReturnProjectId { get; set; }
  }

  public class EnumerateContainerTemplatesContext
  {
    public EnumerateContainerTemplatesContext(string runtimeId)
    {
      RuntimeId = runtimeId;
    }

    public string RuntimeId { get; private set; }
    public string TemplateId { get; set; }
    public string TaxReturnProjectId { get; set; }
    public bool SortForHierarchicalDisplay { get; set; }
  }

  /// <summary>
  /// A request that names the return it works on.
  /// </summary>
  public class TaxReturnContext
  {
    public GroupTemplate ActiveGroupTemplate { get; set; }
    public string ActiveFormsPath { get; set; }
  }

  public class TaxReturnProjectRequest
  {
    public TaxReturnProjectRequest(TaxReturnProject project)
    {
      TaxReturnProject = project;
    }

    public TaxReturnProject TaxReturnProject { get; private set; }
  }

  public class EnumerateGroupCopiesContext : TaxReturnProjectRequest
  {
    public EnumerateGroupCopiesContext(TaxReturnProject project) : base(project) { }
    public bool Hierarchal { get; set; }
  }

  public class EnumerateContainerCopiesContext : TaxReturnProjectRequest
  {
    public EnumerateContainerCopiesContext(TaxReturnProject project) : base(project) { }
    public string GroupCopyAddress { get; set; }
    public bool SortForHierarchicalDisplay { get; set; }
    public bool Hierarchal { get; set; }
  }

  public class CreateGroupCopyContext : TaxReturnProjectRequest
  {
    public CreateGroupCopyContext(TaxReturnProject project) : base(project) { }
    public string TemplateId { get; set; }
  }

  public class RemoveGroupCopyContext : TaxReturnProjectRequest
  {
    public RemoveGroupCopyContext(TaxReturnProject project) : base(project) { }
    public string GroupCopyAddress { get; set; }
  }

  public class RemoveContainerCopyContext : TaxReturnProjectRequest
  {
    public RemoveContainerCopyContext(TaxReturnProject project) : base(project) { }
    public string ContainerFormAddress { get; set; }
  }
}
