using System;
using System.Collections.Generic;
using System.Security;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;

namespace Intuit.Dalvevik.Wte.Service.Import
{
  /// <summary>
  /// Imports tax data from institutions, files, PDFs and accounting files into the return.
  /// </summary>
  public interface IImportService
  {
    ImportStartType ImportStartingType { get; set; }
    string ImportSummaryForm { get; set; }
    string ImportSummaryField { get; set; }
    ImportContext ImportContext { get; set; }
    LeadByQBContext LeadByQBContext { get; }
    string EINFromInterview { get; set; }
    string Import1099TypeFromInterview { get; set; }
    bool IsFuegoImport { get; set; }
    ImportSourceType ImportType { get; set; }
    IQBConnector QBConnector { get; set; }
    string QuickBooksFileName { get; set; }
    AccountingMethod QBAccountingBasis { set; }
    IList<ImportSourceAccounts> ImportSourceAccountList { get; }
    IImportDebugConfiguration DebugConfiguration { get; }
    bool UseLeadByQuickBooks { get; }

    void InitializeImport(bool updateFIInfo);
    void StartImport(ImportStartType type);
    void ImportBusinessInfo();
    ParseResults ParseStream(string stream);
    ImportResults Import();
    OfxRequest GenerateOfxRequest();
    string GetResponse(ImportRequestType requestType, string request, string queryParameters, SecureString authSSN, string testUrl, string recaptchaResponse = "");
    void DeleteSource(ImportSourceAccounts sourceAccount);
    void DeleteImportable(int sourceIndex, int instanceIndex);
    bool InitializeMintImport(string tempFiInfo);
    string GetTXFAccountingSource(string file);
    ImportDataAquisistionInfo GetDataAquisistionScreenData();
    bool InitializeFIImport(string fiRegistrySummaryResponse);
    string GetFIResgistryDetailResponse(string fiId);
    IList<FIRegistrySummaryInfo> GetFIRegistrySummaryInfoList();
    FIRegistrySummaryInfo GetFIRegistrySummaryInfo(string fiId);
    FIRegistryDetailInfo GetFIRegistryDetailInfo(string fiId);
    bool ShowDocAvailability();
    IList<FIDocAvailData> GetUnavailibleDocsList();
    IList<FIDocAvailData> GetDocsList(string fid);
    void SetImportStatus(string importStatus);
    bool ImportPDF(string fileName);
    CollisionResolution ManagedResolveFieldCollision(string importableDescription, string importableAmount, string valueDescription, string importValue, string existingFieldValue);
    CollisionResolution ManagedResolveTableCollision(string importableDescription, string importableAmount, IList<string> formOrTableNameList);
    bool verifyPartnerSig(string path);
    ImportDetail GetImportableDetail(int importableListIndex);
    bool CanDoQuickenImport();
    string GetQuickenDataFileName();
    bool IsQuickenRunning();
    bool InitializeQBImport(ConnectorType connectorType);
    QBConnectStatus ConnectToQuickBooks(IQBConnector qbConnector, string companyFile);
    void InitializeContext();
    string GetWritableImportPath();
  }

  public enum ImportStartType
  {
    None,
    Accounting,
    Payroll,
    ItsDeductible
  }

  [Flags]
  public enum ImportSourceType
  {
    General = 0,
    BANK = 1,
    BROKER = 2,
    Payroll = 4,
    Accounting = 8,
    Mint = 16,
    OnlineAdvisor = 32,
    RealEstate = 64,
    TaxableEvents = 128,
    PostalInfo = 256,
    ErrorReport = 512,
    Other = 1024,
    APP_W2 = 2048,
    APP_MINT = 4096,
    APP_ACCOUNTINGSOURCE = 8192
  }

  public enum ImportRequestType
  {
    Ofx,
    FIList,
    GetCheckSum,
    GetFIInfoDetail,
    GetFIInfoFile,
    GetFIInfoSummary,
    GetFIInfoSummaryCheckSum,
    GetXmlResponse,
    RecaptchaDetail,
    RegistryFiDetail,
    RegistryFiInfo,
    ReportDataServicesGetVendorInfo,
    ReportDataServicesGetVendorInfoForEIN,
    ReportDataServicesMintTokenSecure,
    ReportDataServicesPDFRequest,
    ReportDataServicesRegistryFIIndividualSummary,
    ReportTISGetEinLookupResponse,
    ReportTISGetFiResponse,
    EinLookup = ReportTISGetEinLookupResponse
  }

