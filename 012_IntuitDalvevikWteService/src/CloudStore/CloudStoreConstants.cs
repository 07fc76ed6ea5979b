namespace Intuit.Dalvevik.Wte.Service.CloudStore
{
    /// <summary>
    /// Holds the config key, image pack URI root and restore success text that the cloud store code
    /// and its views share.
    /// </summary>
    public class CloudStoreConstants
    {
        /// <summary>
        /// Config key that holds the semicolon-separated list of formsetIds that can be backed up
        /// </summary>
        public const string FormsetIDConfigKey = "Intuit.Dalvevik.Wte.Service.CloudStore.FormsetId";
        public const string ImagesAbsolutePath = "pack://application:,,,/Images/";
        public const string SuccessMessage = "We’ve successfully opened your tax return from the TurboTax Cloud.";
    }
}
