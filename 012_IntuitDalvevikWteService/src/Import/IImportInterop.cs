/*
 * Declares the calls an import service makes into the engine: setting up sources and parameters,
 * starting an institution, budgeting-service or accounting-file import, parsing a response,
 * running the import, and afterwards listing, detailing or deleting what was imported. Most calls
 * take the ImportContext that holds the import in progress. IImportService declares several
 * matching methods, such as ParseStream, Import and GenerateOfxRequest, without that argument. The
 * ImportService property refers back to a service.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;

namespace Intuit.Dalvevik.Wte.Service.Import
{
  /// <summary>
  /// The engine's side of an import: sources, parsing, the imported items and their data on the
  /// return.
  /// </summary>
  public interface IImportInterop
  {
    void Initialize(string partnerDbPath, string[] importSources);
    void InitializeImportParameters(ImportContext importContext);
    bool InitializeFIImport(string fiRegistrySummaryResponse);
    bool InitializeMintImport(ImportContext importContext, string tempFiInfo);
    bool InitializeQBImport(IQBConnector connector);
    ParseResults ParseStream(string stream, ImportContext importContext);
    /// <summary>
    /// ImportResults gives one outcome several names, so ImportComplete equals Success and
    /// ImportFailed and Fail equal Failed.
    /// </summary>
    ImportResults Import(ImportContext importContext, out string status, bool isFuegoImport);
    OfxRequest GenerateOfxRequest(ImportContext importContext);
    void DeleteSource(ImportSourceAccounts sourceAccount);
    void DeleteImportable(int sourceIndex, int instanceIndex);
    ImportDataAquisistionInfo GetDataAquisistionScreenData(string selectedSourceId);
    IList<FIRegistrySummaryInfo> GetFIRegistrySummaryInfoList(string fiRegistrySummaryResponse);
    /// <summary>
    /// Takes the registry summary and detail responses as text, so both must be fetched before this
    /// call.
    /// </summary>
    FIRegistryDetailInfo GetFIRegistryDetailInfo(string fiId, string fiRegistrySummaryResponse, string fiRegistryDetailResponse);
    bool ShowDocAvailability(ImportContext importContext);
    IList<FIDocAvailData> GetUnavailibleDocsList(ImportContext importContext);
    IList<FIDocAvailData> GetDocsList(string fid);
    string GetQuickenDataFileName();
    bool IsQuickenRunning();
    string GetTXFAccountingSource(string file);
    bool verifyPartnerSig(string path);
    bool GetFuegoImportData(out string importData);
    bool SetFuegoImportData(string importData);
    /// <summary>
    /// Target holds a form copy's FormID and UUID, the two inputs this lookup takes; the address
    /// comes back through the out parameter.
    /// </summary>
    bool FormAddressforUUID(string formId, string uuid, out string formAddress);
    string getFormsetUUID();
    int getNumberOfTransaction();
    bool IsMyTaxFolder(string selectedSourceId);
    /// <summary>
    /// ImportSourceType is a flags enum, so sourceType can carry several kinds at once, for example
    /// BANK | BROKER is 3; idoList defaults to null.
    /// </summary>
    Dictionary<string, string> GetSourceByType(ImportSourceType sourceType, IList<string> idoList = null);
    IImportService ImportService { get; set; }
    IList<ImportSourceAccounts> ImportSourceAccountList { get; }
    XElement GetImportSourceInfo(ActiveGroupContext groupContext, string amount);
    IList<BusinessInfoImportMapping> GetBusinessInfoImportMappings();
    List<ImportData> GetImportableDetail(int importableIndex);
    List<ImportData> GetFDPImportableDetail(int importableIndex);
    string GetOrchestationRequestBody(List<ImportableItem> importableList);
    /// <summary>
    /// ParseOrchestationResponseBody and ParseDeleteResponseBody take an ImportResponseData whose
    /// list holds one status for each document UUID.
    /// </summary>
    bool ParseOrchestationResponseBody(string response, out string persistedResponse, ImportResponseData responseData, string fiName, string sourceId, string accountId);
    string GetOrchestationDeleteRequestBody(string importData, IList<string> docUUIDs);
    bool ParseDeleteResponseBody(string response, ImportResponseData responseData);
    bool GetFDPImportDASData(out string data);
    bool SetFDPImportDASData(string data);
    string ParseResponseStream(string responseXml, string templateXml, string importName);
    void SetAutoImportData(string accountInfo, string firstName, string lastName, string ein, string wages);
  }
}
