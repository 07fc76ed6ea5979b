namespace Intuit.Jalrato.Map.Search.Lucene
{
    /// <summary>
    /// Describes how an HTML element or meta tag is processed during indexing
    /// </summary>
    internal struct HTMLTagProcessDirective
    {
        public string Name;
        public TagType Type;
        public FieldIndexOption IndexOption;
        public FieldStoreOption StoreOption;
        public float Boost;
        public bool AddIndexedTermsToDictionary;

        /// <summary>
        /// Element takes its field text from an element's contents, Meta takes it from a meta tag's
        /// content attribute.
        /// </summary>
        public enum TagType
        {
            Element,
            Meta
        }
    }
}
