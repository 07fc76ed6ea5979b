namespace Intuit.Dalvevik.Wte.Service.Analytics.TaxFiling
{
    /// <summary>
    /// Records the start of e-filing: whether the federal return was chosen for e-file or print to file.
    /// </summary>
    public class EFileStart : ApplicationMetrics
    {
        public string FederalEFileSelected { get; set; }
        public string FederalPrintToFileSelected { get; set; }
    }
}
