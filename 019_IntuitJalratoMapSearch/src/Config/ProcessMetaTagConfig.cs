/*
 * Carries XML-serializable settings for one meta tag name, matching the parameters of
 * IXHTMLIndexer.ProcessMetaTag and the fields of HTMLTagProcessDirective. IsValid requires a name
 * and a finite positive boost.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    public class ProcessMetaTagConfig
    {
        private string mName;
        /// <summary>
        /// Defaults used when the XML leaves an element out: store the field, tokenize it, boost 1,
        /// and add indexed terms to the dictionary.
        /// </summary>
        private FieldStoreOption mFieldStoreOption = FieldStoreOption.YES;
        private FieldIndexOption mFieldIndexOption = FieldIndexOption.TOKENIZED;
        private float mBoost = 1f;
        private bool mAddToDictionary = true;

        public ProcessMetaTagConfig() { }

        [XmlElement]
        public string Name 
        {
            get { return mName;}
            set { mName = value; }
        }
        
        [XmlElement]
        public FieldIndexOption FieldIndexOption 
        {
            get { return mFieldIndexOption;}
            set { mFieldIndexOption = value; }
        }

        [XmlElement]
        public FieldStoreOption FieldStoreOption 
        {
            get { return mFieldStoreOption;}
            set { mFieldStoreOption = value; }
        }
	
	    [XmlElement]
        public float Boost 
        {
            get { return mBoost; }
            set { mBoost = value; }
        }
	
	    [XmlElement]
        public bool AddToDictionary 
        {
            get { return mAddToDictionary; }
            set { mAddToDictionary = value; }
        }

        public bool IsValid()
        {
            bool isValid = true;
            try
            {
                // NaN fails IsNaN, positive infinity is greater than float.MaxValue, and zero or
                // negative values fail the last test, so a boost of 0.5 passes but 0 does not; the
                // enum options and AddToDictionary are not checked.
                if (string.IsNullOrEmpty(mName)
                    || Double.IsNaN(mBoost) || mBoost > float.MaxValue || mBoost <= 0)
                {
                    isValid = false;
                }
            }
            catch (System.Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a ProcessMetaTagConfig object! ", ex);
                throw;
            }
            return isValid;
        }
    }
}
