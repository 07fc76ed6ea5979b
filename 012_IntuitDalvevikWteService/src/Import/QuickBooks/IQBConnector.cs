using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
  /// <summary>
  /// A way into the accounting file: its company, accounts and reports.
  /// </summary>
  public interface IQBConnector
  {
    ConnectorType ConnectorType { get; }
    bool IsConnectionOpen { get; }
    CompanyInfo CurrentCompanyInfo { get; }
    string QBVersionInfo { get; }
    IList<Account> Accounts { get; set; }
    QueryParams QBQueryParams { get; set; }
    ITaxLineSynonymFinder TaxLineSynonymFinder { get; set; }
    bool WillImportBalanceSheet { get; set; }
    bool CanUpdateTaxLines { get; }
    QBConnectStatus CanConnect();
    QBConnectStatus Connect(string companyFile);
    void Disconnect();
    List<CompanyInfo> GetCompanies();
    void LaunchQuickBooks();
    List<Account> GetPAndLReportAccounts(DateTime startDate, DateTime endDate, AccountingMethod accountingMethod);
    List<Account> GetBalanceSheetReportAccounts(DateTime asOfDate, AccountingMethod accountingMethod);
    List<Account> GetChartOfAccounts();
    bool UpdateAccounts();
  }

  /// <summary>
  /// Finds the tax lines that fit an account, from the synonym table.
  /// </summary>
  public interface ITaxLineSynonymFinder
  {
    string SynonymsFilePath { get; set; }
    bool CanLoadSynonyms();
    bool LoadSynonyms();
    TaxLine GetTaxLine(int taxLineID, QBAccountType accountType, string formsetID);
    List<TaxLine> GetAllTaxLines(string formsetID);
    List<TaxLine> GetSynonymTaxLines(Account account, string formsetID);
  }

  public enum ConnectorType
  {
    None,
    QBSDK,
    QBONLINESDK,
    IPPSDK,
    QBTEST,
    ipp,
    qbo,
    test
  }

  public enum QBConnectStatus
  {
    Undefined,
    Success,
    Connected,
    ConnectionFailed,
    CannotConnectToQuickBooks,
    CompanyFileMismatch,
    DllNotRegistered,
    ImportInterruptedSoRefreshingQBSession,
    InValidSynonymFilePath,
    MultipleInstances,
    NoCompanyFileSelected,
    PasswordWindowOpen,
    PopupWindowOpen,
    QBNotInstalled,
    QBVersionOutOfSyncWithReqXmlVersion,
    SynonymsFileNotFound
  }

  /// <summary>
  /// How an account's amount is split between tax lines.
  /// </summary>
  public enum AccountSplitType
  {
    None,
    Insurance,
    Meals,
    Taxes,
    HomeSplit,
    MealsSplit,
    VehicleSplit
  }

  public enum AccountingMethod
  {
    Accrual,
    Cash
  }

  public enum QBAccountType
  {
    Undefined,
    Unknown,
    Income,
    CostOfGoodsSold,
    Expense,
    CurrentAsset,
    FixedAsset,
    OtherAsset,
    CurrentLiability,
    LongtermLiability,
    OtherLiability,
    Equity,
    OwnersEquity
  }

  /// <summary>
  /// A tax line of a form set.
  /// </summary>
  public class TaxLine
  {
    public int ID { get; set; }
    public string Name { get; set; }
  }

  /// <summary>
  /// A row of the synonym table: an account type, its key words and its tax line per form set.
  /// </summary>
  public class TaxLineSynonymRow
  {
    public TaxLineSynonymRow()
    {
      KeyWords = new List<string>();
      TaxLineIDList = new Dictionary<string, int>();
    }

    public string Name { get; set; }
    public QBAccountType AccountType { get; set; }
    public List<string> KeyWords { get; set; }
    public Dictionary<string, int> TaxLineIDList { get; set; }
  }

  /// <summary>
  /// An account of the accounting file with its balance and tax line.
  /// </summary>
  public class Account
  {
    public string Name { get; set; }
    public string FullName { get; set; }
    public string Description { get; set; }
    public QBAccountType Type { get; set; }
    public TaxLine TaxLine { get; set; }
    public double Amount { get; set; }
    public int SplitOrder { get; set; }
    public AccountSplitType PendingSplitType { get; set; }
    public bool TLAWasDoneInTurboTax { get; set; }
    public string ListID { get; set; }
    public string Number { get; set; }
    public bool IsActive { get; set; }
    public List<Account> RelatedAccounts { get; set; }
  }

  /// <summary>
  /// The company of an accounting file.
  /// </summary>
  public class CompanyInfo
  {
    public string FilePath { get; set; }
    public string FileName { get; set; }
    public string FileLocation { get; set; }
    public string DisplayName { get; set; }
    public string CompanyName { get; set; }
    public string CompanyLegalName { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string ZipCode { get; set; }
    public string Phone { get; set; }
    public string Fax { get; set; }
    public string EMail { get; set; }
    public string EIN { get; set; }
    public string TaxForm { get; set; }
    public int FirstMonthIncomeTaxYear { get; set; }
    public AccountingMethod AccountingBasis { get; set; }
  }

  /// <summary>
  /// The period and basis of the reports asked for.
  /// </summary>
  public class QueryParams
  {
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public AccountingMethod AccountingMethod { get; set; }
    public int NextSplitOrder { get; set; }
    public int MaxSplitOrder { get; set; }
  }
}
