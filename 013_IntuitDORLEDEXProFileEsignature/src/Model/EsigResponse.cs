namespace Intuit.DORLEDEX.ProFile.Esignature.Model
{
    public class EsigResponse
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }

    public class EnvelopCreationResponse : EsigResponse
    {
        public string EnvelopId { get; set; }
    }

    /// <summary>
    /// One envelope of the dashboard: a draft or one out for signature.
    /// </summary>
    public class EnvelopDetails
    {
        public string EnvelopId { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// A document downloaded from an envelope.
    /// </summary>
    public class Document
    {
        public string Name { get; set; }
        public byte[] Content { get; set; }
    }
}
