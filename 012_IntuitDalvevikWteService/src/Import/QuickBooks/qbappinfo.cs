namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// QB Application information class, to store specific info about the instance of QuickBooks
    /// being used for import.
    /// </summary>
    public class QBAppInfo
    {
        /// <summary>
        /// Path to QuickBooks executable
        /// </summary>
        public string ExePath { get; set; }

        /// <summary>
        /// QBVersion object, gives major and minor versions
        /// </summary>
        public QBVersion Version { get; set; }

        /// <summary>
        /// Application flavor (e.g. UK, US)
        /// </summary>
        public string Flavor { get; set; }
    }
}
