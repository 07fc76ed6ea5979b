using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// One line of the refund monitor: the federal return or a state's refund or tax due.
  /// </summary>
  public class RefundMonitorEntry
  {
    public bool IsFederal { get; set; }
    public bool IsResidentState { get; set; }
    public bool IsResetMonitor { get; set; }
    public bool IsTaxDue { get; set; }
    public string Description { get; set; }
    public string Amount { get; set; }
    public string PostalCode { get; set; }
    public string MctCode { get; set; }
    public string TemplateId { get; set; }
    public string CopyId { get; set; }
    public string TaxSummary { get; set; }
  }

  /// <summary>
  /// The refund monitor lines the engine sends after a calculation.
  /// </summary>
  public class RefundMonitorEventArgs : EventArgs
  {
    public RefundMonitorEventArgs()
    {
      RefundMonitorList = new List<RefundMonitorEntry>();
    }

    public IList<RefundMonitorEntry> RefundMonitorList { get; set; }
  }
}
