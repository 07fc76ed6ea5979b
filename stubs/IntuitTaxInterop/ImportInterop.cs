// Stand-in for the native engine's import interop (IntuitTaxInterop.ImportInterop), a host that can't be had: it has no partner database, so no source is offered by type; its institution registry starts empty and holds what a caller adds; it reads TXF files (their records become the importable items; an import writes each checked one to the return under its tax line reference, form TXF, field N<reference>, as no tax line map ships, and records the file as an import source, which removal lists and takes back); it keeps the imported-data store and the web player's import list in memory and loads converted forms (FormML) into the return.
using System;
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
        private readonly List<FIRegistryDetailInfo> myInstitutions = new List<FIRegistryDetailInfo>();
        private readonly Dictionary<string, string> myLogos = new Dictionary<string, string>();
        private List<List<string>> myParsedRecords = new List<List<string>>();
        private string myParsedSource = string.Empty;
        private int myNextSourceIndex;
        private string myDasData = string.Empty;
        private string myFuegoImportData = string.Empty;

        public static IImportInterop Instance()
        {
            return sInstance ?? (sInstance = new ImportInterop());
        }

        /// <summary>Adds an institution, with the address of its logo, to the registry.</summary>
        public void AddInstitution(string fiId, string name, string url, string logo)
        {
            myInstitutions.Add(new FIRegistryDetailInfo { FIId = fiId, Name = name, Url = url });
            myLogos[fiId] = logo;
        }

        /// <summary>
        /// The records of a TXF file, the header first, each the list of its lines (a record ends
        /// with a "^" line); null when the text is no TXF (it begins with no "V" version line).
        /// </summary>
        private static List<List<string>> TxfRecords(string text)
        {
            string[] lines = (text ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0 || !lines[0].StartsWith("V", StringComparison.Ordinal))
                return null;
            var records = new List<List<string>> { new List<string>() };
            foreach (string line in lines)
            {
                if (line.Trim() == "^")
                    records.Add(new List<string>());
                else
                    records[records.Count - 1].Add(line);
            }

            records.RemoveAll(r => r.Count == 0);
            return records;
        }

        /// <summary>The text after the letter of a record's first line of that kind; null when it has none.</summary>
        private static string TxfValue(List<string> record, char kind)
        {
            string line = record.FirstOrDefault(l => l[0] == kind);
            return line == null ? null : line.Substring(1).Trim();
        }

        public IImportService ImportService { get; set; }
        public IList<ImportSourceAccounts> ImportSourceAccountList { get { return new List<ImportSourceAccounts>(mySources); } }

        public void Initialize(string partnerDbPath, string[] importSources) { }
        public void InitializeImportParameters(ImportContext importContext) { }
        public bool InitializeFIImport(string fiRegistrySummaryResponse) { return false; }
        public bool InitializeMintImport(ImportContext importContext, string tempFiInfo) { return false; }
        public bool InitializeQBImport(IQBConnector connector) { return connector != null && connector.IsConnectionOpen; }
        /// <summary>
        /// Reads a TXF file: each record with a tax line reference ("N" line) becomes an importable
        /// item, described by its "P" line (else its reference) with its first "$" amount.
        /// </summary>
        public ParseResults ParseStream(string stream, ImportContext importContext)
        {
            List<List<string>> records = TxfRecords(stream);
            if (records == null)
                return new ParseResults { Success = false, StatusMessage = "No parser for this source." };
            myParsedSource = TxfValue(records[0], 'A') ?? string.Empty;
            myParsedRecords = records.Skip(1).Where(r => TxfValue(r, 'N') != null).ToList();
            importContext.ImportableUIList = myParsedRecords.Select((r, i) => new ImportableItem
            {
                Index = i,
                Description = TxfValue(r, 'P') ?? "N" + TxfValue(r, 'N'),
                Amount = (TxfValue(r, '$') ?? string.Empty).TrimStart('$')
            }).ToList();
            return new ParseResults { Success = myParsedRecords.Count > 0 };
        }

        /// <summary>
        /// Writes each checked item of the last file read to the return, in the first free copy of
        /// its tax line's field, and records the file ("TXF:" and its name) as an import source.
        /// </summary>
        public ImportResults Import(ImportContext importContext, out string status, bool isFuegoImport)
        {
            status = string.Empty;
            List<ImportableItem> chosen = importContext.ImportableUIList.Where(i => i.Checked && i.Index < myParsedRecords.Count).ToList();
            ITaxDataModelService taxData = Ioc.TryResolve<ITaxDataModelService>();
            if (chosen.Count == 0 || taxData == null)
                return ImportResults.Failed;
            var source = new ImportSourceAccounts { Index = myNextSourceIndex++, Description = "TXF:" + string.Join(",", importContext.ImportableIDList), FIName = myParsedSource, ImportableInstanceRefList = new List<ImportableInstanceRefs>() };
            foreach (ImportableItem item in chosen)
            {
                string field = "N" + TxfValue(myParsedRecords[item.Index], 'N');
                int copy = 0;
                while (!string.IsNullOrEmpty(taxData.GetFormFieldValue("TXF", field, copy)))
                    copy++;
                taxData.SetFormFieldValue("TXF", field, copy, item.Amount);
                source.ImportableInstanceRefList.Add(new ImportableInstanceRefs { Index = source.ImportableInstanceRefList.Count + 1, ImportableID = field, uuid = copy.ToString(), Description = item.Description + "^$" + item.Amount, ParentSourceAccount = source });
            }

            mySources.Add(source);
            return ImportResults.Success;
        }

        /// <summary>Clears the return's field that an imported item was written to.</summary>
        private static void Unload(ImportableInstanceRefs item)
        {
            int copy;
            ITaxDataModelService taxData = Ioc.TryResolve<ITaxDataModelService>();
            if (taxData != null && int.TryParse(item.uuid, out copy))
                taxData.SetFormFieldValue("TXF", item.ImportableID, copy, string.Empty);
        }

        public OfxRequest GenerateOfxRequest(ImportContext importContext) { return new OfxRequest { Request = string.Empty, TransactionId = importContext.TransactionId }; }
        public void DeleteSource(ImportSourceAccounts sourceAccount)
        {
            if (mySources.Remove(sourceAccount))
                sourceAccount.ImportableInstanceRefList.ForEach(Unload);
        }

        public void DeleteImportable(int sourceIndex, int instanceIndex)
        {
            ImportSourceAccounts source = mySources.FirstOrDefault(s => s.Index == sourceIndex);
            if (source != null && source.ImportableInstanceRefList != null)
            {
                source.ImportableInstanceRefList.Where(i => i.Index == instanceIndex).ToList().ForEach(Unload);
                source.ImportableInstanceRefList.RemoveAll(i => i.Index == instanceIndex);
            }
        }

        /// <summary>The registered institution's name and logo; null for one not registered.</summary>
        public ImportDataAquisistionInfo GetDataAquisistionScreenData(string selectedSourceId)
        {
            FIRegistryDetailInfo institution = myInstitutions.FirstOrDefault(i => i.FIId == selectedSourceId);
            return institution == null ? null : new ImportDataAquisistionInfo { FileInfoName = institution.Name, Logo = myLogos[institution.FIId] };
        }

        public IList<FIRegistrySummaryInfo> GetFIRegistrySummaryInfoList(string fiRegistrySummaryResponse)
        {
            return myInstitutions.Select(i => new FIRegistrySummaryInfo { FIId = i.FIId, Name = i.Name }).ToList();
        }

        public FIRegistryDetailInfo GetFIRegistryDetailInfo(string fiId, string fiRegistrySummaryResponse, string fiRegistryDetailResponse)
        {
            return myInstitutions.FirstOrDefault(i => i.FIId == fiId);
        }
        public bool ShowDocAvailability(ImportContext importContext) { return false; }
        public IList<FIDocAvailData> GetUnavailibleDocsList(ImportContext importContext) { return new List<FIDocAvailData>(); }
        public IList<FIDocAvailData> GetDocsList(string fid) { return new List<FIDocAvailData>(); }
        public string GetQuickenDataFileName() { return string.Empty; }
        public bool IsQuickenRunning() { return false; }
        /// <summary>The accounting program that wrote the TXF file (its header's "A" line); empty for no TXF.</summary>
        public string GetTXFAccountingSource(string file)
        {
            List<List<string>> records = TxfRecords(file);
            return records == null ? string.Empty : TxfValue(records[0], 'A') ?? string.Empty;
        }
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
