/*
 * Names the field for a terms query in XML-serializable form; IsValid fails when that name is null
 * or empty.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    public class TermsQueryConfig : QueryConfig
    {
        /// <summary>
        /// Only the field is configured; the terms list that IQueryBuilder.TermsQuery also takes
        /// has no counterpart here.
        /// </summary>
        private string mField;

        public TermsQueryConfig () {    }

	    [XmlElement]
        public string Field
        {
            get { return mField; }
            set { mField = value; }
        }

        public override bool IsValid()
        {
            bool isValid = true;
            try
            {
                if (string.IsNullOrEmpty(mField))
                {
                    isValid = false;
                }
            }
            catch (System.Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a TermsQueryConfig object! ", ex);
                throw;
            }
            return isValid;
        }
    }
}
