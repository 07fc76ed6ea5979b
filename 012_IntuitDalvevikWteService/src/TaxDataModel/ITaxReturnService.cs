using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// Lists saved and transferable returns and reads transfer figures from the active return.
  /// </summary>
  public interface ITaxReturnService
  {
    IList<ReturnInfo> GetExistingReturns();
    IList<ReturnInfo> TransferableReturns { get; }
    IList<ReturnInfo> TransferableBizReturns { get; }
    TaxFileFormat GetLatestTaxFileFormat();
    bool TransferReturn(string fileName);
    bool DeleteReturn(string fileName, string templateId);
    TransferReportData TransferReport { get; }
    YearToYearComparisonData YearToYearComparison { get; }
    bool HasFederalYearToYearTransfer { get; }
    bool IsUnnamedTaxFile { get; }
    string DirectoryPermissionError { get; set; }
    void StartScanForTransferableReturns(Action<ReturnInfo> callBack);
    void EndScanForTransferableReturns();
  }

  /// <summary>
  /// The file formats a return can be saved in.
  /// </summary>
  public enum TaxFileFormat
  {
    Unknown,
    BinaryFormat,
    SOAPServicesCurrentFormat
  }

  /// <summary>
  /// The formats a return document can be written in.
  /// </summary>
  public enum TaxDocumentFormat
  {
    Xml,
    TaxML,
    Pdf,
    Native
  }

  /// <summary>
  /// Figures of the active return shown on the transfer report.
  /// </summary>
  public class TransferReportData
  {
    public string TaxPayerFirstName { get; set; }
    public string TaxPayerLastName { get; set; }
    public string TaxPayerMiddleInitial { get; set; }
    public string TaxPayerSuffix { get; set; }
    public string SpouseFirstName { get; set; }
    public string SpouseLastName { get; set; }
    public string SpouseMiddleInitial { get; set; }
    public string SpouseSuffix { get; set; }
    public string Address { get; set; }
    public string AdjustedGrossIncome { get; set; }
    public string CityStateZip { get; set; }
    public string Credits { get; set; }
    public string DeductionsTaken { get; set; }
    public string EmailAddress { get; set; }
    public string FederalRebates { get; set; }
    public string FederalRefund { get; set; }
    public string FederalBalanceDue { get; set; }
    public string FilingMethod { get; set; }
    public string FilingStatus { get; set; }
    public string FormsEnteredOrImported { get; set; }
    public string Name { get; set; }
    public string Phone { get; set; }
    public string StateRefund { get; set; }
    public string StateBalanceDue { get; set; }
    public string Dependents { get; set; }
  }

  /// <summary>
  /// Last year's and this year's figures of the active return.
  /// </summary>
  public class YearToYearComparisonData
  {
    public string LastYearDeduction { get; set; }
    public string ThisYearDeduction { get; set; }
    public string LastYearIncome { get; set; }
    public string ThisYearIncome { get; set; }
    public string LastYearTax { get; set; }
    public string ThisYearTax { get; set; }
    public string LastYearWithHolding { get; set; }
    public string ThisYearWithHolding { get; set; }
    public string PrevYearDataExists { get; set; }
  }
}