  /// <summary>
  /// What the user chose when imported data meets data already on the return.
  /// </summary>
  public enum CollisionResolution
  {
    Add,
    Replace,
    Skip,
    Cancel
  }

  /// <summary>
  /// The state of the import in progress.
  /// </summary>
  public class ImportContext
  {
    public ImportContext()
    {
      ImportableIDList = new List<string>();
      ImportErrorList = new List<string>();
    }

    public string SelectedSourceID { get; set; }
    public ImportSourceType ImportType { get; set; }
    public List<string> ImportableIDList { get; set; }
    public List<string> ImportErrorList { get; set; }
    public bool FromInterview { get; set; }
    public bool ImportToTarget { get; set; }
    public bool IsFDPImport { get; set; }
    public bool MFANeeded { get; set; }
    public MFA.Response.MFACHALLENGE MFAChallenge { get; set; }
    public bool InterviewHideDataAquisitionScreen { get; set; }
    public bool InterviewHideDataReconciliationScreen { get; set; }
    public string FIName { get; set; }
    public string AccID { get; set; }
    public string TransactionId { get; set; }
    public string SessionCookie { get; set; }
    public ImportResults ImportResults { get; set; }
    public List<ImportableItem> ImportableUIList { get; set; } = new List<ImportableItem>();
    public Target ImportTarget { get; set; }
    public Import.ViewModel.ImportMetrix ImportMetrix { get; set; } = new Import.ViewModel.ImportMetrix();
    public MintContext Mint { get; set; } = new MintContext();
  }

  /// <summary>
  /// The budgeting service's accounts an import goes through, one source after the other.
  /// </summary>
  public class MintContext
  {
    public Dictionary<string, string> sourceIDs { get; set; } = new Dictionary<string, string>();
    public int currentSourceIndex { get; set; }
  }

  /// <summary>
  /// An item of the parsed import that the user can check, with the form copies it may go to.
  /// </summary>
  public class ImportableItem
  {
    public int Index { get; set; }
    public string Description { get; set; }
    public string Amount { get; set; }
    public bool Checked { get; set; }
    public bool HasMultipleCopyTarget { get; set; }
    public List<Target> PotentialTargets { get; set; }
    public int UserSelectedTargetIndex { get; set; }
  }

  /// <summary>
  /// A form copy that imported data can be written to.
  /// </summary>
  public class Target
  {
    public int Index { get; set; }
    public string FormID { get; set; }
    public string UUID { get; set; }
    public string FormName { get; set; }
    public bool AlreadyImported { get; set; }
  }

  /// <summary>
  /// The orchestration service's answer per imported document.
  /// </summary>
  public class ImportResponseData
  {
    public List<ImportResponseItem> ImportResponseList { get; set; } = new List<ImportResponseItem>();
  }

  /// <summary>
  /// One document's status in an orchestration answer.
  /// </summary>
  public class ImportResponseItem
  {
    public string docUuid { get; set; }
    public string importStatus { get; set; }
  }

  /// <summary>
  /// The accounting file and company chosen to fill a business return from.
  /// </summary>
  public class LeadByQBContext
  {
    public CompanyInfo SelectedCompanyInfo { get; set; }
    public IList<ImportableBusinessInfoItem> QBImportableItems { get; set; }
    public string ScreensVisited { get; set; }
  }

  /// <summary>
  /// A company detail of the accounting file and the form field it fills.
  /// </summary>
  public class ImportableBusinessInfoItem
  {
    public string Value { get; set; }
    public TaxDataModel.FormFieldAddress TargetAddress { get; set; }
    public string Description { get; set; }
    public string AdditionalInfo { get; set; }
  }

  /// <summary>
  /// The engine's map from a tag of the accounting file's company record to a form field.
  /// </summary>
  public class BusinessInfoImportMapping
  {
    public string Tag { get; set; }
    public string FormID { get; set; }
    public string FieldID { get; set; }
  }

