/*
 * Carries XML-serializable settings for one element tag name, whose fields line up with the
 * parameters of IXHTMLIndexer.ProcessElementText and with the fields of HTMLTagProcessDirective.
 * IsValid accepts them only when a tag name is given and the boost is a finite positive number.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    public class ProcessElementTextConfig
    {
        private string mTagName;
        /// <summary>
        /// These initial values stay in place when the XML omits an element: stored, tokenized,
        /// boost 1, and indexed terms added to the dictionary.
        /// </summary>
        private FieldStoreOption mFieldStoreOption = FieldStoreOption.YES;
        private FieldIndexOption mFieldIndexOption = FieldIndexOption.TOKENIZED;
        private float mBoost = 1f;
        private bool mAddToDictionary = true;

        public ProcessElementTextConfig()
        { }

        [XmlElement]
        public string TagName
        {
            get { return mTagName; }
            set { mTagName = value; }
        }

        [XmlElement]
        public FieldIndexOption FieldIndexOption
        {
            get { return mFieldIndexOption; }
            set { mFieldIndexOption = value; }
        }

        [XmlElement]
        public FieldStoreOption FieldStoreOption
        {
            get { return mFieldStoreOption; }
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
                // Boost 0 or -2 fails the last test, and positive infinity fails the
                // float.MaxValue test; the index and store options are not checked.
                if (string.IsNullOrEmpty(mTagName)
                    || double.IsNaN(mBoost) || mBoost > float.MaxValue || mBoost <= 0)
                {
                    isValid = false;
                }
            }
            catch (System.Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a ProcessElementTextConfig object! ", ex);
                throw;
            }
            return isValid;
        }
    }
}
