namespace Intuit.Dalvevik.Wte.Service.Import.Import.ViewModel
{
    /// <summary>
    /// Counts of an import run that the metrics report: stock transactions against the most
    /// importables listed, and how long the import took.
    /// </summary>
    public class ImportMetrix
    {
        public int NumberOfStockTransactions { get; set; }
        public int MaxImportables { get; set; }
        public double ImportTimeInSeconds { get; set; }
    }
}
