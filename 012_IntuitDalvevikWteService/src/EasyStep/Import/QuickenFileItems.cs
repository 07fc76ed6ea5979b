namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// A Quicken data file the user can import from, as the file selection grid lists it.
    /// </summary>
    public class QuickenFileItems
    {
        public string FileName { get; set; }

        public string FilePath { get; set; }

        public string FileNameAndPath { get; set; }

        public string Date { get; set; }
    }
}
