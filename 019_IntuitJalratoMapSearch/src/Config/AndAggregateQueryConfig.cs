/*
 * Represents an AND combination of query configurations as XML-serializable settings and checks
 * that the combination is well formed. The child list may hold any of the six query config types,
 * including further And and Or aggregates, so a configuration forms a tree. Validation recurses
 * from this node down through each branch and stops at the first child that fails. Failures come
 * back as false, while exceptions raised during validation go through
 * LuceneSearchException.WrapNonMapException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Config
{
    public class AndAggregateQueryConfig : QueryConfig
    {
        /// <summary>
        /// Starts as an empty list, so a freshly built aggregate reports invalid for having no
        /// children rather than failing on null; the setter can still assign null, which IsValid
        /// also rejects.
        /// </summary>
        private List<QueryConfig> mQueryConfig = new List<QueryConfig>();

        public AndAggregateQueryConfig()
        { }

        /// <summary>
        /// Each attribute maps one concrete type to an element named after that type, and the items
        /// sit directly inside this aggregate with no wrapper element; a child of an unlisted type
        /// makes serialization fail.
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
                // An aggregate needs at least two children, so a list holding one valid
                // KeywordQueryConfig still yields false.
                if (mQueryConfig != null && mQueryConfig.Count >= 2)
                {
                    foreach (object obj in mQueryConfig)
                    {
                        // Because IsValid is an override, each cast call reaches the child's own
                        // override anyway; the chain's effect is to accept only these six types or
                        // types derived from them. A null entry matches no test, falls to the
                        // final else and fails the whole aggregate.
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
                // The message and the caught exception go to WrapNonMapException; if that call
                // returns, the bare throw rethrows the original exception with its stack trace.
                LuceneSearchException.WrapNonMapException(this, "Failed to validate a AndAggregateQueryConfig object! ", ex);
                throw;
            }
            return isValid;
        }
    }
}
