// Stand-in for the native engine's import interop (IntuitTaxInterop.ImportInterop), a host that can't be had: it has no partner database, parsers or institution registry, so no source offers data; it keeps the imported-data store and the web player's import list in memory and loads converted forms (FormML) into the return.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace IntuitTaxInterop
{
    public class ImportInterop : IImportInterop
    {
        private static ImportInterop sInstance;
        private readonly List<ImportSourceAccounts> mySources = new List<ImportSourceAccounts>();
        private string myDasData = string.Empty;
        private string myFuegoImportData = string.Empty;

        public static IImportInterop Instance()
        {
            return sInstance ?? (sInstance = new ImportInterop());
        }

        public IImportService ImportService { get; set; }
        public IList<ImportSourceAccounts> ImportSourceAccountList { get { return new List<ImportSourceAccounts>(mySources); } }

        public void Initialize(string partnerDbPath, string[] importSources) { }
        public void InitializeImportParameters(ImportContext importContext) { }
        public bool InitializeFIImport(string fiRegistrySummaryResponse) { return false; }
        public bool InitializeMintImport(ImportContext importContext, string tempFiInfo) { return false; }
        public bool InitializeQBImport(IQBConnector connector) { return connector != null && connector.IsConnectionOpen; }
        public ParseResults ParseStream(string stream, ImportContext importContext) { return new ParseResults { Success = false, StatusMessage = "No parser for this source." }; }

        public ImportResults Import(ImportContext importContext, out string status, bool isFuegoImport)
        {
            status = string.Empty;
            return ImportResults.Failed;
        }

        public OfxRequest GenerateOfxRequest(ImportContext importContext) { return new OfxRequest { Request = string.Empty, TransactionId = importContext.TransactionId }; }
        public void DeleteSource(ImportSourceAccounts sourceAccount) { mySources.Remove(sourceAccount); }

        public void DeleteImportable(int sourceIndex, int instanceIndex)
        {
            ImportSourceAccounts source = mySources.FirstOrDefault(s => s.Index == sourceIndex);
            if (source != null && source.ImportableInstanceRefList != null)
                source.ImportableInstanceRefList.RemoveAll(i => i.Index == instanceIndex);
        }

        public ImportDataAquisistionInfo GetDataAquisistionScreenData(string selectedSourceId) { return null; }
        public IList<FIRegistrySummaryInfo> GetFIRegistrySummaryInfoList(string fiRegistrySummaryResponse) { return new List<FIRegistrySummaryInfo>(); }
        public FIRegistryDetailInfo GetFIRegistryDetailInfo(string fiId, string fiRegistrySummaryResponse, string fiRegistryDetailResponse) { return null; }
        public bool ShowDocAvailability(ImportContext importContext) { return false; }
        public IList<FIDocAvailData> GetUnavailibleDocsList(ImportContext importContext) { return new List<FIDocAvailData>(); }
        public IList<FIDocAvailData> GetDocsList(string fid) { return new List<FIDocAvailData>(); }
        public string GetQuickenDataFileName() { return string.Empty; }
        public bool IsQuickenRunning() { return false; }
        public string GetTXFAccountingSource(string file) { return string.Empty; }
        public bool verifyPartnerSig(string path) { return false; }

        public bool GetFuegoImportData(out string importData)
        {
            importData = myFuegoImportData;
            return true;
        }

        public bool SetFuegoImportData(string importData)
        {
            myFuegoImportData = importData ?? string.Empty;
            return true;
        }

        public bool FormAddressforUUID(string formId, string uuid, out string formAddress)
        {
            formAddress = null;
            return false;
        }

        public string getFormsetUUID() { return string.Empty; }
        public int getNumberOfTransaction() { return 0; }
        public bool IsMyTaxFolder(string selectedSourceId) { return false; }
        public Dictionary<string, string> GetSourceByType(ImportSourceType sourceType, IList<string> idoList = null) { return new Dictionary<string, string>(); }
        public XElement GetImportSourceInfo(ActiveGroupContext groupContext, string amount) { return null; }
        public IList<BusinessInfoImportMapping> GetBusinessInfoImportMappings() { return new List<BusinessInfoImportMapping>(); }
        public List<ImportData> GetImportableDetail(int importableIndex) { return new List<ImportData>(); }
        public List<ImportData> GetFDPImportableDetail(int importableIndex) { return new List<ImportData>(); }
        public string GetOrchestationRequestBody(List<ImportableItem> importableList) { return "<doOrchestration />"; }

        /// <summary>
        /// Loads each answered form (code 200) into the return and lists it, as the imported-data
        /// store keeps it, under one Source of the account.
        /// </summary>
        public bool ParseOrchestationResponseBody(string response, out string persistedResponse, ImportResponseData responseData, string fiName, string sourceId, string accountId)
        {
            persistedResponse = string.Empty;
            XElement answer;
            try
            {
                answer = XElement.Parse(response);
            }
            catch (XmlException)
            {
                return false;
            }

            var source = new XElement("Source", new XAttribute("displayName", fiName ?? string.Empty), new XAttribute("sourceID", sourceId ?? string.Empty), new XAttribute("accountID", accountId ?? string.Empty));
            ITaxDataModelService taxData = Ioc.TryResolve<ITaxDataModelService>();
            foreach (XElement item in answer.DescendantsAndSelf("response").Where(r => (string)r.Element("responseCode") == "200"))
            {
                foreach (XElement formML in item.Descendants("FormML"))
                {
                    if (taxData != null)
                        taxData.SetFormML(formML.ToString());
                    foreach (XElement form in formML.Descendants("Form"))
                    {
                        string uuid = (string)form.Attribute("uuid") ?? string.Empty;
                        responseData.ImportResponseList.Add(new ImportResponseItem { docUuid = uuid, importStatus = "200" });
                        source.Add(new XElement("document", new XAttribute("uuid", uuid), new XAttribute("type", (string)form.Attribute("id")),
                            new XAttribute("summaryDescription", (string)form.Attribute("id")), new XAttribute("summaryAmount", "0")));
                    }
                }
            }

            if (!source.HasElements)
                return false;
            persistedResponse = source.ToString(SaveOptions.DisableFormatting);
            return true;
        }

        public string GetOrchestationDeleteRequestBody(string importData, IList<string> docUUIDs)
        {
            return new XElement("doOrchestration", docUUIDs.Select(uuid => new XElement("request", new XAttribute("uuid", uuid), new XElement("method", "DELETE")))).ToString();
        }

        public bool ParseDeleteResponseBody(string response, ImportResponseData responseData)
        {
            try
            {
                foreach (XElement item in XElement.Parse(response).DescendantsAndSelf("response"))
                    responseData.ImportResponseList.Add(new ImportResponseItem { docUuid = (string)item.Attribute("uuid"), importStatus = (string)item.Element("responseCode") });
            }
            catch (XmlException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The orchestration request that writes the extracted form data (its e-file XML) to the
        /// return; empty when the data is no XML.
        /// </summary>
        public string ParseResponseStream(string responseXml, string templateXml, string importName)
        {
            try
            {
                XElement.Parse(responseXml);
            }
            catch (XmlException)
            {
                return string.Empty;
            }

            return "<doOrchestration><request uuid=\"" + System.Guid.NewGuid() + "\"><method>PUT</method><content><![CDATA[<returns><Return><ReturnData>" +
                   responseXml + "</ReturnData></Return></returns>]]></content></request></doOrchestration>";
        }

        public void SetAutoImportData(string accountInfo, string firstName, string lastName, string ein, string wages) { }

        public bool GetFDPImportDASData(out string data)
        {
            data = myDasData;
            return true;
        }

        public bool SetFDPImportDASData(string data)
        {
            myDasData = data ?? string.Empty;
            return true;
        }
    }
}
