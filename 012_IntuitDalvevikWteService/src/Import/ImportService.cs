/*
 * Coordinates data import into the tax return by pairing a shared ImportContext with an
 * IImportInterop resolved from the container, and most operations are passed on to that interop. A
 * caller initializes the engine with InitializeImport, resets state with InitializeContext or
 * StartImport, and then runs Import. For FDP imports, Import drives an orchestration round trip
 * over the service bus and records the result as DAS XML; for all other imports it hands the
 * context to the interop. Import history is rebuilt on every read of ImportSourceAccountList by
 * merging the interop's accounts with FDP sources read back from DAS, and the delete methods take
 * index positions from that list. Company details from a connected accounting file are mapped onto
 * form fields, and the static fields hold state shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Import.Import;
using Intuit.Dalvevik.Wte.Service.Import.Import.ViewModel;
using Intuit.Dalvevik.Wte.Service.Import.Import.WPF;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.Factory;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Intuit.Dalvevik.Wte.Service.Analytics.Import;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Service.Converters;
using Intuit.Dalvevik.ServiceBusWindows;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// Mantains business logic for import manager. This is separated from import core, so as to decouple import api (which are interface agnostic)
    /// from import business logic and but enables us to provide interface based import logic.
    /// </summary>
    public class ImportService : IImportService
    {
        /// <summary>
        /// Replaced with a new instance on each InitializeImport call and exposed through
        /// DebugConfiguration; it stays null until the first call.
        /// </summary>
        ImportDebugConfiguration myDebugConfiguration;

        /// <summary>
        /// Static, so every ImportService instance shares one LeadByQBContext; the LeadByQBContext
        /// getter creates it lazily.
        /// </summary>
        private static LeadByQBContext myLeadByQBContext = null;
        /// <summary>
        /// Backing field for Instance; it is set on the first read of Instance.
        /// </summary>
        private static IImportService myImportService = null;

        private const string kDataServicesProxyFIRequest = "OnLine.DataServicesProxyFIRequest";
        private const string kCOFISeverProxy = "OnLine.COFIServer";

        /// <summary>
        /// Named-attribute key under which QuickBooksFileName stores and reads the company file
        /// name.
        /// </summary>
        private const string QBFileNameNA = "QBCompanyFileName";
        /// <summary>
        /// Named-attribute keys that QBAccountingBasis marks with "X" for the cash method or the
        /// accrual method.
        /// </summary>
        private const string CashMethodInQB = "CashMethodInQB";
        private const string AccrualMethodInQB = "AccrualMethodInQB";

        /// <summary>
        /// Static backing field for UseLeadByQuickBooks; every constructor run overwrites it from
        /// the small-business check.
        /// </summary>
        private static bool myUseLeadByQuickBooks = false;

        /// <summary>
        /// Gets or sets the import starting point info.
        /// </summary>
        public ImportStartType ImportStartingType { get; set; }

        /// <summary>
        /// In EZ step, this shall store the easy step form name that hosting summary control.
        /// This is needed in order to set the import status in the summary control on the easy step to the TaxData field.
        /// </summary>
        public string ImportSummaryForm { get; set; }


        /// <summary>
        /// In EZ step, this shall store the field name for the summary control.
        /// This is needed in order to set the import status in the summary control on the easy step to the TaxData field.
        /// </summary>
        public string ImportSummaryField { get; set; }

        /// <summary>
        /// Gets or sets the import context that carries context for import/account/others.
        /// </summary>
        public ImportContext ImportContext { get; set; }

        /// <summary>
        /// Never returns null: the first read creates the shared static context, and later reads
        /// return that same object, even when they come through a different instance.
        /// </summary>
        public LeadByQBContext LeadByQBContext
        {
            get
            {
                if (myLeadByQBContext == null)
                {
                    myLeadByQBContext = new LeadByQBContext();
                }
                return myLeadByQBContext;
            }
        }

        public string EINFromInterview { get; set; }

        public string Import1099TypeFromInterview { get; set; }
        
        public bool IsFuegoImport { get; set; }

        /// <summary>
        /// Passes the call to the interop and logs any exception, returning null instead of
        /// throwing when the call fails or the interop can't be resolved.
        /// </summary>
        public System.Xml.Linq.XElement GetImportSourceInfo(Intuit.Dalvevik.Wte.Service.TaxDataModel.ActiveGroupContext groupContext, string amount)
        {
            System.Xml.Linq.XElement retVal = null;
            try
            {
                retVal = Factory.Ioc.TryResolve<IImportInterop>().GetImportSourceInfo(groupContext, amount);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
            return retVal;
        }

        public ImportSourceType ImportType { get; set; }

        public IQBConnector QBConnector { get; set; }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static IImportService Instance
        {
            // Lazily creates the instance on first read, which runs the small-business check in
            // the constructor for that instance.
            get
            {
                if (myImportService == null)
                {
                    myImportService = new ImportService();
                }

                return myImportService;
            }
        }

        /// <summary>
        /// Sets the shared UseLeadByQuickBooks flag from the small-business check, so constructing
        /// any instance resets that flag for all instances.
        /// </summary>
        internal ImportService()
        {
            UseLeadByQuickBooksFlowByDefaultIfSmallBusiness();
        }

        /// <summary>
        /// Enables the lead-by flow exactly when EasyStepActions.IsSmallBusiness is true and
        /// disables it otherwise.
        /// </summary>
        private void UseLeadByQuickBooksFlowByDefaultIfSmallBusiness()
        {
            if (EasyStepActions.IsSmallBusiness)
            {
                UseLeadByQuickBooks = true;
            }
            else
            {
                UseLeadByQuickBooks = false;
            }
        }

        /// <summary>
        /// Intializes the import engine.
        /// </summary>
        public void InitializeImport( bool updateFIInfo)
        {
            // A fresh debug configuration is created on every initialization, and
            // DebugConfiguration returns it.
            myDebugConfiguration = new ImportDebugConfiguration();
            //covering import tax time to test new FI import
            bool isTaxTime = false;
            // isTaxTime forces an FI info update below even when updateFIInfo is false. It is set
            // when the context's ImportType has any of the BROKER, BANK, APP_ACCOUNTINGSOURCE or
            // APP_W2 flags, or when IsFuegoImport is set. IsFuegoImport is then cleared, so it
            // forces only one update. With a null ImportContext the flag stays false even if
            // IsFuegoImport is set.
            if(ImportContext != null )
            { 
                if((ImportContext.ImportType & ImportSourceType.BROKER) == ImportSourceType.BROKER ||  
                    (ImportContext.ImportType & ImportSourceType.BANK) == ImportSourceType.BANK ||
                    (ImportContext.ImportType & ImportSourceType.APP_ACCOUNTINGSOURCE) == ImportSourceType.APP_ACCOUNTINGSOURCE ||
                    (ImportContext.ImportType & ImportSourceType.APP_W2) == ImportSourceType.APP_W2 
                    || IsFuegoImport)
                {
                    isTaxTime = true;
                    IsFuegoImport = false;
                }
            }
            // The semicolon-separated ImportSources setting becomes the source list handed to the
            // interop in both branches.
            string importSources = ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.ImportSources", string.Empty);
            var importSourcesSplit = importSources.Split(';');
            // The flag is read from the IImportService registered in the container, not from this
            // instance's myDebugConfiguration, so the two agree only when the container hands back
            // this object.
            if (Factory.Ioc.Resolve<IImportService>().DebugConfiguration.UseNewFIImport)
            {
                ////Set the File Access permissions
                Factory.Ioc.Resolve<IImportInterop>().Initialize(string.Empty, importSourcesSplit);

                //Read SVC response file and build the registry.
                if (updateFIInfo || isTaxTime)
                {
                    ImportRegistryManager.UpdateFIInfo();
                }
                //Select the correct FI info and send to SVC.
                var fiRegistrySummaryResponse = ImportRegistryManager.GetFIRegistrySummaryResponse();
                // InitializeFIImport runs only when the registry yields a non-empty summary;
                // otherwise the interop gets only the Initialize call above.
                if (!string.IsNullOrEmpty(fiRegistrySummaryResponse))
                {
                    Factory.Ioc.Resolve<IImportInterop>().InitializeFIImport(fiRegistrySummaryResponse);
                }
                
            }
            else
            {
                //Build the partner database and its cache.
                ImportRegistryManager.VerifyAndDeleteInvalidFIInfoFile();
                if (updateFIInfo || isTaxTime)
                {
                    ImportRegistryManager.UpdateFIInfo();
                }

                //Find the partner DB, set the file access permissions and load the partner DB.
                string partnerDbPath = ImportRegistryManager.GetPartnerDatabasePath();
                // In this branch the interop is initialized with the partner database path,
                // whereas the new-FI branch passes an empty path.
                Factory.Ioc.Resolve<IImportInterop>().Initialize(partnerDbPath, importSourcesSplit);

            }

            // Gives the interop a reference back to this service; both branches reach this line
            // after their initialization steps.
            Factory.Ioc.Resolve<IImportInterop>().ImportService = this;
        }

        /// <summary>
        /// Starts import based on the current context. Starts the use case that publishes commands to start easystep.
        /// </summary>
        /// <param name="type">Type of import starting.</param>
        public void StartImport(ImportStartType type)
        {
            // Hands the import start location to the easy-step history before the jump below
            // targets that same location.
            Factory.Ioc.TryResolve<IEasyStepInterop>().History.EatHistory(new EZStepLocation("easystep\\EP_IMPORT.xml", "ImportStart"));

            // The context is rebuilt only when one already exists; with a null ImportContext, no
            // context is created here.
            if (ImportContext != null)
            {
                InitializeContext();
            }

            // The starting type is recorded before the mode switch and the jump, so handlers of
            // either one see the new value.
            ImportStartingType = type;

            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.IMPORT));
            Factory.Ioc.Resolve<IInterview>().JumpToEasyStep("easystep\\EP_IMPORT.xml", "ImportStart", string.Empty);
        }


        /// <summary>
        /// Runs only when a company has been selected and the interop resolves. It maps the company
        /// fields through the interop's business-info mappings, keeps the items on the shared
        /// LeadByQBContext, and writes the mapped, non-empty items into the tax data model.
        /// </summary>
        public void ImportBusinessInfo()
        {
            if (LeadByQBContext != null && LeadByQBContext.SelectedCompanyInfo != null)
            {
                // Ensure we're initialized
                IImportInterop importInterop = Factory.Ioc.TryResolve<IImportInterop>();
                if (importInterop != null)
                {
                    // Obtain the importable mappings
                    IList<BusinessInfoImportMapping> importMappings = importInterop.GetBusinessInfoImportMappings();

                    IList<ImportableBusinessInfoItem> importableItems = GetImportableItems(importMappings, LeadByQBContext.SelectedCompanyInfo);
                    LeadByQBContext.QBImportableItems = importableItems;
                    SaveImportableItems(importableItems);
                }
            }
        }

        /// <summary>
        /// Builds one item per company property in a fixed order, plus tax-year items. When the
        /// first fiscal month is 1 it adds a calendar-year item; otherwise it adds a fiscal-year
        /// item naming the start month and an EndingMonth item. An item whose tag has no single
        /// mapping comes back empty and is skipped on save. A null company yields an empty list.
        /// </summary>
        private IList<ImportableBusinessInfoItem> GetImportableItems(IList<BusinessInfoImportMapping> importMappings, CompanyInfo qbCompanyInfo)
        {
            IList<ImportableBusinessInfoItem> importableItems = new List<ImportableBusinessInfoItem>();
            if (qbCompanyInfo != null)
            {
                importableItems.Add(GetBusinessInfoItem(importMappings, "CompanyName", qbCompanyInfo.CompanyName, "Company Name"));
                importableItems.Add(GetBusinessInfoItem(importMappings, "LegalName", qbCompanyInfo.CompanyLegalName, "Doing Business As"));
                importableItems.Add(GetBusinessInfoItem(importMappings, "Addr1", qbCompanyInfo.Address, "Address"));
                importableItems.Add(GetBusinessInfoItem(importMappings, "City", qbCompanyInfo.City, "City"));
                importableItems.Add(GetBusinessInfoItem(importMappings, "State", qbCompanyInfo.State, "State"));
                importableItems.Add(GetBusinessInfoItem(importMappings, "Zip", qbCompanyInfo.ZipCode, "Zip"));
                importableItems.Add(GetBusinessInfoItem(importMappings, "Phone", qbCompanyInfo.Phone, "Phone Number"));
                importableItems.Add(GetBusinessInfoItem(importMappings, "Fax", qbCompanyInfo.Fax, "Fax"));
                importableItems.Add(GetBusinessInfoItem(importMappings, "Email", qbCompanyInfo.EMail, "Email"));
                importableItems.Add(GetBusinessInfoItem(importMappings, "EIN", qbCompanyInfo.EIN, "Employer Identification Number"));
                if (qbCompanyInfo.FirstMonthIncomeTaxYear == 1)
                {
                    importableItems.Add(GetBusinessInfoItemForTag(importMappings, "CompanyRet/CalendarYear", "X", "Type of Tax Year", "Calendar Year"));
                }
                else
                {
                    // GetMonthName uses the current culture, so the additional info text follows
                    // the user's locale; for a first month of 7 it names the seventh month.
                    importableItems.Add(GetBusinessInfoItemForTag(importMappings, "CompanyRet/FiscalYear", "X", "Type of Tax Year", "Fiscal Year beginning with " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(qbCompanyInfo.FirstMonthIncomeTaxYear)));
                    // The ending month is the month before the first month, as a number: a first
                    // month of 4 gives (4 + 11) % 12 = 3, and 12 gives 23 % 12 = 11. Month 1 never
                    // reaches this line, so a result of 0 does not occur here.
                    importableItems.Add(GetBusinessInfoItemForTag(importMappings, "CompanyRet/EndingMonth", ((qbCompanyInfo.FirstMonthIncomeTaxYear + 11) % 12).ToString(), string.Empty, string.Empty));
                }
            }
            return importableItems;
        }

        /// <summary>
        /// Resolves the configured XPath for the property and strips the company-query prefix so
        /// that it matches mapping tags. If the configured XPath were
        /// /QBXML/QBXMLMsgsRs/CompanyQueryRs/CompanyRet/City, the tag searched would be
        /// CompanyRet/City.
        /// </summary>
        private ImportableBusinessInfoItem GetBusinessInfoItem(IList<BusinessInfoImportMapping> importMappings, string propertyName, string value, string description, string additionalInfo = null)
        {
            var xpath = GetXPathForProperty(propertyName).Replace("/QBXML/QBXMLMsgsRs/CompanyQueryRs/", "");
            return GetBusinessInfoItemForTag(importMappings, xpath, value, description, additionalInfo);
        }

        /// <summary>
        /// Fills the item only when exactly one mapping has the tag. With zero or several matches
        /// the item keeps a null Value and a null TargetAddress, which SaveImportableItems skips.
        /// Targets always use element index 0.
        /// </summary>
        private ImportableBusinessInfoItem GetBusinessInfoItemForTag(IList<BusinessInfoImportMapping> importMappings, string tagToSearch, string value, string description, string additionalInfo)
        {
            var item = new ImportableBusinessInfoItem();
            var value_TagFilters = (from mapping in importMappings where mapping.Tag == tagToSearch select mapping).ToList();
            if (value_TagFilters.Count == 1)
            {
                item.Value = value;
                item.TargetAddress = new FormFieldAddress(value_TagFilters[0].FormID, value_TagFilters[0].FieldID, 0);
                item.Description = description;
                item.AdditionalInfo = additionalInfo;
            }
            return item;
        }

        /// <summary>
        /// Looks up the XPath entry whose Key attribute equals the property name and returns an
        /// empty string when none is configured. The name is inserted into the query unescaped, so
        /// it must not contain a single quote.
        /// </summary>
        private string GetXPathForProperty(string propertyName)
        {
            return Intuit.Dalvevik.Map.ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.QuickBooks.XPaths", string.Format("/XPathList/XPath[@Key='{0}']", propertyName), string.Empty);
        }

        /// <summary>
        /// Writes each item that has a non-empty value and a target address; nothing is written
        /// when the tax data model service can't be resolved.
        /// </summary>
        private void SaveImportableItems(IList<ImportableBusinessInfoItem> importableItems)
        {
            ITaxDataModelService service = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (importableItems != null && service != null)
            {
                foreach (var importableItem in importableItems)
                {
                    if (importableItem != null && (!string.IsNullOrEmpty(importableItem.Value)) && (importableItem.TargetAddress != null))
                    {
                        service.SetFormFieldValue(importableItem.TargetAddress.FormId, importableItem.TargetAddress.FieldId, importableItem.TargetAddress.ElementIndex, importableItem.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Stored as a named attribute with persist set to false. The setter forces the update and
        /// logs any failure instead of throwing, while the getter catches nothing.
        /// </summary>
        public string QuickBooksFileName
        {
            get
            {
                bool persist = false;
                return Factory.Ioc.TryResolve<ITaxDataModelService>().NamedValue(FieldAddressType.NamedAttribute, QBFileNameNA, persist);
            }
            set
            {
                bool forceUpdate = true;
                bool persist = false;

                try
                {
                    Factory.Ioc.TryResolve<ITaxDataModelService>().SetNamedAttributeValue(QBFileNameNA, value, forceUpdate, persist);
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("Can't set named attribute to formset:" + EasyStepActions.GetFedFormsetId() + "Exception Message: ", ex);
                }
            }
        }

        /// <summary>
        /// Write-only. Cash or Accrual marks the matching named attribute with "X", and any other
        /// value writes nothing. Marking one method does not clear the other method's attribute.
        /// </summary>
        public AccountingMethod QBAccountingBasis
        {
            set
            {
                bool forceUpdate = true;
                bool persist = false;
                try
                {
                    var service = Factory.Ioc.TryResolve<ITaxDataModelService>();
                    if (service != null)
                    {
                        switch (value)
                        {
                            case AccountingMethod.Cash:
                                service.SetNamedAttributeValue(CashMethodInQB, "X", forceUpdate, persist);
                                break;
                            case AccountingMethod.Accrual:
                                service.SetNamedAttributeValue(AccrualMethodInQB, "X", forceUpdate, persist);
                                break;
                            default: break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("Can't set named attribute to formset:" + EasyStepActions.GetFedFormsetId() + "Exception Message: ", ex);
                }
            }
        }

        /// <summary>
        /// Parses the given response stream.
        /// </summary>
        /// <param name="stream">Stream to be parsed.</param>
        /// <returns></returns>
        public ParseResults ParseStream(string stream)
        {
            // Parses against whatever ImportContext is current at the time of the call.
            return Factory.Ioc.Resolve<IImportInterop>().ParseStream(stream, ImportContext);
        }

        /// <summary>
        /// Imports the current importable list in to our app.
        /// </summary>
        /// <returns>Import results. success or failure.</returns>
        public ImportResults Import()
        {
            // Starts as Success. Each branch below overwrites it and also stores it on
            // ImportContext.ImportResults, which the metrics block reads later.
            ImportResults importResult = ImportResults.Success;
            
            
            // FDP imports run a remote orchestration and keep the result in DAS XML; all other
            // imports are handed to the interop. Both paths then fall through to the metrics and
            // W2 indicator steps below.
            if (this.ImportContext.IsFDPImport)
            {
                try
                {
                    //AppShell progress bar - publish event
                    Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress", null, new Map.UI.ProgressEventArgs("FDPImportIntoTaxReturn", "Importing Your Documents"));
                    //delete the structure if the FID exists already
                    IList<ImportSourceAccounts> impList = Factory.Ioc.Resolve<IImportService>().ImportSourceAccountList;
                    // Walks the history from the end and deletes every source whose account id
                    // matches the context, so the Source that updateDasData appends below does not
                    // sit next to an older one for the same account. Reading
                    // ImportSourceAccountList rebuilds the history, including its remote calls.
                    for (var i = impList.Count; i > 0; i--)
                    {
                        var iTemp = impList[i - 1];
                        Logger.Instance().Info("trying to de;ete source before importing ");
                        if (iTemp.AccID == this.ImportContext.AccID)
                        {
                            Factory.Ioc.Resolve<IImportService>().DeleteSource(iTemp);
                        }
                    }

                    //3p request
                    //Get the IRS request for all the items
                    var returnRequestBody = Factory.Ioc.Resolve<IImportInterop>().GetOrchestationRequestBody(this.ImportContext.ImportableUIList);
                    
                    // A non-empty local response is used as it stands and treated as code 200;
                    // only an empty or whitespace response triggers the service bus post.
                    string returnResponse = MEFFormMLManager.Instance.GetResponse(returnRequestBody);
                    var importResponseData = new ImportOrchestrationResponseJson();
                    if (String.IsNullOrWhiteSpace(returnResponse))
                    {
                        returnResponse = ServiceBus.SyncPost("return-logic.example",
                       "{\"Accept\":\"application/xml\",\"Content-Type\":\"application/xml\"}",
                       "{\"path\":\"/return-sets/bbbbbbbb-cccc-dddd-eeee-ffffffffffff/doOrchestration\"}",
                       returnRequestBody);

                        // Escaped sequences are stripped longest first. For the text a\\nb, the
                        // first replacement gives ab, whereas removing \n first would leave a\b.
                        returnResponse = returnResponse.Replace("\\\\n", "").Replace("\\\\t", "").Replace("\\n", "").Replace("\\t", "");
                        // The JSON reply carries a Code and the XML in XMLContent, which replaces
                        // the raw reply for parsing.
                        importResponseData = JsonConvert.DeserializeObject<ImportOrchestrationResponseJson>(returnResponse);
                        returnResponse = importResponseData.XMLContent;
                    }
                    else
                    {
                        importResponseData.Code = "200";
                    }
                    // A non-200 code or an empty XML body fails the import without calling the
                    // parser.
                    if (importResponseData.Code != "200" || returnResponse == string.Empty)
                    {
                        importResult = ImportResults.Failed;
                    }
                    else
                    {
                        ImportResponseData ird = new ImportResponseData();
                        string persistedResponse = "";
                        // The parser reports success and returns, through persistedResponse, the
                        // XML to keep in DAS for this FI, source and account.
                        var parseSuccess = Factory.Ioc.Resolve<IImportInterop>().ParseOrchestationResponseBody(returnResponse, out persistedResponse, ird, this.ImportContext.FIName, this.ImportContext.SelectedSourceID, this.ImportContext.AccID);
                        try
                        {
                            // Success needs both a true parse result and non-empty persisted XML;
                            // if either is missing, a failed metric is published instead.
                            if (!String.IsNullOrEmpty(persistedResponse) && parseSuccess)
                            {
                                /*Splunk metric for success*/
                                var importMetric = new Import1099FI()
                                {
                                    Step = FIImportStepName.TKEImport.ToString(),
                                    WriteToTaxReturn = ImportStatus.Success.ToString(),
                                    IsFDPImport = this.ImportContext.IsFDPImport,
                                    FIName = this.ImportContext.FIName,
                                    EventName = "Import"
                                };
                                Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(importMetric) { SendToSplunk = true });

                                importResult = ImportResults.Success;

                                // Wraps the persisted XML in the DAS root so that the account
                                // XPath selects its Source elements; for account id 42 the query
                                // selects /UEData/Import/Source[@accountID='42'].
                                var root = "<UEData><Import>" + persistedResponse + "</Import></UEData>";
                                var resourcePath = "{\"xpath\":\"/UEData/Import/Source[@accountID='" + this.ImportContext.AccID.ToString() + "']\"}";
                                // If updateDasData throws, the catch below sets the result to
                                // Failed.
                                updateDasData(resourcePath, root);
                                Logger.Instance().Info("PersistedXML not empty or null from ParseOrchestationResponseBody");
                            }
                            else
                            {
                                var importMetric = new Import1099FI()
                                {
                                    Step = FIImportStepName.TKEImport.ToString(),
                                    WriteToTaxReturn = ImportStatus.Failed.ToString(),
                                    IsFDPImport = this.ImportContext.IsFDPImport,
                                    FIName = this.ImportContext.FIName,
                                    EventName = "Import"
                                };
                                Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(importMetric) { SendToSplunk = true });
                                importResult = ImportResults.Failed;
                            }
                        }
                        catch (Exception e1)
                        {
                            e1.ToString();
                            importResult = ImportResults.Failed;
                        }
                    }
                    this.ImportContext.ImportResults = importResult;
                }
                catch (Exception ex1)
                {
                    // Any other exception in the FDP path, including one from the deletion loop or
                    // the service bus call, is logged and fails the import.
                    Logger.Instance().Error(ex1);
                    importResult = ImportResults.Failed;
                    this.ImportContext.ImportResults = importResult;
                }

            }
            else
            {
                bool isFuegoImport = false;
                // A W2 import counts as a Fuego import only when ImportType equals APP_W2 exactly
                // and a current IRSW2 copy id exists. The target is then pointed at form FW2 with
                // that copy id, and created first if it is missing.
                if (ImportContext.ImportType == ImportSourceType.APP_W2 && WebPlayerContainerVM.GetCurrentCopyID("IRSW2") != null)
                {
                    if (ImportContext.ImportTarget == null)
                        ImportContext.ImportTarget = new Target();
                    ImportContext.ImportTarget.FormID = "FW2";
                    ImportContext.ImportTarget.UUID = WebPlayerContainerVM.GetCurrentCopyID("IRSW2");
                    isFuegoImport = true;
                }
                var status = "";
                // status comes back from the interop. For a W2 import with a non-empty status, it
                // becomes the description key of the record saved below.
                importResult = Factory.Ioc.Resolve<IImportInterop>().Import(this.ImportContext, out status, isFuegoImport);
                //Updating the FuegoImportData file as the ERO Status and User partner choice depend on the import is done and a json file needs to be saved each time
                //the old import system case I:379798
                if (ImportContext.ImportType == ImportSourceType.APP_W2 && ImportContext.ImportTarget != null && !string.IsNullOrEmpty(status))
                {
                    // Records the source id and the target form and UUID under a SourceAccount
                    // whose description is status. The location XPath keys on that same
                    // description, and DeleteSource builds the same form of XPath from the
                    // account's Description.
                    var newImportData = "<Import><SourceAccount description=\"" + status + "\" sourceId=\"" + this.ImportContext.SelectedSourceID + "\"><Target UUID=\"" + ImportContext.ImportTarget.UUID + "\" formId=\"" + ImportContext.ImportTarget.FormID + "\"></Target></SourceAccount></Import>";
                    var newLocation = "/Import/SourceAccount[@description='" + status + "']";
                    FuegoImportDataManager.addImportedData(newImportData, newLocation);
                }
                this.ImportContext.ImportResults = importResult;
                
            }
            

            // Usage metrics are sent only when the stock transaction count exceeds MaxImportables.
            // ToString("F") writes a combined flags value as its names separated by commas.
            Import.ViewModel.ImportMetrix metrix = this.ImportContext.ImportMetrix;
            if (metrix.NumberOfStockTransactions > metrix.MaxImportables)
            {
                Dictionary<string, string> metData = new Dictionary<string, string>();
                metData["ImportType"] = this.ImportContext.ImportType.ToString("F");
                metData["NumberOfStockTransactions"] = metrix.NumberOfStockTransactions.ToString();
                metData["ImportTimeInSeconds"] = metrix.ImportTimeInSeconds.ToString();
                metData["Status"] = this.ImportContext.ImportResults.Equals(ImportResults.Success) ? "Success" : "Failed";
                //publish the event.
                Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new Intuit.Dalvevik.Map.MetricsAggregatorEventArgs("Import Stock Transactions", metData));
            }


            // Unlike the exact APP_W2 test above, this is a flag test, so any type that includes
            // APP_W2 updates the W2 indicators, keyed by the selected source id.
            if ((this.ImportContext.ImportType & ImportSourceType.APP_W2) == ImportSourceType.APP_W2)
            {
                Logger.Instance().Debug("ImportService.Import() - The ImportSourceType is Payroll. It should be a W2 import.");

                string accountId = this.ImportContext.SelectedSourceID;

                if (importResult == ImportResults.Success)
                {
                    W2ImportIndicatorsHandler.HandleSuccessfulImportIndicators(accountId);
                }
                else
                {
                    W2ImportIndicatorsHandler.HandleUnsuccessfulImportIndicators(accountId);
                }
            }
            else
            {
                Logger.Instance().Debug(string.Format("ImportService.Import() - The ImportSourceType is NOT-A-PAYROLL. It should NOT be a W2 import. The ImportType is - {0}", this.ImportContext.ImportType));
            }

            return importResult;
        }

        /// <summary>
        /// Returns the import history.
        /// </summary>
        public IList<ImportSourceAccounts> ImportSourceAccountList
        {
            // Every read fetches the interop's history and then appends FDP sources from DAS. Each
            // access therefore makes one service bus call per stored document and can delete DAS
            // entries. The indexes that DeleteImportable takes are positions in the list built by
            // such a read.
            get
            {
                IList<ImportSourceAccounts> importHistoryCol = Factory.Ioc.Resolve<IImportInterop>().ImportSourceAccountList;
                BuildFDPImportHistory(importHistoryCol);
                return importHistoryCol;
            }
        }

        /// <summary>
        /// This method is used to update persisted imported XML data in DAS.
        /// </summary>
        /// <param name="query">Json data containing location and uuid</param>
        /// <param name="persistentData">Root node needs to be update</param>
        private void updateDasData(string query, string persistentData)
        {
            // Appends every node that the query's xpath selects in persistentData under
            // /UEData/Import of the stored DAS document, then writes the document back. It never
            // removes existing nodes, so Import's earlier DeleteSource loop is what clears an
            // older Source for the account.
            Logger.Instance().Info("ImportService.updateDasData.Start");
            
            string data;
            // A failed DAS read is the one failure here that throws; a failed write below is only
            // logged.
            if (!Factory.Ioc.Resolve<IImportInterop>().GetFDPImportDASData(out data))
            {
                LoggerUtil.CloudLoggingInfo("FDPImportDAS", "GetFDPImportDASData returned false in ImportService.updateDasData");
                throw new InvalidOperationException("GetFDPImportDASData returned false in ImportService.updateDasData");
            }

            // An empty store starts from the bare root, so /UEData/Import exists for the append.
            if (string.IsNullOrEmpty(data))
            {
                data = "<UEData><Import></Import></UEData>";
            }

            var queryObj = JObject.Parse(query);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(data);

            XmlDocument doc_persist = new XmlDocument();
            doc_persist.LoadXml(persistentData);
           
            string resourceURI = queryObj["xpath"].ToString();
            
            XmlNodeList nodes = doc_persist.SelectNodes(resourceURI);
            XmlNode result = doc.SelectSingleNode("/UEData/Import");
            foreach (XmlNode node in nodes)
            {
                // ImportNode copies each node, with its subtree, into the stored document, because
                // a node owned by persistentData can't be appended to another document directly.
                result.AppendChild(doc.ImportNode(node, true));
            }
            // Serializes the whole updated document into the string that is written back to DAS.
            System.IO.StringWriter updatedData_stringWriter = new System.IO.StringWriter();
            System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(updatedData_stringWriter);
            doc.WriteTo(xmlTextWriter);
            data = updatedData_stringWriter.ToString();

            if (!Factory.Ioc.Resolve<IImportInterop>().SetFDPImportDASData(data))
            {
                LoggerUtil.CloudLoggingInfo("FDPImportDAS", "SetFDPImportDASData returned false in ImportService.updateDasData");
            }
            Logger.Instance().Info("ImportService.updateDasData.End");
        }

        /// <summary>
        /// This method is to delete persisted imported data for a single source id
        /// </summary>
        /// <param name="resource"></param>
        private bool deleteDasData(string resource)
        {
            // Removes every node that the xpath in resource selects and writes the document back.
            // It returns true when at least one node was removed, even if the write reports
            // failure, and false when nothing matched or DAS returned no data.
            Logger.Instance().Info("ImportService.deleteDasData.Start");
           
            string data;
            // A failed read is logged but not fatal; the method carries on with whatever data came
            // back.
            if (!Factory.Ioc.Resolve<IImportInterop>().GetFDPImportDASData(out data))
            {
                LoggerUtil.CloudLoggingInfo("FDPImportDAS", "GetFDPImportDASData returned false in ImportService.deleteDasData");
            }
            var retVal = false;
            var queryObj = JObject.Parse(resource);
            string resourceURI = queryObj["xpath"].ToString();
            if (!string.IsNullOrEmpty(data))
            {
                var doc = new XmlDocument();
                doc.LoadXml(data);
                // Selection starts at the document element, but an absolute path such as
                // /UEData/Import/Source[@accountID='7'] still resolves from the root.
                var deletedNode = doc.DocumentElement.SelectNodes(resourceURI);
                if (deletedNode.Count > 0)
                {
                    foreach (XmlNode node in deletedNode)
                    {
                        // Each node is detached from its own parent, so matches at different
                        // depths are all removed.
                        node.ParentNode.RemoveChild(node);
                    }
                    var updatedData_stringWriter = new StringWriter();
                    var xmlTextWriter = new XmlTextWriter(updatedData_stringWriter);
                    doc.WriteTo(xmlTextWriter);
                    data = updatedData_stringWriter.ToString();

                    if (!Factory.Ioc.Resolve<IImportInterop>().SetFDPImportDASData(data))
                    {
                        LoggerUtil.CloudLoggingInfo("FDPImportDAS", "SetFDPImportDASData returned false in ImportService.deleteDasData");
                    }
                    retVal = true;
                    Logger.Instance().Info("In deletedasdata()- able to delete the node");
                }
            }
            Logger.Instance().Info("ImportService.deleteDasData.End");
            return retVal;
        }

        /// <summary>
        /// This method is used to get persisted Imported data in JSON format
        /// </summary>
        /// <param name="resource">Node information in JSON format e.g. {"xpath":"/UEData/Import/Source[@accountID='{id01}']"}</param>
        /// <returns>Resource Xml Information in JSON format</returns>
        private string getDasData(string resource)
        {           
            // Returns the nodes matched by the resource's xpath, wrapped as nodes and node
            // elements inside a DASResponse envelope whose code is always 200. For
            // /UEData/Import/Source with two stored sources, the content holds two node elements,
            // each wrapping one Source. With an empty resource or no xpath key, the content part
            // is empty.
            string data;

            if (!Factory.Ioc.Resolve<IImportInterop>().GetFDPImportDASData(out data))
            {
                LoggerUtil.CloudLoggingInfo("FDPImportDAS", "GetFDPImportDASData returned false in ImportService.getDasData");
            }

            XmlDocument tempDoc = new XmlDocument();


            if (!string.IsNullOrEmpty(resource))
            {
                var queryObj = JObject.Parse(resource);
                if (queryObj["xpath"] != null)
                {
                    if (string.IsNullOrEmpty(data))
                    {
                        data = "<UEData><Import></Import></UEData>";
                    }
                    tempDoc.LoadXml(data);
                    string resourceURI = queryObj["xpath"].ToString();
                    XmlElement rootElement = tempDoc.CreateElement("nodes");
                    if (resourceURI.Length > 0)
                    {
                        rootElement.SetAttribute("xpath", resourceURI);
                    }
                    var nodes = tempDoc.DocumentElement.SelectNodes(resourceURI);
                    foreach (XmlNode node in nodes)
                    {
                        var wrapper = tempDoc.CreateElement("node");
                        // AppendChild moves each matched node out of the stored tree into its
                        // wrapper; the original root is dropped right after, so only the wrapped
                        // matches remain.
                        wrapper.AppendChild(node);
                        rootElement.AppendChild(wrapper);
                    }
                    // A document can hold only one root, so the old root is removed before the
                    // nodes element takes its place.
                    tempDoc.RemoveChild(tempDoc.DocumentElement);
                    tempDoc.AppendChild(rootElement);
                }
            }
            

           
            var updatedData_stringWriter = new StringWriter();
            var xmlTextWriter = new XmlTextWriter(updatedData_stringWriter);
            tempDoc.WriteTo(xmlTextWriter);
            data = updatedData_stringWriter.ToString();

            data = "<DASResponse><code>200</code><headers><contentType>application/json;charset=UTF-8</contentType></headers><content>" + data + "</content></DASResponse>";
            
            Logger.Instance().Info("ImportService.getDasData.End");
            return data;
        }

        /// <summary>
        /// This is to build the Import History for W2s from the required DAS data
        /// </summary>
        /// <param name="importHistoryCol"></param>
        private void BuildFDPImportHistory(IList<ImportSourceAccounts> importHistoryCol)
        {
            // Reads every stored FDP Source and confirms each of its documents with a service bus
            // orchestration call. A source is appended to the history only when at least one of
            // its documents is confirmed. Unconfirmed documents, and sources left with none, are
            // deleted from DAS while the list is being built.
            Logger.Instance().Info("ImportService.BuildFDPImportHistory.Start");

            XmlDocument dasData_xmlDoc = new XmlDocument();
            string resource = "{\"xpath\":\"/UEData/Import/Source\" }";
            string data = getDasData(resource);
            

            System.Xml.XPath.XPathNodeIterator sourceNavIterator;

            try
            {
                // A load failure is logged, and the empty document then selects no sources, so
                // only the console message below is written.
                dasData_xmlDoc.LoadXml(data);
            }
            catch (Exception e)
            {
                Logger.Instance().Debug("ImportService.BuildFDPImportHistory()- Exception while loading dasData into xml doc: " + e.ToString());
            }
            sourceNavIterator = dasData_xmlDoc.CreateNavigator().Select("/DASResponse/content/nodes/node/Source");

            if (sourceNavIterator.Count > 0)
            {

                foreach (System.Xml.XPath.XPathNavigator nav in sourceNavIterator)
                {
                    // displayName serves both as the account's description and as its FI name.
                    string sourceDescription = nav.GetAttribute("displayName", "");
                    string sourceID = nav.GetAttribute("sourceID", "");
                    var parentSourceAccount = new ImportSourceAccounts();
                    parentSourceAccount.Description = sourceDescription;
                    parentSourceAccount.ImportableInstanceRefList = new List<ImportableInstanceRefs>();
                    parentSourceAccount.IsFDPImport = true;
                    parentSourceAccount.AccID = nav.GetAttribute("accountID", "");
                    parentSourceAccount.FIName = sourceDescription;
                    // Document indexes start at 1 and count only confirmed documents, which
                    // matches DeleteImportable subtracting 1 from instanceIndex.
                    var importIndex = 0;
                    System.Xml.XPath.XPathNodeIterator docIterator = nav.SelectChildren("", "");
                    while (docIterator.MoveNext())
                    {
                        var childDoc = new ImportableInstanceRefs();
                        string summaryDescription = docIterator.Current.GetAttribute("summaryDescription", "");
                        // The amount is normalized to at most two decimals with a dollar prefix:
                        // $12.50 becomes 12.50, parses to 12.5 and is shown as $12.5, while $0.00
                        // becomes $0 and is then blanked. A value that decimal.Parse rejects
                        // throws out of the history getter.
                        string summaryAmount = docIterator.Current.GetAttribute("summaryAmount", "").Replace('$'.ToString(), string.Empty);
                        summaryAmount = '$'.ToString() + decimal.Parse(summaryAmount).ToString("0.##");
                        if (summaryAmount == "$0" || summaryAmount == "$0.00")
                        {
                            summaryAmount = "";
                        }
                        string uuid = docIterator.Current.GetAttribute("uuid", "");
                        string irsUUID = docIterator.Current.GetAttribute("irsUUID", "");
                        string type = docIterator.Current.GetAttribute("type", "");
                        // Description and amount are joined with a caret, for example
                        // Dividends^$12.5, or Dividends^ when the amount was blanked.
                        childDoc.Description = summaryDescription + "^" + summaryAmount;
                        childDoc.ParentSourceAccount = parentSourceAccount;
                        childDoc.uuid = uuid;

                        // The request wraps a minimal return under the stored irsUUID. Its only
                        // data element is named after the document type and carries the document
                        // uuid, and a new GUID identifies each request.
                        var childDocRequest = string.Format("<?xml version=\"1.0\" encoding=\"UTF-8\"?> <doOrchestration> <request uuid=\"{0}\"> <headers> <header name=\"Accept\">application/xml</header> </headers> <method>POST</method> <path>/returns/IRS1040/bbbbbbbb-cccc-dddd-eeee-ffffffffffff</path> <content> <![CDATA[<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?> <returns> <IRS1040 uuid=\"{1}\"> <Return xmlns=\"http://www.irs.gov/efile\" xmlns:efile=\"http://www.irs.gov/efile\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"> <ReturnHeader> </ReturnHeader> <ReturnData> <{2} uuid=\"{3}\"> <AlwaysTrue></AlwaysTrue> </{4}> </ReturnData> </Return> </IRS1040> </returns>]]></content> </request> </doOrchestration>", System.Guid.NewGuid().ToString(), irsUUID, type, childDoc.uuid, type);

                        string childDocResponse = ServiceBus.SyncPost("return-logic.example",
                                        "{\"Accept\":\"application/xml\",\"Content-Type\":\"application/xml\"}",
                                        "{\"path\":\"/return-sets/bbbbbbbb-cccc-dddd-eeee-ffffffffffff/doOrchestration\"}",
                                        childDocRequest);

                        childDocResponse = childDocResponse.Replace("\\\\n", "").Replace("\\\\t", "").Replace("\\n", "").Replace("\\t", "");
                        var contentStrResponse = JObject.Parse(childDocResponse)["content"].ToString();
                        // Confirmation is a plain text check of the raw reply for a 200
                        // responseCode element, not a check of the parsed content.
                        if (childDocResponse.Contains("<responseCode>200</responseCode>"))
                        {
                            childDoc.Index = ++importIndex;
                            parentSourceAccount.ImportableInstanceRefList.Add(childDoc);
                        }
                        else
                        {
                            //remove node from accessor data
                            var singleDocResource = "{\"xpath\": \"/UEData/Import/Source[@accountID='" + parentSourceAccount.AccID.ToString() + "']/document[@uuid='" + childDoc.uuid.ToString() + "']\"}";
                            // A rejected document is removed from DAS at once and left out of the
                            // history.
                            deleteDasData(singleDocResource);
                        }


                    }
                    if (parentSourceAccount.ImportableInstanceRefList.Count == 0)
                    {
                        var removeEmptySourceResource = "{\"xpath\":\"/UEData/Import/Source[@accountID='" + parentSourceAccount.AccID.ToString() + "']\"}";
                        deleteDasData(removeEmptySourceResource); //persistence layer service call to remove Import elements when empty

                    }
                    else
                    {
                        // The source's Index is its zero-based position in the returned list,
                        // which counts the entries the interop supplied first.
                        parentSourceAccount.Index = importHistoryCol.Count;
                        importHistoryCol.Add(parentSourceAccount);
                    }

                }
            }
            else
            {
                // Reached when DAS holds no sources or its response didn't load.
                System.Console.WriteLine("No titles found in catalog.");
            }
            Logger.Instance().Info("ImportService.BuildFDPImportHistory.End");
        }
        /// <summary>
        /// Generates ofx request for the current import context.
        /// </summary>
        /// <returns>Returns valid ofx request for the current context.</returns>
        public OfxRequest GenerateOfxRequest()
        {
            // Builds the request from the current ImportContext through the interop.
            return Factory.Ioc.Resolve<IImportInterop>().GenerateOfxRequest(this.ImportContext);
        }

        /// <summary>
        /// Gets the response for specified request type.
        /// </summary>
        /// <param name="requestType">Specifies the request type. (Fi requests, SVC requests or otherwise)</param>
        /// <param name="request">Request send to the respective server.</param>
        /// <param name="queryParameters">Additional parameters for requests send to the FI server.</param>
        /// <param name="testUrl">For testing and diagnostic purpose only.</param>
        /// <returns>Retruns response from the server.</returns>
        public string GetResponse(ImportRequestType requestType, string request, string queryParameters, SecureString authSSN, string testUrl, string recaptchaResponse = "")
        {
            // Passed unchanged to ImportWebRequestHelper, with authSSN kept as a SecureString.
            return ImportWebRequestHelper.GetResponse(requestType, request, queryParameters, authSSN, testUrl, recaptchaResponse);
        }

        /// <summary>
        /// Deletes the given source file.
        /// </summary>
        /// <param name="sourceAccount">Source account to be deleted.</param>
        public void DeleteSource(ImportSourceAccounts sourceAccount)
        {
            // FDP sources are removed remotely first, and from DAS only for the documents the
            // orchestration confirms. Other sources go through the interop and, for W2 sources,
            // through the Fuego import record.
            if (sourceAccount.IsFDPImport)
            {
                //Call 3P to delete the response and remove from our DAS first
                //3p request
                //Get the IRS request for all the items
                var dasData_resource = "{\"xpath\":\"/UEData/Import/Source[@accountID='" + sourceAccount.AccID.ToString() + "']\"}";
                // The stored Source XML, in the getDasData envelope, lets the interop build the
                // delete request for the listed document uuids.
                var importData = getDasData(dasData_resource);
                IList<string> docUUIDs = new List<string>();
                foreach (ImportableInstanceRefs docRef in sourceAccount.ImportableInstanceRefList)
                {
                    docUUIDs.Add(docRef.uuid);
                }

                var returnRequestBody = Factory.Ioc.Resolve<IImportInterop>().GetOrchestationDeleteRequestBody(importData, docUUIDs);

                string returnResponse = ServiceBus.SyncPost("return-logic.example",
                                "{\"Accept\":\"application/xml\",\"Content-Type\":\"application/xml\"}",
                                "{\"path\":\"/return-sets/bbbbbbbb-cccc-dddd-eeee-ffffffffffff/doOrchestration\"}",
                                returnRequestBody);

                // The service bus reply is JSON whose content field holds the XML that
                // ParseDeleteResponseBody reads.
                returnResponse = JObject.Parse(returnResponse)["content"].ToString();

                var importResponseData = new ImportResponseData();
                IList<string> docUUIDs_toBeDeleted = new List<string>();
                // Only entries with importStatus 200 count as deleted. A parse failure publishes a
                // failed metric and returns with DAS untouched.
                if(Factory.Ioc.Resolve<IImportInterop>().ParseDeleteResponseBody(returnResponse, importResponseData))
                {
                    for (var j = 0; j < importResponseData.ImportResponseList.Count; j++)
                    {
                        if (importResponseData.ImportResponseList[j].importStatus == "200")
                        {
                            docUUIDs_toBeDeleted.Add(importResponseData.ImportResponseList[j].docUuid);
                        }

                    }
                }
                else
                {
                    /*Splunk metrics for Failed delete*/
                    var importMetric = new Import1099FI()
                    {
                        Step = FIImportStepName.TKEImport.ToString(),
                        DeleteFromTaxReturn = ImportStatus.Failed.ToString(),
                        IsFDPImport = sourceAccount.IsFDPImport,
                        FIName = sourceAccount.FIName,
                        EventName = "Import"
                    };
                    Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(importMetric) { SendToSplunk = true });
                    return;
                }

                // Counts alone decide the outcome. When every requested document was confirmed,
                // the whole Source is removed. Otherwise, with 3 documents and 2 confirmed, for
                // example, a partial metric is sent and only those 2 document nodes are removed,
                // leaving the Source with one.
                if (docUUIDs.Count == docUUIDs_toBeDeleted.Count)
                {
                    var importMetric = new Import1099FI()
                    {
                        Step = FIImportStepName.TKEImport.ToString(),
                        DeleteFromTaxReturn = ImportStatus.Success.ToString(),
                        IsFDPImport = sourceAccount.IsFDPImport,
                        FIName = sourceAccount.FIName,
                        EventName = "Import"
                    };
                    Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(importMetric) { SendToSplunk = true });
                    var result = deleteDasData(dasData_resource); //returns true when all the required data is deleted
                }
                else
                {
                    var importMetric = new Import1099FI()
                    {
                        Step = FIImportStepName.TKEImport.ToString(),
                        DeleteFromTaxReturn = ImportStatus.PartialFailed.ToString(),
                        IsFDPImport = sourceAccount.IsFDPImport,
                        FIName = sourceAccount.FIName,
                        EventName = "Import"
                    };
                    Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(importMetric) { SendToSplunk = true });
                   
                    for (var j = 0; j < docUUIDs_toBeDeleted.Count; j++)
                    {
                        //remove persisted data here for RDU/TSU/Dividends
                        var singleDocResource = "{\"xpath\": \"/UEData/Import/Source[@accountID='" + sourceAccount.AccID.ToString() + "']/document[@uuid='" + docUUIDs_toBeDeleted[j].ToString() + "']\"}";
                        var result = deleteDasData(singleDocResource);
                        Logger.Instance().Info("In deleteSource()- after deleteDasData :" + result);
                    }
                }

            }
            else
            {
                var newData = "";
                // Only the first instance is checked. When its ImportableID is TAXW2_V200, the
                // Fuego record location is built from the description before the interop deletes
                // the source, and the record is removed afterwards.
                if (sourceAccount.ImportableInstanceRefList.Count > 0)
                {
                    var index = 0;
                    if (sourceAccount.ImportableInstanceRefList[index].ImportableID == "TAXW2_V200")
                    {
                        newData = "/Import/SourceAccount[@description='" + sourceAccount.Description + "']";
                    }
                }

                Factory.Ioc.Resolve<IImportInterop>().DeleteSource(sourceAccount);
                if (!string.IsNullOrEmpty(newData))
                {
                    FuegoImportDataManager.removeImportedData(newData);
                }
            }
        }

        /// <summary>
        /// Collects the accounts whose first instance is TAXW2_V200 and passes only those to
        /// FuegoImportDataManager.syncFuegoData; accounts with no instances are left out.
        /// </summary>
        private void syncFuegoData(IList<ImportSourceAccounts> importHistoryCol)
        {
            IList<ImportSourceAccounts> W2importHistoryCol = new List<ImportSourceAccounts>();
            for (var i=0; i<importHistoryCol.Count; i++)
            {
                var iTemp = importHistoryCol[i];
                if (iTemp.ImportableInstanceRefList.Count > 0)
                {
                    var index = 0;
                    if (iTemp.ImportableInstanceRefList[index].ImportableID == "TAXW2_V200")
                    {
                        W2importHistoryCol.Add(iTemp);
                    }
                }
            }
            Intuit.Dalvevik.Wte.Service.Import.Import.FuegoImportDataManager.syncFuegoData(W2importHistoryCol);
        }

        public void DeleteImportable(int sourceIndex, int instanceIndex)
        {
            try
            {
                // sourceIndex is a position in a freshly built history list, so it covers interop
                // and FDP entries alike. For FDP sources, instanceIndex is 1-based, matching the
                // indexes that BuildFDPImportHistory assigns.
                var srcAccount = this.ImportSourceAccountList[sourceIndex];
                if (srcAccount.IsFDPImport)
                {
                    try
                    {
                        Logger.Instance().Info("ImportService.DeleteImportable.Start (FDPImport)");
                        IList<string> docUUIDs = new List<string>();
                        // An instanceIndex of 2 selects the second confirmed document; 0, or a
                        // value past the end, throws ArgumentOutOfRangeException, which the inner
                        // catch logs.
                        var docRef = srcAccount.ImportableInstanceRefList[instanceIndex - 1];
                        docUUIDs.Add(docRef.uuid);
                       
                        //remove element data here
                        var dasData_resource = "{\"xpath\": \"/UEData/Import/Source[@accountID='" + srcAccount.AccID.ToString() + "']\"}";
                        // The account's stored Source XML feeds the delete request, as in
                        // DeleteSource.
                        var importData = getDasData(dasData_resource);

                        //delete import request
                        var deleteImportRequest = Factory.Ioc.Resolve<IImportInterop>().GetOrchestationDeleteRequestBody(importData, docUUIDs);

                        var deleteImportResponse = ServiceBus.SyncPost("return-logic.example",
                                "{\"Accept\":\"application/xml\",\"Content-Type\":\"application/xml\"}",
                                "{\"path\":\"/return-sets/bbbbbbbb-cccc-dddd-eeee-ffffffffffff/doOrchestration\"}",
                                deleteImportRequest);

                        deleteImportResponse = JObject.Parse(deleteImportResponse)["content"].ToString();

                        //Validate deleted data before removing from DAS.
                        var importResponseData = new ImportResponseData();
                        IList<string> docUUIDs_toBeDeleted = new List<string>();
                        if (Factory.Ioc.Resolve<IImportInterop>().ParseDeleteResponseBody(deleteImportResponse, importResponseData))
                        {
                            for (var j = 0; j < importResponseData.ImportResponseList.Count; j++)
                            {
                                if (importResponseData.ImportResponseList[j].importStatus == "200")
                                {
                                    docUUIDs_toBeDeleted.Add(importResponseData.ImportResponseList[j].docUuid);
                                }

                            }
                        }
                        else
                        {
                            var importMetric = new Import1099FI()
                            {
                                Step = FIImportStepName.TKEImport.ToString(),
                                DeleteFromTaxReturn = ImportStatus.Failed.ToString(),
                                IsFDPImport = srcAccount.IsFDPImport,
                                FIName = srcAccount.FIName,
                                EventName = "Import"
                            };
                            Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(importMetric) { SendToSplunk = true });
                            return;
                        }
                        //in case of single importable within sourceAccount
                        if (docUUIDs.Count == 1 && docUUIDs_toBeDeleted.Count == 1)
                        {
                            var importMetric = new Import1099FI()
                            {
                                Step = FIImportStepName.TKEImport.ToString(),
                                DeleteFromTaxReturn = ImportStatus.Success.ToString(),
                                IsFDPImport = srcAccount.IsFDPImport,
                                FIName = srcAccount.FIName,
                                EventName = "Import"
                            };
                            Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(importMetric) { SendToSplunk = true });

                            var deleteSingleDocResource = "{\"xpath\": \"/UEData/Import/Source[@accountID='" + srcAccount.AccID.ToString() + "']/document[@uuid='" + docUUIDs_toBeDeleted[0].ToString() + "']\"}";
                            var importDasStatus = deleteDasData(deleteSingleDocResource);
                        }
                        Logger.Instance().Info("ImportService.DeleteImportable.End (FDPImport)");
                    }
                    catch (ArgumentOutOfRangeException e1)
                    {
                        e1.ToString();
                        // Building this message reads ImportSourceAccountList again, which
                        // rebuilds the history with its remote calls.
                        Logger.Instance().Info("ImportService.DeleteImportable (FDPImport) ArgumentOutOfRangeException : ImportSourceAccountList.Count" + ImportSourceAccountList.Count.ToString() + " sourceIndex:" + sourceIndex.ToString() + " instanceIndex:" + instanceIndex.ToString());
                    }
                    catch (Exception e2)
                    {
                        Logger.Instance().Info("ImportService.DeleteImportable (FDPImport) Exception : " + e2.ToString());
                    }
                }

                else
                {
                    // Non-FDP indexes are passed to the interop unchanged.
                    Factory.Ioc.Resolve<IImportInterop>().DeleteImportable(sourceIndex, instanceIndex);
                }
            }
            catch (Exception e)
            {
                // The outer catch covers failures outside the inner try, such as an out-of-range
                // sourceIndex or an error while building the history, and only logs them.
                Logger.Instance().Info("ImportService.DeleteImportable Exception : " + e.ToString());
            }

        }

        public bool InitializeMintImport(string tempFiInfo)
        {
            // Passes the current ImportContext together with the temporary FI info to the interop.
            return Factory.Ioc.Resolve<IImportInterop>().InitializeMintImport(this.ImportContext, tempFiInfo);
        }


        public string GetTXFAccountingSource(string file)
        {
            return Factory.Ioc.Resolve<IImportInterop>().GetTXFAccountingSource(file);
        }

        public ImportDataAquisistionInfo GetDataAquisistionScreenData()
        {
            // Uses the selected source id of the current context, so ImportContext must not be
            // null here.
            return Factory.Ioc.Resolve<IImportInterop>().GetDataAquisistionScreenData(this.ImportContext.SelectedSourceID);
        }

        public bool InitializeFIImport(string fiRegistrySummaryResponse)
        {
            return Factory.Ioc.Resolve<IImportInterop>().InitializeFIImport(fiRegistrySummaryResponse);
        }

        //Returns FI registry detail information.
        public string GetFIResgistryDetailResponse(string fiId)
        {
            return ImportRegistryManager.GetFIResgistryDetailResponse(fiId);
        }

        public IList<FIRegistrySummaryInfo> GetFIRegistrySummaryInfoList()
        {
            // Reads the summary from the registry on every call and lets the interop parse it into
            // the list.
            string fiRegistrySummaryResponse = ImportRegistryManager.GetFIRegistrySummaryResponse();
            return Factory.Ioc.Resolve<IImportInterop>().GetFIRegistrySummaryInfoList(fiRegistrySummaryResponse);
        }

        public FIRegistrySummaryInfo GetFIRegistrySummaryInfo(string fiId)
        {
            GetFIRegistrySummaryInfoList();
            return null;
        }

        public FIRegistryDetailInfo GetFIRegistryDetailInfo(string fiId)
        {
            // Reads both the summary and the detail for the given FI from the registry and lets
            // the interop combine them.
            string fiRegistrySummaryResponse = ImportRegistryManager.GetFIRegistrySummaryResponse();
            string fiRegistryDetailResponse = ImportRegistryManager.GetFIResgistryDetailResponse(fiId);
            return Factory.Ioc.Resolve<IImportInterop>().GetFIRegistryDetailInfo(fiId, fiRegistrySummaryResponse, fiRegistryDetailResponse);
        }

        public bool ShowDocAvailability()
        {
            // Reads the context from the IImportService registered in the container rather than
            // from this instance.
            ImportContext importContext = Factory.Ioc.Resolve<IImportService>().ImportContext;
            return Factory.Ioc.TryResolve<IImportInterop>().ShowDocAvailability(importContext);
        }

        public IList<FIDocAvailData> GetUnavailibleDocsList()
        {
            ImportContext importContext = Factory.Ioc.Resolve<IImportService>().ImportContext;
            return Factory.Ioc.TryResolve<IImportInterop>().GetUnavailibleDocsList(importContext);
        }

        public IList<FIDocAvailData> GetDocsList(string fid)
        {
            return Factory.Ioc.TryResolve<IImportInterop>().GetDocsList(fid);
        }

        /// <summary>
        /// Writes the status into element 0 of the summary field only when both the form name and
        /// the field name are set; without a tax data model service it does nothing.
        /// </summary>
        public void SetImportStatus(string importStatus)
        {
            ITaxDataModelService dataModelService = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (dataModelService == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(ImportSummaryForm) && !string.IsNullOrEmpty(ImportSummaryField))
            {
                dataModelService.SetFormFieldValue(ImportSummaryForm, ImportSummaryField, 0, importStatus);
            }
        }
        public bool ImportPDF(string fileName)
        {
            return ImportPDFManager.Import(fileName);
        }

        public CollisionResolution ManagedResolveFieldCollision(string importableDescription, string importableAmount, string valueDescription, string importValue, string existingFieldValue)
        {
            // The resolution is read from the view model right after Publish returns, so it
            // reflects the user's choice only when the dialog command is handled and closed within
            // that call.
            var importCollisionVM = new ResolveImportCollisionVM(importableDescription, importableAmount, valueDescription, importValue, existingFieldValue);
            IDialogPrompt dialogWindow = new WpfDialogPromptProxy(new ResolveImportFieldCollisionWindow(importCollisionVM));
            CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogWindow, System.EventArgs.Empty);
            return importCollisionVM.Resolution;
        }

        public CollisionResolution ManagedResolveTableCollision(string importableDescription, string importableAmount, IList<string> formOrTableNameList)
        {
            // Same dialog flow as the field collision, listing the forms or tables in conflict.
            var importCollisionVM = new ResolveImportCollisionVM(importableDescription, importableAmount, formOrTableNameList);
            IDialogPrompt dialogWindow = new WpfDialogPromptProxy(new ResolveImportTableCollisionWindow(importCollisionVM));
            CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialogWindow, System.EventArgs.Empty);
            return importCollisionVM.Resolution;
        }

        public bool verifyPartnerSig(string path)
        {
            // Any exception, including one from an unresolved interop, is logged and reported as
            // false.
            try
            {
                return Factory.Ioc.TryResolve<IImportInterop>().verifyPartnerSig(path);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
            return false;
        }

        public ImportDetail GetImportableDetail(int ImportableListIndex)
        {
            ImportDetail retVal = null;
            // Out-of-range indexes return null. For a list of 3 items, index 2 gives
            // HasNextImportable false and HasPreviousImportable true, while index 0 gives
            // HasPreviousImportable false.
            if (ImportableListIndex < ImportContext.ImportableUIList.Count && ImportableListIndex >= 0)
            {
                ImportableItem currItem = ImportContext.ImportableUIList[ImportableListIndex];
                retVal = new ImportDetail();
                retVal.Description = currItem.Description;
                retVal.Value = currItem.Amount;
                if (ImportContext.IsFDPImport)
                {
                    // Details are looked up by the item's own Index, not by its list position,
                    // through either the FDP lookup or the regular one.
                    retVal.ImportDetailsList = Factory.Ioc.Resolve<IImportInterop>().GetFDPImportableDetail(currItem.Index);
                }
                else {
                    retVal.ImportDetailsList = Factory.Ioc.Resolve<IImportInterop>().GetImportableDetail(currItem.Index);
                }
                retVal.HasNextImportable = (ImportableListIndex + 1 < ImportContext.ImportableUIList.Count) ? true : false;
                retVal.HasPreviousImportable = (ImportableListIndex == 0) ? false : true;
                
            }
            return retVal;
        }

        public bool CanDoQuickenImport()
        {
            var wntaConfig = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            var wntaPrefConfig = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);

            // The newer configuration file path is tried first. The preference flag is reset to
            // false and stored before the lookup, so a value from an earlier call does not carry
            // over.
            var quickenNewerConfigFileKey = wntaConfig.GetString("Intuit.Dalvevik.Wte.Service.Import.QuickenConfigFileKeyFor2018AndAbove", string.Empty);

            wntaPrefConfig.SetBoolean("Intuit.Dalvevik.Wte.Service.Import.isQuickenVersion2017AndBelow", false);
            ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, wntaPrefConfig);

            // A 1024-character buffer receives the Version value from the named section; the size
            // passed is one less than its length.
            string keyValue = new string(' ', 1024);

            string Section = string.Empty;

            // GetPrivateProfileString returns the number of characters copied, so 0 means no value
            // was found in the newer file. The older file is then read, and the preference records
            // that the older path was used.
            if (NativeMethods.GetPrivateProfileString("Quicken", "Version", Section, keyValue, keyValue.Length - 1, quickenNewerConfigFileKey) == 0)
            {
                var quickenOlderConfigFileKey = wntaConfig.GetString("Intuit.Dalvevik.Wte.Service.Import.QuickenConfigFileKeyFor2017andBelow", string.Empty);

                NativeMethods.GetPrivateProfileString("Quicken", "Version", Section, keyValue, keyValue.Length - 1, quickenOlderConfigFileKey);

                wntaPrefConfig.SetBoolean("Intuit.Dalvevik.Wte.Service.Import.isQuickenVersion2017AndBelow", true);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, wntaPrefConfig);
            }

            // The first comma-separated part of the buffer is the version compared below.
            string[] quickenVersionArr = keyValue.Split(','); //gets the first 2 and first 4 digits of Quicken version - like(25.2, 25.2.9, 24.0 etc.) 


            int quickenVersionDigits = 0;
            if ((quickenVersionArr.Length >= 1) && (!string.IsNullOrEmpty(quickenVersionArr[0])))
            {
                bool quickenVersionMatches = false;
                // The supported list comes from a comma-separated setting, and a match requires
                // exact string equality with one of its entries.
                string[] quickenVersionSupportedArr = wntaConfig.GetString("Intuit.Dalvevik.Wte.Service.Import.QuickenSupportedVersion", string.Empty).Split(',');

                foreach (string ver1 in quickenVersionSupportedArr)
                {
                    if (ver1 == quickenVersionArr[0])
                    {
                        quickenVersionMatches = true;
                    }
                }

                if (!quickenVersionMatches)
                {
                    Logger.Instance().Trace("WARNING:Import.CanDoQuickenImport: Incompatible quicken version=" + quickenVersionDigits.ToString());
                }


                if (quickenVersionMatches)
                {
                    string filePath = wntaConfig.GetString("Intuit.Dalvevik.Wte.Service.Import.QuickenImportSCDFilePathKey", string.Empty);

                    // A supported version still fails when the configured SCD file path is empty
                    // or the file does not exist.
                    if (!(!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath)))
                    {
                        Logger.Instance().Trace("WARNING:Import.CanDoQuickenImport: Tax.scd file missing, cannot do quicken import");
                        QuickenInstallationStatusMetrics(false);
                        return false;
                    }
                }
                else
                {
                    Logger.Instance().Trace("WARNING:Import.CanDoQuickenImport: Unsupported version of Quicken, Found version=" + quickenVersionDigits.ToString());
                    QuickenInstallationStatusMetrics(false);
                    return false;
                }
            }
            else
            {
                QuickenInstallationStatusMetrics(false);
                return false;
            }

            // Every return path publishes one installation metric: false on any failure, and true
            // only here.
            QuickenInstallationStatusMetrics(true);
            return true;
        }
        /// <summary>
        /// Publishes the installation metric with IsInstalled set to True or False.
        /// </summary>
        private void QuickenInstallationStatusMetrics(bool isInstalled)
        {
            //publish the event.
            Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new Intuit.Dalvevik.Map.MetricsAggregatorEventArgs("ImportFromQuicken", new Dictionary<string, string> {
                { "IsInstalled", isInstalled.ToString() } }));

        }

        public string GetQuickenDataFileName()
        {
            return Factory.Ioc.Resolve<IImportInterop>().GetQuickenDataFileName();
        }

        public bool IsQuickenRunning()
        {            
            return Factory.Ioc.Resolve<IImportInterop>().IsQuickenRunning();
        }
        /// <summary>
        /// A null connector from the factory returns false. QBConnector is replaced only when the
        /// interop accepts the new connector, so a failed attempt keeps the previous one.
        /// </summary>
        public bool InitializeQBImport(ConnectorType connectorType)
        {
            bool retVal = false;
            IQBConnector connector = QBConnectorFactory.CreateConnector(connectorType);
            if (connector != null)
            {
                retVal = Factory.Ioc.Resolve<IImportInterop>().InitializeQBImport(connector);
                if (retVal)
                {
                    QBConnector = connector;
                }
            }
            return retVal;
        }

        public QBConnectStatus ConnectToQuickBooks(IQBConnector qbConnector, string companyFile)
        {
            // Starts as ConnectionFailed, so a COMException from Connect is reported with the
            // generic message; other exceptions propagate to the caller.
            QBConnectStatus connectStatus = QBConnectStatus.ConnectionFailed;
            try
            {
                connectStatus = qbConnector.Connect(companyFile);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Logger.Instance().Error("QBImportUtil.ConnectToQuickBooks():: An error occurred while connecting to QB company file '" + companyFile + "'. Exception Message: ", ex);
            }

            // Each failure status shows one user message; any status not listed here reports
            // nothing and is returned as it is.
            switch (connectStatus)
            {
                case QBConnectStatus.CompanyFileMismatch:
                    QBImportUtil.ReportError("We are not able to connect to QuickBooks because another company file is open.\n\nClose the company file in QuickBooks and continue import.");
                    break;
                case QBConnectStatus.MultipleInstances:
                    QBImportUtil.ReportError("We are not able to connect to QuickBooks because multiple instances of QuickBooks are running.\n\nClose one of the instances and continue import.");
                    break;
                case QBConnectStatus.PopupWindowOpen:
                    QBImportUtil.ReportError("We are not able to connect to QuickBooks because a popup window is open in QuickBooks.\n\nClose the popup window in QuickBooks and continue import.");
                    break;
                case QBConnectStatus.PasswordWindowOpen:
                    QBImportUtil.ReportError("We are not able to access this company file because we cannot login to the file automatically.\n\nIf the file is password-protected, enter the password in the password window. Otherwise open the company file in QuickBooks and try again.");
                    break;
                case QBConnectStatus.SynonymsFileNotFound:
                    // The synonyms path is shown when the connector has a finder; otherwise the
                    // message names an empty path.
                    string synonymPath = qbConnector.TaxLineSynonymFinder != null ? qbConnector.TaxLineSynonymFinder.SynonymsFilePath : String.Empty;
                    QBImportUtil.ReportError("Cannot read the synonyms file '" + synonymPath + "'. Make sure the file exists in the above location and is not being accessed by any other program.");
                    break;
                case QBConnectStatus.ConnectionFailed:
                case QBConnectStatus.Undefined:
                    QBImportUtil.ReportError("We're unable to import your information. \n\nLet's try that again. Make sure you selected the correct company file and open the file in QuickBooks at least one time on this computer. If that doesn't work, we'll help you enter your info manually so you can keep working on your taxes.");
                    break;
            }

            return connectStatus;
        }
        //Initializes the current import context for use. This call is important, to be placed before the start of import, so that
        //different imports do not interfear with each others context.
        public void InitializeContext()
        {
            // Replaces the context outright, discarding any importables, results or target from
            // the previous import, and lets the interop fill in its parameters.
            this.ImportContext = new ImportContext();
            Factory.Ioc.Resolve<IImportInterop>().InitializeImportParameters(this.ImportContext);

            //Extremely Hacky but Short term to set the Import Types for Mint
            if (this.ImportContext.SelectedSourceID == "Mint")
            {
                // That source id overrides whatever ImportType the interop set.
                this.ImportContext.ImportType = ImportSourceType.APP_MINT;
            }

            // ImportableIDList always starts empty for the new import.
            this.ImportContext.ImportableIDList = new List<string>();
        }

        public string GetWritableImportPath()
        {
            string importPath = string.Empty;
            // Returns an empty path when partner import is disabled or no path is configured. A
            // failure to create the directory is logged as a warning, and the configured path is
            // still returned.
            if (ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.EnablePartnerImport", false))
            {
                try
                {
                    importPath = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString("Intuit.Dalvevik.Wte.Service.Import.PartnerPath", string.Empty);
                    if (!string.IsNullOrEmpty(importPath))
                    {
                        if (!Directory.Exists(importPath))
                            Directory.CreateDirectory(importPath);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance().Warn(ex);
                }
            }

            return importPath;
        }

        #region - IImportService interface implementation -

        public IImportDebugConfiguration DebugConfiguration
        {
            // Null until InitializeImport has run on this instance.
            get { return myDebugConfiguration; }
        }

        /// <summary>
        /// Backed by a static field, so the value is shared by all instances and reset by each
        /// constructor.
        /// </summary>
        public bool UseLeadByQuickBooks
        {
            get
            {
                return myUseLeadByQuickBooks;
            }
            set
            {
                myUseLeadByQuickBooks = value;
            }
        }

        #endregion
    }
}
