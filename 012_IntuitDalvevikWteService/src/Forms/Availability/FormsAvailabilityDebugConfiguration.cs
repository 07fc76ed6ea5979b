/*
 * Keeps a debug list of forms marked as non-final in an XML file, and mixes fake non-final errors
 * built from that list into the real errors from the tax data model service. The constructor finds
 * the file path first and then loads the list. MarkAsNonFinal and UnMarkNonFinal change that
 * loaded copy and write the whole list back after each change. IsMarkedAsNonFinal and the
 * fake-error builder reread the file on every call. NonFinalFormsErrors also refreshes a cached
 * list of real (formset, form) pairs that IsNonFinal searches; IsNonFinal builds the list itself
 * if the property has not been read yet.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Base;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Filing;

namespace Intuit.Dalvevik.Wte.Service.Forms.Availability
{
    public class FormsAvailabilityDebugConfiguration : IFormsAvailabilityDebugConfiguration
    {
        #region Private Members
        private const string myMarkedAsNonFinalPrefKey = "Intuit.Dalvevik.Wte.Service.Forms.Availability.MarkedAsNonFinalForms";
        private const string myFAMarkedAsNonFinalLocationConfigKey = "Intuit.Dalvevik.Wte.Service.Forms.Availability.FAXMLMarkedAsNonFinalConfig";
        private const string myFAXMLLocation = "Intuit.Dalvevik.Wte.Service.Delivery.FAXMLLocation";
        /// <summary>
        /// May be null; every member that reads it checks for null first and then falls back to the
        /// fake errors alone.
        /// </summary>
        private ITaxDataModelInterop myTpsTaxDataModelService;
        /// <summary>
        /// Empty when the path could not be worked out. In that case nothing is ever written, and
        /// reads find no file.
        /// </summary>
        private string myFormsAvailabilityDebugConfigFile;
        /// <summary>
        /// The in-memory copy that mark and unmark edit. It is loaded once in the constructor and
        /// is not reloaded when the file changes on disk.
        /// </summary>
        private NonFinalFormsDebugConfiguration myNonFinalFormsDebugConfiguration;
        /// <summary>
        /// Real non-final (formset, form) pairs used by IsNonFinal. Null means they have not been
        /// gathered yet.
        /// </summary>
        private List<NonFinalFormInfo> myNonFinalForms;
        #endregion

        #region cTor
        public FormsAvailabilityDebugConfiguration(ITaxDataModelInterop tpsTaxDataModelService)
        {
            myTpsTaxDataModelService = tpsTaxDataModelService;
            // Must run before GetNonFinalFormsConfig, because that method and
            // SaveNonFinalFormsConfig both read this field.
            myFormsAvailabilityDebugConfigFile = GetMarkedAsNonFinalConfigFilePath();
            myNonFinalFormsDebugConfiguration = GetNonFinalFormsConfig();
            // Left null so the first IsNonFinal or NonFinalFormsErrors call fills it from the
            // service.
            myNonFinalForms = null;
        }
        #endregion

        #region IFormsAvailabilityDebugConfiguration Members
        public ICollection<GroupCopyErrorItem> NonFinalFormsErrors
        {
            get
            {
                // Real errors come first in the result and fake ones are appended after them. Both
                // kinds are returned together and are not merged by formset.
                List<GroupCopyErrorItem> nonFinalFormsErrors = new List<GroupCopyErrorItem>();
                if (myTpsTaxDataModelService != null)
                {
                    ICollection<GroupCopyErrorItem> actualNotFinalFormErrors = myTpsTaxDataModelService.NotFinalFormErrors;
                    if (actualNotFinalFormErrors != null)
                        nonFinalFormsErrors.AddRange(actualNotFinalFormErrors);
                    // Passing the list already fetched avoids a second call to the service. If the
                    // service returned null, GetNonFinalForms asks it again.
                    myNonFinalForms = GetNonFinalForms(actualNotFinalFormErrors);
                }

                ICollection<GroupCopyErrorItem> mockedFormsErrors = GetNonFinalFormsErrorsMock();
                if (mockedFormsErrors != null)
                    nonFinalFormsErrors.AddRange(mockedFormsErrors);

                return nonFinalFormsErrors;
            }
        }

        public ICollection<GroupCopyErrorItem> GroupCopyErrors
        {
            get
            {
                List<GroupCopyErrorItem> groupCopyErrors = new List<GroupCopyErrorItem>();
                if (myTpsTaxDataModelService != null)
                {
                    ICollection<GroupCopyErrorItem> actualGroupCopyErrors = myTpsTaxDataModelService.GroupCopyErrors;
                    if (actualGroupCopyErrors != null)
                        groupCopyErrors.AddRange(actualGroupCopyErrors);
                }

                // The fake non-final errors are added here as well, so a marked form shows up both
                // as a group-copy error and as a non-final error.
                ICollection<GroupCopyErrorItem> mockedFormsErrors = GetNonFinalFormsErrorsMock();
                if (mockedFormsErrors != null)
                    groupCopyErrors.AddRange(mockedFormsErrors);

                return groupCopyErrors;
            }
        }

        public List<FormsetErrors> FormsetsWithErrors
        {
            get
            {
                List<FormsetErrors> formSetsWithErrors = new List<FormsetErrors>();
                // Only the fake errors are used here. Each fake group already stands for one
                // distinct formset id, so this gives one entry per marked formset whose form was
                // found in the active return.
                ICollection<GroupCopyErrorItem> mockedFormsErrors = GetNonFinalFormsErrorsMock();
                if (mockedFormsErrors == null)
                    return formSetsWithErrors;

                foreach (GroupCopyErrorItem groupCopyErrorItem in mockedFormsErrors)
                {
                    // Each entry is flagged as having errors and as not final, and uses the fixed
                    // compliance id "Test".
                    FormsetErrors formSetWithError = new FormsetErrors
                    {
                        HasErrors = true,
                        FormsAreFinal = false,
                        FormsetId = groupCopyErrorItem.FormSetId,
                        ComplianceId = "Test",
                        IsPotentiallyFiled = false
                    };
                    formSetsWithErrors.Add(formSetWithError);
                }
                return formSetsWithErrors;
            }
        }

        public bool MarkAsNonFinal(string formsetId, GroupTemplate.AgencyScopeType scope, string formId)
        {
            NonFinalFormItem nfi = new NonFinalFormItem();
            nfi.formsetid = formsetId;
            // The scope is stored by its enum name, for example "Federal".
            // GetNonFinalFormsErrorsMock later matches that name without regard to case.
            nfi.type = scope.ToString();
            nfi.formid = formId;

            if (myNonFinalFormsDebugConfiguration.forms != null)
            {
                bool fFound = false;
                // A pair that is already present is not added again, so marking the same formset
                // and form twice leaves the file unchanged.
                foreach (NonFinalFormItem item in myNonFinalFormsDebugConfiguration.forms)
                {
                    if (AreEqual(item, formsetId, formId))
                    {
                        fFound = true;
                        break;
                    }
                }
                if (fFound == false)
                {
                    // The serialized config holds a plain array, so a new array one item longer is
                    // built and replaces the old one.
                    List<NonFinalFormItem> list = new List<NonFinalFormItem>(myNonFinalFormsDebugConfiguration.forms);
                    list.Add(nfi);
                    myNonFinalFormsDebugConfiguration.forms = list.ToArray();
                    SaveNonFinalFormsConfig(myNonFinalFormsDebugConfiguration);
                }
            }
            else
            {
                // No array yet, for example in a newly created empty config, so one is started
                // that holds only this item.
                List<NonFinalFormItem> list = new List<NonFinalFormItem>();
                list.Add(nfi);
                myNonFinalFormsDebugConfiguration.forms = list.ToArray();
                SaveNonFinalFormsConfig(myNonFinalFormsDebugConfiguration);
            }
                
            return false;
        }

        public bool UnMarkNonFinal(string formsetId, string formId)
        {
            if (myNonFinalFormsDebugConfiguration == null ||
                myNonFinalFormsDebugConfiguration.forms == null)
            {
                // Nothing is loaded, so there is nothing to remove and no write happens.
                return false;
            }

            List<NonFinalFormItem> list = new List<NonFinalFormItem>();
            bool formFoundInConfig = false;
            // Rebuilds the array without every matching entry, so duplicates already in the file
            // are removed in one pass as well.
            foreach (NonFinalFormItem item in myNonFinalFormsDebugConfiguration.forms)
            {
                if (AreEqual(item, formsetId, formId))
                {
                    formFoundInConfig = true;
                }
                else
                {
                    list.Add(item);
                }
            }

            // The file is written only when something was removed. The true result tells the
            // caller the list changed.
            if (formFoundInConfig)
            {
                myNonFinalFormsDebugConfiguration.forms = list.ToArray();
                SaveNonFinalFormsConfig(myNonFinalFormsDebugConfiguration);
                return true;
            }

            return false;
        }

        public bool IsMarkedAsNonFinal(string formsetId, string formId)
        {
            // Reads the file again on each call and does not use the cached config. Edits made to
            // the file by hand are therefore seen at once.
            NonFinalFormsDebugConfiguration config = GetNonFinalFormsConfig();
            if (config == null || config.forms == null)
            {
                return false;
            }

            foreach (NonFinalFormItem item in config.forms)
            {
                if (AreEqual(item, formsetId, formId))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsNonFinal(string formsetId, string formId)
        {
            // Lazy fill from the service. Later calls reuse this list until NonFinalFormsErrors is
            // read again.
            if (myNonFinalForms == null)
                myNonFinalForms = GetNonFinalForms(null);

            foreach (NonFinalFormInfo nfi in myNonFinalForms)
            {
                if (AreEqual(nfi, formsetId, formId))
                {
                    return true;
                }
            }

            return false;
        }

        public void UpdateErrorCountWithMarkedAsNonFinalErrors(IList<ContainerCopyList> list)
        {
            // Adds one extra error to each container whose formset and template address are marked
            // in the debug file.
            foreach (ContainerCopyList ccl in list)
            {
                foreach (ContainerCopy container in ccl.Containers)
                {
                    // Splits on the first '$' only. For example, "FS1$part$x" gives the formset id
                    // "FS1". An address with no '$' gives one token, so the formset id is empty
                    // and will only match an entry stored with an empty formset id.
                    string[] toks = container.Address.Split(new char[] { '$' }, 2);
                    string formSetId = toks.GetLength(0) > 1 ? toks[0] : "";
                    string formId = container.TemplateAddress;

                    // Each container causes a fresh read of the config file through
                    // IsMarkedAsNonFinal.
                    if (IsMarkedAsNonFinal(formSetId, formId))
                        container.ErrorCount += 1;
                }
            }
        }
        #endregion

        #region Private Methods
        private bool AreEqual(NonFinalFormInfo nfi, string formsetId, string formId)
        {
            // Both ids must match with a case-sensitive, culture-aware string.Compare. Two null
            // ids compare as equal.
            if (string.Compare(nfi.FormSetId, formsetId) == 0 &&
                string.Compare(nfi.FormId, formId) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test as above, against the lowercase fields of a stored debug item.
        /// </summary>
        private bool AreEqual(NonFinalFormItem nfi, string formsetId, string formId)
        {
            if (string.Compare(nfi.formsetid, formsetId) == 0 &&
                string.Compare(nfi.formid, formId) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds fake non-final errors from the debug file. Entries are grouped into one
        /// group-copy error per formset id, with one container-copy error per form id inside each
        /// group. An entry is skipped if no part-of-return container in the active return has a
        /// matching automation id, or if its stored scope is neither Federal nor State.
        /// </summary>
        private ICollection<GroupCopyErrorItem> GetNonFinalFormsErrorsMock()
        {
            List<GroupCopyErrorItem> nonFinalFormsErrors = new List<GroupCopyErrorItem>();
            NonFinalFormsDebugConfiguration config = GetNonFinalFormsConfig();
            if (config == null || config.forms == null)
            {
                return nonFinalFormsErrors;
            }

            // Gathered once before the loop, because each read of ContainerCopies walks the whole
            // active return.
            IList<ContainerCopy> containerCopies = ContainerCopies;
            foreach (NonFinalFormItem item in config.forms)
            {
                bool found = false;
                ContainerCopy containerCopy = null;
                foreach (ContainerCopy cc in containerCopies)
                {
                    // Only the first matching container copy is used for the names and addresses
                    // below.
                    if (cc.PartOfReturn && cc.AutomationId == item.formid)
                    {
                        found = true;
                        containerCopy = cc;
                        break;
                    }
                }

                if (found)
                {
                    GroupCopyErrorItem tmpGroupCopyErrorItem = null;
                    // Looks for a group already made for this formset, so that several marked
                    // forms in the same formset share one group.
                    foreach (GroupCopyErrorItem itemGroupCopyError in nonFinalFormsErrors)
                    {
                        if (string.Compare(itemGroupCopyError.FormSetId, item.formsetid) == 0)
                        {
                            tmpGroupCopyErrorItem = itemGroupCopyError;
                            break;
                        }
                    }
                    if (tmpGroupCopyErrorItem == null)
                    {
                        tmpGroupCopyErrorItem = new GroupCopyErrorItem();
                        tmpGroupCopyErrorItem.FormSetId = item.formsetid;
                        // The group type comes from the first entry that creates the group. Later
                        // entries for the same formset add to it whatever their own scope is.
                        if (string.Compare(item.type, GroupTemplate.AgencyScopeType.Federal.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            tmpGroupCopyErrorItem.Type = GroupCopyErrorItem.GroupType.Federal;
                        }
                        else if (string.Compare(item.type, GroupTemplate.AgencyScopeType.State.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            tmpGroupCopyErrorItem.Type = GroupCopyErrorItem.GroupType.State;
                        }
                        else
                        {
                            // Skips the whole entry when the scope is not recognised. The group
                            // was not added yet, so no empty group is left behind.
                            continue;
                        }

                        tmpGroupCopyErrorItem.GroupCopyName = item.type;
                        nonFinalFormsErrors.Add(tmpGroupCopyErrorItem);
                    }
                    // A new group has no list yet, so it gets an empty one before forms are added
                    // to it.
                    if (tmpGroupCopyErrorItem.ContainerCopyErrors == null)
                    {
                        tmpGroupCopyErrorItem.ContainerCopyErrors = new List<ContainerCopyErrorItem>();
                    }

                    ICollection<ContainerCopyErrorItem> containerCopyErrors = tmpGroupCopyErrorItem.ContainerCopyErrors;
                    ContainerCopyErrorItem tmpConainerCopyErrorItem = null;
                    // A form id that appears twice under one formset gives a single container
                    // error.
                    foreach (ContainerCopyErrorItem itemContainerCopyError in containerCopyErrors)
                    {
                        if (string.Compare(itemContainerCopyError.FormId, item.formid) == 0)
                        {
                            tmpConainerCopyErrorItem = itemContainerCopyError;
                            break;
                        }
                    }
                    if (tmpConainerCopyErrorItem == null)
                    {
                        tmpConainerCopyErrorItem = new ContainerCopyErrorItem();
                        tmpConainerCopyErrorItem.FormId = item.formid;
                        tmpConainerCopyErrorItem.ContainerCopyName = containerCopy.ShortName;
                        tmpConainerCopyErrorItem.Description = "Non-Final Error: Due to debug config Marked as Non-Final";
                        tmpConainerCopyErrorItem.Type = ContainerCopyErrorItem.ErrorType.NonFinal;
                        // The context points to the matched container: the form id is the
                        // container address, the container's own address is the group address, and
                        // the line and element addresses are set to 0.
                        ActiveGroupContext activeGroupContext = new ActiveGroupContext();
                        activeGroupContext.ActiveContainerCopyAddress = item.formid;
                        activeGroupContext.ActiveGroupCopyAddress = containerCopy.Address;
                        activeGroupContext.ActiveFormLineAddress = 0;
                        activeGroupContext.ActiveElementAddress = 0;
                        tmpConainerCopyErrorItem.Context = activeGroupContext;
                        containerCopyErrors.Add(tmpConainerCopyErrorItem);
                    }
                }
            }

            return nonFinalFormsErrors;
        }

        private NonFinalFormsDebugConfiguration GetNonFinalFormsConfig()
        {
            NonFinalFormsDebugConfiguration formsConfig = null;
            string markedAsNonFinalFilename = myFormsAvailabilityDebugConfigFile;

            // When the path is empty, File.Exists returns false, so the else branch runs and the
            // save that follows returns false without writing anything.
            if (System.IO.File.Exists(markedAsNonFinalFilename))
            {
                using (TextReader tr = new StreamReader(markedAsNonFinalFilename))
                {
                    XmlSerializer markedAsNonFinalSerializer = new XmlSerializer(typeof(NonFinalFormsDebugConfiguration));
                    try
                    {
                        // A file that cannot be read is logged and gives a null config. Callers
                        // such as IsMarkedAsNonFinal treat null as "nothing marked".
                        formsConfig = (NonFinalFormsDebugConfiguration)markedAsNonFinalSerializer.Deserialize(tr);
                    }
                    catch (InvalidOperationException e)
                    {
                        Logger.Instance().Error("FormsAvailabilityDebugConfiguration.GetNonFinalFormsConfig - Could load the configuration file");
                        Logger.Instance().Error(e);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance().Error("FormsAvailabilityDebugConfiguration.GetNonFinalFormsConfig - Unknown exception");
                        Logger.Instance().Error(e);
                    }
                }
            }
            else
            {
                // A missing file is replaced with an empty config written to disk, so later reads
                // find a valid file.
                formsConfig = new NonFinalFormsDebugConfiguration();
                SaveNonFinalFormsConfig(formsConfig);
            }
            return formsConfig;
        }

        private bool SaveNonFinalFormsConfig(NonFinalFormsDebugConfiguration nonFinalConfig)
        {
            bool isSuccess = false;
            try
            {
                // No path was configured, so nothing is written and false is returned.
                if (String.IsNullOrEmpty(myFormsAvailabilityDebugConfigFile))
                {
                    return false;
                }
                XmlSerializer x = new XmlSerializer(typeof(NonFinalFormsDebugConfiguration));
                // FileMode.Create truncates an existing file, so every save replaces the whole
                // list.
                Stream stream = new FileStream(myFormsAvailabilityDebugConfigFile, FileMode.Create);
                x.Serialize(stream, nonFinalConfig);
                stream.Close();
                isSuccess = true;
            }
            catch (InvalidOperationException e)
            {
                isSuccess = false;
                Logger.Instance().Error("FormsAvailabilityDebugConfiguration.SaveNonFinalFormsConfig - Could not save configuration");
                Logger.Instance().Error(e);
            }
            catch (Exception e)
            {
                isSuccess = false;
                Logger.Instance().Error("FormsAvailabilityDebugConfiguration.SaveNonFinalFormsConfig - Unknown exception");
                Logger.Instance().Error(e);
            }
            return isSuccess;
        }

        private string GetMarkedAsNonFinalConfigFilePath()
        {
            // Stays empty unless both config keys give values. That empty value is what turns off
            // reading and writing elsewhere in this class.
            string faxmlMarkedAsNonFinalConfigFilePath = String.Empty;
            try
            { 
                IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                string faxmlLocation = config.GetString(myFAXMLLocation, "");
                if (!String.IsNullOrEmpty(faxmlLocation))
                {
                    // The directory is created ahead of time so the first save can make the file
                    // without failing on a missing folder.
                    if (!System.IO.Directory.Exists(faxmlLocation))
                        System.IO.Directory.CreateDirectory(faxmlLocation);
                    string faxmlMarkAsNonfinalConfigFile = config.GetString(myFAMarkedAsNonFinalLocationConfigKey, "");
                    if (!String.IsNullOrEmpty(faxmlMarkAsNonfinalConfigFile))
                    {
                        // Joins the two values with a backslash. For example, "C:\fa" and "nf.xml"
                        // give "C:\fa\nf.xml".
                        faxmlMarkedAsNonFinalConfigFilePath = faxmlLocation + "\\" + faxmlMarkAsNonfinalConfigFile;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while reading config or creating the directory is logged, and the
                // path stays empty.
                Logger.Instance().Error("GetMarkedAsNonFinalConfigFilePath - could not find or create the FAXML directory and config file");
                Logger.Instance().Error(e);
            }
            return faxmlMarkedAsNonFinalConfigFilePath;
        }

        private IList<ContainerCopy> ContainerCopies
        {
            get
            {
                List<ContainerCopy> rt = new List<ContainerCopy>();

                // Resolved again on every read. It gives an empty list when no service is
                // registered or no return project is active.
                ITaxDataModelService tps = Ioc.TryResolve<ITaxDataModelService>();
                if (tps != null)
                {
                    TaxReturnProject project = tps.ActiveTaxReturnProject;
                    if (project != null)
                    {
                        EnumerateContainerCopiesContext context = new EnumerateContainerCopiesContext(project);
                        foreach (ContainerCopyList child in tps.EnumerateContainerCopies(context))
                        {
                            foreach (ContainerCopy container in child.Containers)
                            {
                                rt.Add(container);
                            }
                        }
                    }
                }
                // The container copies of every list are returned as one flat, read-only list.
                return rt.AsReadOnly();
            }
        }

        private List<NonFinalFormInfo> GetNonFinalForms(ICollection<GroupCopyErrorItem> actualNotFinalFormErrors)
        {
            List<NonFinalFormInfo> nonFinalForms = new List<NonFinalFormInfo>();
            // A null argument means the caller did not fetch the errors yet, so they are fetched
            // from the service here.
            if (actualNotFinalFormErrors == null && myTpsTaxDataModelService != null) 
                actualNotFinalFormErrors = myTpsTaxDataModelService.NotFinalFormErrors;

            if (actualNotFinalFormErrors!= null )
            {
                foreach (GroupCopyErrorItem item in actualNotFinalFormErrors)
                {
                    // Each container error inside a group becomes one (formset, form) pair, so a
                    // group with three form errors gives three pairs.
                    foreach (ContainerCopyErrorItem container in item.ContainerCopyErrors)
                    {
                        NonFinalFormInfo nonFinalForm = new NonFinalFormInfo();
                        nonFinalForm.FormSetId = item.FormSetId;
                        nonFinalForm.FormId = container.FormId;
                        nonFinalForms.Add(nonFinalForm);
                    }
                }
            }
            return nonFinalForms;
        }
        #endregion
    }
}