  /// <summary>
  /// The outcome of reading an import file.
  /// </summary>
  public class ParseResults
  {
    public bool Success { get; set; }
    public bool AuthError { get; set; }
    public string StatusMessage { get; set; }
  }

  /// <summary>
  /// The outcome of an import (the screens and the service name the same outcomes differently).
  /// </summary>
  public enum ImportResults
  {
    Success,
    Failed,
    ImportBlocked,
    ImportComplete = Success,
    ImportFailed = Failed,
    Fail = Failed
  }

  /// <summary>
  /// A source (institution account or file) data was imported from.
  /// </summary>
  public class ImportSourceAccounts : ImportData
  {
    public string AccID { get; set; }
    public string FIName { get; set; }
    public string FileName { get; set; }
    public string FileType { get; set; }
    public bool IsFDPImport { get; set; }
    public List<ImportableInstanceRefs> ImportableInstanceRefList { get; set; }
  }

  /// <summary>
  /// An imported row the user can check for removal: a source account or one of its importables.
  /// </summary>
  public class ImportData
  {
    public int Index { get; set; }
    public string Description { get; set; }
    public string Value { get; set; }
    public bool Checked { get; set; }
  }

  /// <summary>
  /// One item imported from a source account.
  /// </summary>
  public class ImportableInstanceRefs : ImportData
  {
    public string ImportableID { get; set; }
    public string uuid { get; set; }
    public string Category { get; set; }
    public string Amount { get; set; }
    public ImportSourceAccounts ParentSourceAccount { get; set; }
  }

  /// <summary>
  /// An institution or file source offered for import.
  /// </summary>
  public class ImportableFiSource
  {
    public int Index { get; set; }
    public string Key { get; set; }
    public string Description { get; set; }
  }

  /// <summary>
  /// An OFX request and its transaction id.
  /// </summary>
  public class OfxRequest
  {
    public string Request { get; set; }
    public string TransactionId { get; set; }
  }

  /// <summary>
  /// What the data acquisition screen shows for an institution.
  /// </summary>
  public class ImportDataAquisistionInfo
  {
    public string Logo { get; set; }
    public string FileInfoName { get; set; }
  }

  /// <summary>
  /// An institution of the registry summary.
  /// </summary>
  public class FIRegistrySummaryInfo
  {
    public string FIId { get; set; }
    public string Name { get; set; }
  }

  /// <summary>
  /// An institution's registry details.
  /// </summary>
  public class FIRegistryDetailInfo
  {
    public string FIId { get; set; }
    public string Name { get; set; }
    public string Url { get; set; }
  }

  /// <summary>
  /// When an institution's documents are available.
  /// </summary>
  public class FIDocAvailData
  {
    public string DocumentType { get; set; }
    public string AvailabilityDate { get; set; }
    public string PartialAvailDate { get; set; }
    public string FullAvailDate { get; set; }
  }

  /// <summary>
  /// One imported item with its position in the list.
  /// </summary>
  public class ImportDetail
  {
    public string Description { get; set; }
    public string Value { get; set; }
    public List<ImportData> ImportDetailsList { get; set; }
    public bool HasNextImportable { get; set; }
    public bool HasPreviousImportable { get; set; }
  }

  /// <summary>
  /// Switches of the import for testing.
  /// </summary>
  public interface IImportDebugConfiguration
  {
    bool IsSpecifyOfxFileAsResponse { get; set; }
    bool IsWriteResponseToFile { get; set; }
    bool IsFIIInfoUpdateEnabled { get; set; }
    bool IsForceAddUnavialableDocument { get; set; }
    bool IsForceAllDocumentsToBeUnavailable { get; }
    string TemporaryFilesFolder { get; }
    bool IsPayrollProvideAddedToFIList { get; set; }
    bool IsSkipDocAvailCheck { get; set; }
    bool UseNewFIImport { get; }
    bool DisableRSSFIRequest { get; set; }
    bool EnableRSSReviewRecommendationFIRequest { get; set; }
    bool GenerateInvalidRSSSession { get; set; }
  }
}
