namespace Intuit.Dalvevik.Wte.Persistence
{
    /// <summary>
    /// The kinds of document the return store saves.
    /// </summary>
    public enum EntityType
    {
        TaxReturn
    }

    /// <summary>
    /// A document to save: its kind and its content.
    /// </summary>
    public class DocumentContext
    {
        public EntityType DocumentType { get; set; }

        public byte[] DocumentContent { get; set; }
    }
}
