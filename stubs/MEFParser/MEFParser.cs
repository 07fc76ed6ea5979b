// Stand-in for the MEF-to-FormML converter library (a Java library run through IKVM, not to be had): it converts nothing, so GetResponse gives no reply and its callers post the request to the return-logic service instead.
namespace Intuit.Dalvevik.Wte.Service.Converters
{
    public enum LogLevel
    {
        Info
    }

    /// <summary>
    /// The settings the converter is started with.
    /// </summary>
    public class MEFParserProperties
    {
        public string MEFLogFilePath { get; private set; }
        public string LogLevel { get; private set; }
        public MEFParserTKEClientCallback TKEClient { get; private set; }

        public void SetMEFLogFilePath(string path) { MEFLogFilePath = path; }
        public void SetLogLevel(string level) { LogLevel = level; }
        public void SetTKEClient(MEFParserTKEClientCallback client) { TKEClient = client; }
    }

    /// <summary>
    /// The calculation engine the converter would ask; the stand-in never calls it.
    /// </summary>
    public class MEFParserTKEClientCallback
    {
    }

    /// <summary>
    /// The converter: the stand-in has none, so every request gets an empty reply.
    /// </summary>
    public class MEFParser
    {
        public MEFParserProperties Properties { get; private set; }

        public void InitializeMEFClient(MEFParserProperties properties) { Properties = properties; }

        public string GetResponse(string requestBody, int transactionPartitionSize, string formsetId)
        {
            return string.Empty;
        }
    }
}
