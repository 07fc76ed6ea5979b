/*
 * Holds a meta tag name and content value, matching the two arguments of
 * IXHTMLIndexer.SetOmitMetaTag, in XML-serializable form.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    public class OmitMetaTagConfig
    {
        private string mName;
        private string mContent;

        [XmlElement]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        [XmlElement]
        public string Content
        {
            get { return mContent; }
            set { mContent = value; }
        }

        public bool IsValid()
        {
            bool isValid = true;
            try
            {
                // Only the name is required; a null or empty Content still passes, so a config
                // with Name set and no Content is valid.
                if (string.IsNullOrEmpty(mName))
                {
                    isValid = false;
                }
            }
            catch (System.Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a OmitMetaTagConfig object! ", ex);
                throw;
            }
            return isValid;
        }
    }
}
