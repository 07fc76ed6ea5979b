/*
 * Represents an OR combination of query configurations, with the same structure and validation
 * rules as AndAggregateQueryConfig. Any of the six query config types may appear as children,
 * including nested And and Or aggregates, so validation walks a tree. Each child's own IsValid
 * decides the outcome, and the walk halts on the first failure. Exceptions during validation pass
 * through LuceneSearchException.WrapNonMapException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    public class OrAggregateQueryConfig : QueryConfig
    {
        /// <summary>
        /// Initialised to an empty list so a new instance fails validation on the child count
        /// rather than on null; assigning null through the setter also gives false.
        /// </summary>
        private List<QueryConfig> mQueryConfig = new List<QueryConfig>();

        public OrAggregateQueryConfig()
        { }

        /// <summary>
        /// Items are written unwrapped, each as an element named after its concrete type; only
        /// these six types, and aggregates nested to any depth, can appear.
        /// </summary>
        [XmlElement(Type = typeof(KeywordQueryConfig))]
        [XmlElement(Type = typeof(TermsQueryConfig))]
        [XmlElement(Type = typeof(ProximityQueryConfig))]
        [XmlElement(Type = typeof(TermsProximityQueryConfig))]
        [XmlElement(Type = typeof(OrAggregateQueryConfig))]
        [XmlElement(Type = typeof(AndAggregateQueryConfig))]
        public List<QueryConfig> QueryConfig
        {
            get { return mQueryConfig; }
            set { mQueryConfig = value; }
        }

        public override bool IsValid()
        {
            bool isValid = true;
            try
            {
                // Fewer than two children is invalid, for example an Or holding a single
                // TermsQueryConfig, however valid that child is.
                if (mQueryConfig != null && mQueryConfig.Count >= 2)
                {
                    foreach (object obj in mQueryConfig)
                    {
                        // The casts only limit which types are accepted, since IsValid dispatches
                        // to the runtime override; nulls and unlisted types land in the else
                        // branch and make the result false.
                        if (obj is AndAggregateQueryConfig)
                        {
                            if (!((AndAggregateQueryConfig)obj).IsValid())
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else if (obj is OrAggregateQueryConfig)
                        {
                            if (!((OrAggregateQueryConfig)obj).IsValid())
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else if (obj is TermsProximityQueryConfig)
                        {
                            if (!((TermsProximityQueryConfig)obj).IsValid())
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else if (obj is TermsQueryConfig)
                        {
                            if (!((TermsQueryConfig)obj).IsValid())
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else if (obj is ProximityQueryConfig)
                        {
                            if (!((ProximityQueryConfig)obj).IsValid())
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else if (obj is KeywordQueryConfig)
                        {
                            if (!((KeywordQueryConfig)obj).IsValid())
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                else
                {
                    isValid = false;
                }
            }
            catch (System.Exception ex)
            {
                // If WrapNonMapException returns, the original exception is rethrown unchanged.
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a OrAggregateQueryConfig object! ", ex);
                throw;
            }
            return isValid;
        }
    }
}
