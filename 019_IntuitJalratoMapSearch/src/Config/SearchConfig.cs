/*
 * Groups the search-time settings: optional dictionary and synonym configs, one root query
 * configuration and a hit limit, all XML-serializable. IsValid requires the root query to be
 * present and valid, which recurses through any And or Or aggregates beneath it.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    public class SearchConfig
    {
        private DictionaryConfig mDictionaryConfig;
        private SynonymConfig mSynonymConfig;
        private QueryConfig mQueryConfig;
        /// <summary>
        /// Stays 15 when the XML has no MaxNumberOfHitsToReturn element.
        /// </summary>
        private int mMaxNumberOfHitsToReturn = 15;

        [XmlElement]
        public DictionaryConfig DictionaryConfig
        {
            get { return mDictionaryConfig; }
            set { mDictionaryConfig = value; }
        }

        [XmlElement]
        public SynonymConfig SynonymConfig
        {
            get { return mSynonymConfig; }
            set { mSynonymConfig = value; }
        }

        [XmlElement]
        public int MaxNumberOfHitsToReturn
        {
            get { return mMaxNumberOfHitsToReturn;}
            set { mMaxNumberOfHitsToReturn = value; }
        }

        /// <summary>
        /// A single element whose name selects the concrete type, so the root can be a leaf such as
        /// KeywordQueryConfig or an aggregate holding a whole tree.
        /// </summary>
        [XmlElement(Type = typeof(KeywordQueryConfig))]
        [XmlElement(Type = typeof(TermsQueryConfig))]
        [XmlElement(Type = typeof(ProximityQueryConfig))]
        [XmlElement(Type = typeof(TermsProximityQueryConfig))]
        [XmlElement(Type = typeof(OrAggregateQueryConfig))]
        [XmlElement(Type = typeof(AndAggregateQueryConfig))]
        public QueryConfig QueryConfig
        {
            get { return mQueryConfig; }
            set {mQueryConfig = value;}
        }

        public bool IsValid()
        {
            bool isValid = true;
            try
            {
                // Dictionary and synonym sections are optional: null passes, but a present section
                // must validate. Any non-negative hit limit passes, including 0, while -1 fails.
                if ((mSynonymConfig != null && !mSynonymConfig.IsValid())
                    || (mDictionaryConfig != null && !mDictionaryConfig.IsValid())
                    || mQueryConfig == null || !mQueryConfig.IsValid()
                    || mMaxNumberOfHitsToReturn > int.MaxValue || mMaxNumberOfHitsToReturn < 0)
                {
                    isValid = false;
                }
            }
            catch (System.Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a SearchConfig object! ", ex);
                throw;
            }
            return isValid;
        }
    }
}
