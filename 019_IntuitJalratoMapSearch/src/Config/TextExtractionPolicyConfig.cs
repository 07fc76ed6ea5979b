/*
 * Holds three on/off switches for text extraction, each serialized as an XML element: stemming,
 * which is on by default, and two quote-handling flags that start off because bool fields default
 * to false.
 */
using Intuit.Jalrato.Map.Search.Lucene;
using System.Xml.Serialization;
namespace Intuit.Jalrato.Map.Search.Config
{
    /// <summary>Description of TextExtractionPolicyConfig.</summary>
    public class TextExtractionPolicyConfig
    {
        private bool mTreatQuotedSubstringAsOneTerm;
        private bool mInsertQuotedPhrase;
        private bool mDoStemming = true;
        public TextExtractionPolicyConfig()
        {
        }
		/// <summary>
		/// Stemming is turned off only when the XML or a caller sets this to false.
		/// </summary>
		[XmlElement]
		public bool DoStemming
		{
			get
			{
				return mDoStemming;
			}

			set
			{
				mDoStemming = value;
			}
		}

		[XmlElement]
        public bool TreatQuotedSubstringAsOneTerm
        {
            get
            {
                return mTreatQuotedSubstringAsOneTerm;
            }

            set
            {
                mTreatQuotedSubstringAsOneTerm = value;
            }
        }

        [XmlElement]
        public bool InsertQuotedPhrase
        {
            get
            {
                return mInsertQuotedPhrase;
            }

            set
            {
                mInsertQuotedPhrase = value;
            }
        }

        /// <summary>
        /// No combination of the three flags is rejected, so this check always succeeds.
        /// </summary>
        public bool IsValid()
        {
			return true;
        }
    }
}
