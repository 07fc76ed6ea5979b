namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Import
{
    /// <summary>
    /// The document service's metadata of an uploaded file (sent as JSON).
    /// </summary>
    public class FileUploadMetaData
    {
        public Commonattributes commonAttributes { get; set; }
    }

    /// <summary>
    /// The attributes every uploaded document carries.
    /// </summary>
    public class Commonattributes
    {
        public string documentType { get; set; }
        public bool is7216 { get; set; }
        public string name { get; set; }
        public string semanticVersion { get; set; }
        public string taxYear { get; set; }
    }

    /// <summary>
    /// The request for the transactions extracted from an uploaded crypto statement (sent as JSON).
    /// </summary>
    public class CryptoMetaData
    {
        public string documentId { get; set; }
        public string providerName { get; set; }
        public int existingTransactions { get; set; }
    }
}
