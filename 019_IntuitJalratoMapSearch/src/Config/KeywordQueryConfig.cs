/*
 * Describes a keyword query on one field, with a value and a boost, matching the parameters of
 * IQueryBuilder.KeywordQuery; IsValid reports whether the settings are usable.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    public class KeywordQueryConfig : QueryConfig
    {
        private string mField;
        private string mValue;
        /// <summary>
        /// Stays 5 when the XML has no Boost element.
        /// </summary>
        private float mBoost = 5f;

        public KeywordQueryConfig () {
        }

	    [XmlElement]
        public string Field
        {
            get { return mField; }
            set { mField = value; }
        }
        
        [XmlElement]
        public string Value
        {
            get { return mValue;}
            set { mValue = value; }
        }

        [XmlElement]
        public float Boost
        {
            get { return mBoost; }
            set { mBoost = value; }
        }

        public override bool IsValid()
        {
            bool isValid = true;
            try
            {
                // Both strings must be non-empty and the boost finite and positive: NaN, positive
                // infinity, zero and negatives are all rejected.
                if (string.IsNullOrEmpty(mField) || string.IsNullOrEmpty(mValue) || Double.IsNaN(mBoost)
                    || mBoost > float.MaxValue || mBoost <= 0)
                {
                    isValid = false;
                }
            }
            catch (System.Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a KeywordQueryConfig object! ", ex);
                throw;
            }
            return isValid;
        }
    }
}
