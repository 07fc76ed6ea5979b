// Stand-in for the native engine's tax data model (IntuitTaxInterop.TaxDataModel), a host that can't be had: one return whose field and named values and form set copies are kept in memory (FormML loads fields); the form sets it offers, with their forms and formset info map, are the plain data of Formsets.xml and the form set files (.fst) that the delivery service installed; a new return holds the federal form set; it runs no calculations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace IntuitTaxInterop
{
    public class TaxDataModel : ITaxDataModelService, ITaxDocument
    {
        private static TaxDataModel sInstance;
        private static readonly XElement sFormsets = XElement.Load(typeof(TaxDataModel).Assembly.GetManifestResourceStream("IntuitTaxInterop.Formsets.xml"));
        private readonly List<GroupCopy> myCopies = new List<GroupCopy>();
        private readonly Dictionary<string, string> myFields = new Dictionary<string, string>();
        private readonly Dictionary<string, string> myNamedValues = new Dictionary<string, string>();
        private readonly Dictionary<string, string> myFormIds = new Dictionary<string, string>();
        private readonly TaxReturnProject myProject = new TaxReturnProject { Id = "{" + Guid.NewGuid().ToString().ToUpper() + "}", RuntimeId = "runtime" };
        private readonly TaxRuntime myRuntime = new TaxRuntime { Id = "runtime" };
        private readonly TaxReturnContext myContext = new TaxReturnContext();

        private TaxDataModel()
        {
            // The engine handles the service's requests to open a downloaded return and to close the open one.
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.OpenTaxReturnDocument, OnOpenTaxReturnDocument);
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.CloseCurrentTaxReturn, OnCloseCurrentTaxReturn);
            CreateGroupCopy(new CreateGroupCopyContext(myProject) { TemplateId = FederalFormsetId });
        }

        /// <summary>The shipped form sets, then those the delivery service installed: each .fst file of its form set folder holds one Formset element.</summary>
        private static IEnumerable<XElement> Formsets
        {
            get
            {
                string folder = Intuit.Dalvevik.Wte.Service.Delivery.DeliveryService.FormSetFolder;
                return sFormsets.Elements("Formset").Concat(Directory.Exists(folder) ? Directory.GetFiles(folder, "*.fst").Select(XElement.Load) : Enumerable.Empty<XElement>());
            }
        }

        public static ITaxDataModelService Instance()
        {
            return sInstance ?? (sInstance = new TaxDataModel());
        }

        /// <summary>
        /// Loads the document's TaxML (as GetTaxML writes it) as the open return; false when it is no TaxML.
        /// </summary>
        private object OnOpenTaxReturnDocument(object sender, EventArgs args)
        {
            var open = args as OpenTaxReturnDocumentEventArgs;
            XElement taxML;
            try
            {
                taxML = XElement.Parse(open.TaxReturnDocument.TaxMLData);
            }
            catch (Exception e) when (e is XmlException || e is ArgumentNullException || e is NullReferenceException)
            {
                return false;
            }

            if (taxML.Name != "TaxML")
                return false;
            OnCloseCurrentTaxReturn(sender, args);
            foreach (XElement field in taxML.Elements("Field"))
                myFields[(string)field.Attribute("address")] = field.Value;
            foreach (XElement named in taxML.Elements("NamedValue"))
                myNamedValues[(string)named.Attribute("name")] = named.Value;
            foreach (XElement copy in taxML.Elements("GroupCopy"))
                CreateGroupCopy(new CreateGroupCopyContext(myProject) { TemplateId = (string)copy.Attribute("template") });
            myProject.Id = (string)taxML.Attribute("id") ?? myProject.Id;
            myProject.Name = open.TaxReturnDocument.TaxReturnInfo == null ? null : open.TaxReturnDocument.TaxReturnInfo.Name;
            return true;
        }

        private object OnCloseCurrentTaxReturn(object sender, EventArgs args)
        {
            myFields.Clear();
            myNamedValues.Clear();
            myFormIds.Clear();
            // A new return holds the federal form set alone.
            myCopies.Clear();
            CreateGroupCopy(new CreateGroupCopyContext(myProject) { TemplateId = FederalFormsetId });
            return true;
        }

        public event EventHandler<EventArgs> CalcsComplete = delegate { };
        public event EventHandler<FieldChangedEventArgs> FieldChanged = delegate { };
        public event EventHandler<RefundMonitorEventArgs> UpdateRefundMonitor = delegate { };

        public TaxReturnProject ActiveTaxReturnProject { get { return myProject; } }
        public TaxRuntime ActiveRuntime { get { return myRuntime; } }
        public TaxReturnContext ActiveTaxReturnContext { get { return myContext; } }
        /// <summary>The federal form set stays the active one.</summary>
        public string ActiveFormsetId { get { return FederalFormsetId; } }
        public string FederalFormsetId { get { return (string)Formsets.First(f => (string)f.Attribute("scope") == "Federal").Attribute("tpsFormsetId"); } }
        public bool IsActiveFormsetFederal { get { return true; } }
        public ITaxReturnStates States { get { return Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<ITaxReturnStates>(); } }
        public string PersistentDataStore { get; set; }
        public ICollection<GroupCopyErrorItem> GroupCopyErrors { get { return new List<GroupCopyErrorItem>(); } }
        public ICollection<GroupCopyErrorItem> GroupCopyWarnings { get { return new List<GroupCopyErrorItem>(); } }
        public ICollection<GroupCopyErrorItem> NotFinalFormErrors { get { return new List<GroupCopyErrorItem>(); } }

        public string GetFormFieldValue(string formId, string fieldId, int copy)
        {
            string value;
            return myFields.TryGetValue(formId + "." + fieldId + "." + copy, out value) ? value : string.Empty;
        }

        public string GetFormFieldValue(string formId, string fieldId, int element, int copy)
        {
            return GetFormFieldValue(formId + "[" + copy + "]", fieldId, element);
        }

        public bool SetFormFieldValue(string formId, string fieldId, int copy, string value)
        {
            myFields[formId + "." + fieldId + "." + copy] = value;
            FieldChanged(this, new FieldChangedEventArgs { FormId = formId, FieldId = fieldId, ElementIndex = copy });
            return true;
        }

        public void SetFormFieldValue(string formId, int copy, string fieldId, int element, string value)
        {
            SetFormFieldValue(formId + "[" + copy + "]", fieldId, element, value);
        }

        public void SetFormFieldValue(string formsetId, string formId, string fieldId, int element, string value)
        {
            SetFormFieldValue(formsetId + ":" + formId, fieldId, element, value);
        }

        public int GetNumOfFormCopies(string formId)
        {
            return 0;
        }

        public string NamedValue(FieldAddressType addressType, string name, bool federal = false)
        {
            string value;
            return myNamedValues.TryGetValue(name, out value) ? value : string.Empty;
        }

        public List<string> NamedValues(FieldAddressType addressType, string name)
        {
            string value = NamedValue(addressType, name);
            return string.IsNullOrEmpty(value) ? new List<string>() : new List<string> { value };
        }

        public void SetNamedAttributeValue(string name, string value, bool forceUpdate, bool persist = false, int index = 0)
        {
            myNamedValues[name] = value;
        }

        public void SetNamedAttributeValues(IList<string> values, bool forceUpdate, bool persist)
        {
            foreach (string value in values)
            {
                int equals = value.IndexOf('=');
                myNamedValues[value.Substring(0, equals)] = value.Substring(equals + 1);
            }
        }

        /// <summary>Each form copy gets an identifier the first time it is asked for, kept for the session.</summary>
        public string GetUUIdForm(string formId, int copy)
        {
            string key = formId + "[" + copy + "]";
            string uuid;
            if (!myFormIds.TryGetValue(key, out uuid))
            {
                uuid = Guid.NewGuid().ToString().ToUpper();
                myFormIds[key] = uuid;
            }

            return uuid;
        }

        /// <summary>The valueName attribute of the form set whose keyName attribute is keyValue; null when there is none.</summary>
        public string GetFormsetInfoMapValue(string keyName, string keyValue, string valueName)
        {
            XElement formset = Formsets.FirstOrDefault(f => keyValue != null && (string)f.Attribute(keyName) == keyValue);
            return formset == null ? null : (string)formset.Attribute(valueName);
        }

        public void CompleteCalculations()
        {
            CalcsComplete(this, EventArgs.Empty);
        }

        public IList<GroupTemplate> EnumerateGroupTemplates(EnumerateGroupTemplatesContext context)
        {
            return Formsets.Select(f => new GroupTemplate
            {
                Id = (string)f.Attribute("tpsFormsetId"),
                Name = (string)f.Attribute("title"),
                ShortName = (string)f.Attribute("title"),
                LongName = (string)f.Attribute("title"),
                Title = (string)f.Attribute("title"),
                RuntimeId = myRuntime.Id,
                AgencyScope = (GroupTemplate.AgencyScopeType)Enum.Parse(typeof(GroupTemplate.AgencyScopeType), (string)f.Attribute("scope"))
            }).ToList();
        }

        public IList<GroupCopy> EnumerateGroupCopies(EnumerateGroupCopiesContext context) { return new List<GroupCopy>(myCopies); }

        /// <summary>Adds a copy of the template to the return, addressed by the template's id; null for a template it doesn't offer.</summary>
        public GroupCopy CreateGroupCopy(CreateGroupCopyContext context)
        {
            GroupTemplate template = EnumerateGroupTemplates(null).FirstOrDefault(t => t.Id == context.TemplateId);
            if (template == null)
                return null;
            var copy = new GroupCopy { Id = template.Id, Address = template.Id, Name = template.Title, Template = template };
            myCopies.Add(copy);
            return copy;
        }

        public void RemoveGroupCopy(RemoveGroupCopyContext context) { myCopies.RemoveAll(c => c.Address == context.GroupCopyAddress); }

        /// <summary>The forms of each form set (or of the one asked for), addressed "formset$form".</summary>
        public IList<ContainerTemplateList> EnumerateContainerTemplates(EnumerateContainerTemplatesContext context)
        {
            var lists = new List<ContainerTemplateList>();
            foreach (GroupTemplate template in EnumerateGroupTemplates(null).Where(t => string.IsNullOrEmpty(context.TemplateId) || t.Id == context.TemplateId))
            {
                var list = new ContainerTemplateList { Parent = template };
                list.Templates.AddRange(Forms(template.Id).Select(f => new ContainerTemplate { Id = template.Id + "$" + (string)f.Attribute("id"), ShortName = (string)f.Attribute("shortName"), LongName = (string)f.Attribute("longName") }));
                lists.Add(list);
            }

            return lists;
        }

        /// <summary>One copy of each form of each form set copy (or of the one asked for), addressed "formset$form$1"; it runs no checks, so each is done.</summary>
        public IList<ContainerCopyList> EnumerateContainerCopies(EnumerateContainerCopiesContext context)
        {
            var lists = new List<ContainerCopyList>();
            foreach (GroupCopy copy in myCopies.Where(c => string.IsNullOrEmpty(context.GroupCopyAddress) || c.Address == context.GroupCopyAddress))
            {
                var list = new ContainerCopyList { Parent = copy };
                list.Containers.AddRange(Forms(copy.Template.Id).Select(f => new ContainerCopy
                {
                    Address = copy.Address + "$" + (string)f.Attribute("id") + "$1",
                    RuntimeId = myRuntime.Id,
                    ShortName = (string)f.Attribute("shortName"),
                    LongName = (string)f.Attribute("longName"),
                    Used = true,
                    Done = true,
                    PartOfReturn = (string)f.Attribute("filing") != "false"
                }));
                lists.Add(list);
            }

            return lists;
        }

        private static IEnumerable<XElement> Forms(string formsetId)
        {
            return Formsets.Where(f => (string)f.Attribute("tpsFormsetId") == formsetId).Elements("Form");
        }

        /// <summary>The form's field values the return holds, as "field: value" (with the element when it is not 0).</summary>
        internal IEnumerable<string> FormFieldLines(string formId)
        {
            foreach (var field in myFields.Where(f => f.Key.StartsWith(formId + ".", StringComparison.Ordinal)))
            {
                string[] address = field.Key.Substring(formId.Length + 1).Split('.');
                yield return address[0] + (address.Length > 1 && address[1] != "0" ? " (" + address[1] + ")" : string.Empty) + ": " + field.Value;
            }
        }
        public bool RemoveContainerCopyByUUID(RemoveContainerCopyContext context, string formId) { return false; }
        /// <summary>
        /// Loads the FormML's form fields (Form id and copy, Field id and value) into the return.
        /// </summary>
        public void SetFormML(string formML)
        {
            foreach (XElement form in XElement.Parse(formML).DescendantsAndSelf("Form"))
            {
                int copy = (int?)form.Attribute("copy") ?? 0;
                foreach (XElement field in form.Elements("Field"))
                    SetFormFieldValue((string)form.Attribute("id"), (string)field.Attribute("id"), copy, field.Value);
            }
        }

        /// <summary>The return is on no screen of a form set here, so no screen has FAQs.</summary>
        public IList<HelpFaqItem> GetCurrentHelpFAQList(TaxReturnProjectContext context)
        {
            return new List<HelpFaqItem>();
        }

        /// <summary>
        /// The return's field and named values as TaxML.
        /// </summary>
        public string GetTaxML()
        {
            var taxML = new System.Xml.Linq.XElement("TaxML", new System.Xml.Linq.XAttribute("id", myProject.Id));
            foreach (var field in myFields)
                taxML.Add(new System.Xml.Linq.XElement("Field", new System.Xml.Linq.XAttribute("address", field.Key), field.Value));
            foreach (var named in myNamedValues)
                taxML.Add(new System.Xml.Linq.XElement("NamedValue", new System.Xml.Linq.XAttribute("name", named.Key), named.Value));
            foreach (GroupCopy copy in myCopies.Skip(1))
                taxML.Add(new XElement("GroupCopy", new XAttribute("template", copy.Template.Id)));
            return taxML.ToString();
        }
    }
}
