/*
 * Holds the configuration key names for the financial document, import host, document id and
 * crypto extraction endpoints.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    public class DocumentImport
    {
        public const string urlKey = "Endpoint.FinacialDocuments";
        public const string importHost = "Endpoint.ImportHostEndPoint";
        public const string docIdUrlKey = "Endpoint.ExtractDataFromDocId";
        public const string cryptoDocIdUrlKey = "Endpoint.ExtractDataFromCrypto";
    }
}
