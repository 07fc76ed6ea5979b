/*
 * Implements the tax data service in memory for tests. Field values live in one string dictionary
 * under composed keys. Template and container lists are public lists that a test fills before
 * handing the double over. Most other members return empty, null or fixed results. The forms view
 * tests reach it either through a mediator command or through the service container.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Tests.Returns
{
    /// <summary>
    /// Test double of the native engine's tax data, for what the engine stand-in can't be made to
    /// hold: form sets and forms of a test's own (hidden forms among them), another return's id
    /// in the same return, and each list of named values as it was handed in.
    /// </summary>
    internal class EngineDouble : ITaxDataModelService
    {
        /// <summary>
        /// Keys take the form formId.fieldId.copy. A form copy is written as formId[copy] and a
        /// form set prefix as formsetId:. For example, form F1040, field WAGES, copy 0 is stored as
        /// F1040.WAGES.0.
        /// </summary>
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

        public TaxReturnProject ActiveTaxReturnProject { get; set; }
        public TaxRuntime ActiveRuntime { get; set; }
        public TaxReturnContext ActiveTaxReturnContext { get; set; }
        public string ActiveFormsetId { get; set; }
        public string FederalFormsetId { get; set; }
        /// <summary>
        /// Always returns true, whatever ActiveFormsetId holds.
        /// </summary>
        public bool IsActiveFormsetFederal { get { return true; } }
        public ITaxReturnStates States { get; set; }
        public string PersistentDataStore { get; set; }
        public ICollection<GroupCopyErrorItem> GroupCopyErrors { get; set; }
        public ICollection<GroupCopyErrorItem> GroupCopyWarnings { get; set; }
        public ICollection<GroupCopyErrorItem> NotFinalFormErrors { get; set; }
        public List<GroupTemplate> Templates = new List<GroupTemplate>();
        public List<ContainerTemplateList> ContainerTemplates = new List<ContainerTemplateList>();
        public List<ContainerCopyList> ContainerCopies = new List<ContainerCopyList>();

        public event EventHandler<EventArgs> CalcsComplete;
        public event EventHandler<FieldChangedEventArgs> FieldChanged;
        public event EventHandler<RefundMonitorEventArgs> UpdateRefundMonitor;

        public string GetFormFieldValue(string formId, string fieldId, int copy)
        {
            string value;
            // A missing key gives an empty string, not null.
            return Fields.TryGetValue(formId + "." + fieldId + "." + copy, out value) ? value : "";
        }

        public string GetFormFieldValue(string formId, string fieldId, int element, int copy)
        {
            // In this overload the third parameter is an element and the fourth a copy. It folds
            // the copy into the form part and passes the element in the copy slot. So form F1,
            // copy 2, element 0 of field x reads key F1[2].x.0, the same key the five-argument
            // setter writes.
            return GetFormFieldValue(formId + "[" + copy + "]", fieldId, element);
        }

        public bool SetFormFieldValue(string formId, string fieldId, int copy, string value)
        {
            Fields[formId + "." + fieldId + "." + copy] = value;
            // Always reports success.
            return true;
        }

        public void SetFormFieldValue(string formId, int copy, string fieldId, int element, string value)
        {
            Fields[formId + "[" + copy + "]." + fieldId + "." + element] = value;
        }

        public void SetFormFieldValue(string formsetId, string formId, string fieldId, int element, string value)
        {
            // Form-set-prefixed keys have no matching getter, so they can only be read through
            // Fields.
            Fields[formsetId + ":" + formId + "." + fieldId + "." + element] = value;
        }

        public string GetFormsetInfoMapValue(string keyName, string keyValue, string valueName) { return null; }
        /// <summary>
        /// Returns the Templates list itself, so templates a test adds are what callers enumerate.
        /// </summary>
        public IList<GroupTemplate> EnumerateGroupTemplates(EnumerateGroupTemplatesContext context) { return Templates; }
        public IList<GroupCopy> EnumerateGroupCopies(EnumerateGroupCopiesContext context) { return new List<GroupCopy>(); }
        public GroupCopy CreateGroupCopy(CreateGroupCopyContext context) { return null; }

        public int GetNumOfFormCopies(string formId) { return 0; }
        public string NamedValue(FieldAddressType addressType, string name, bool federal = false) { return ""; }
        public List<string> NamedValues(FieldAddressType addressType, string name) { return new List<string>(); }
        public void SetNamedAttributeValue(string name, string value, bool forceUpdate, bool persist = false, int index = 0) { }
        public IList<string> NamedAttributeValues { get; private set; }
        /// <summary>
        /// Keeps the list reference it was given, so a test sees the values exactly as they were
        /// handed in.
        /// </summary>
        public void SetNamedAttributeValues(IList<string> values, bool forceUpdate, bool persist) { NamedAttributeValues = values; }
        public void CompleteCalculations() { }
        public void RemoveGroupCopy(RemoveGroupCopyContext context) { }
        public IList<ContainerTemplateList> EnumerateContainerTemplates(EnumerateContainerTemplatesContext context) { return ContainerTemplates; }
        public IList<ContainerCopyList> EnumerateContainerCopies(EnumerateContainerCopiesContext context) { return ContainerCopies; }
        /// <summary>
        /// Gives a predictable id, such as F1040#1 for form F1040, copy 1.
        /// </summary>
        public string GetUUIdForm(string formId, int copy) { return formId + "#" + copy; }
        public bool RemoveContainerCopyByUUID(RemoveContainerCopyContext context, string formId) { return false; }
        public void SetFormML(string formML) { }
        public IList<HelpFaqItem> GetCurrentHelpFAQList(TaxReturnProjectContext context) { return new List<HelpFaqItem>(); }
    }
}
