/*
 * Holds the indexing settings read from XML: whether term offsets are stored, matching
 * IXHTMLIndexer.StoreTermsOffsets, and the nested XHTMLIndexerConfig.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    public class IndexingConfig
    {
        private bool mStoreTermsOffsets;
        private XHTMLIndexerConfig mXHTMLIndexerConfig;

        [XmlElement]
        public bool StoreTermsOffsets
        {
            get { return mStoreTermsOffsets; }
            set { mStoreTermsOffsets = value; }
        }

        [XmlElement]
        public XHTMLIndexerConfig XHTMLIndexerConfig
        {
            get { return mXHTMLIndexerConfig;}
            set { mXHTMLIndexerConfig = value; }
        }

        public bool IsValid()
        {
            bool isValid = true;
            try
            {
                // The nested indexer config is required, and a null one fails before its IsValid
                // is reached. StoreTermsOffsets is never checked and stays false when the XML
                // omits it.
                if (mXHTMLIndexerConfig == null || !mXHTMLIndexerConfig.IsValid())
                {
                    isValid = false;
                }
            }
            catch (System.Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a IndexingConfig object! ", ex);
                throw;
            }
            return isValid;
        }
    }
}
