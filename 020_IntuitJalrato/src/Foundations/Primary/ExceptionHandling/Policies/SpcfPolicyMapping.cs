using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies
{
    /// <summary>
    /// The SpcPolicyMapping class represents a collection of handler filters and the name
    /// of the policy for this collection of filters.
    /// </summary>
internal class SpcfPolicyMapping
    {
        /// <summary>
        /// Adds another filter to this instance of the policy mapping
        /// </summary>
        /// <remarks>
        /// It is ok to add the same filter multiple times. Each additional addition increases 
        /// the weight
        /// </remarks>
        /// <param name="filter">An exception filter</param>
        public virtual void AddFilter(ISpcfExceptionFilter filter)
        {
            
            // Each addition is kept, so a repeated filter is counted again by the filter
            // collection rather than ignored.
            SpcfParamValidator.CheckIsNotNull(filter, "filter");
            mFilters.Add(filter);
        }

        /// <summary>
        /// This method determines wether the policy should handle the exception
        /// </summary>
        /// <param name="ex">The exception to test against the mapping</param>
        /// <returns>True if the mapping signifies that the policy should handle the exception, false otherwise</returns>
        public virtual bool ShouldHandle(Exception ex)
        {            
            SpcfParamValidator.CheckIsNotNull(ex, "ex");            
            // The decision is delegated entirely to the filter collection; a mapping with no
            // filters answers according to that collection's rule for an empty set.
            return mFilters.ShouldHandle(ex);
        }

        /// <summary>
        /// Retreives the exception filters
        /// </summary>
        public virtual ISpcfIterator<ISpcfExceptionFilter> Filters
        {
            get 
            {
                return mFilters.Filters;
            }
        }

        /// <summary>
        /// The policy name
        /// </summary>
        public virtual string PolicyName
        {
            get { return mPolicyName; }
            set 
            {
                SpcfParamValidator.CheckIsNotNullOrEmptyString(value, "val");
                mPolicyName = value;
            }
        }
        
        private string mPolicyName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="policyName">The policy name</param>
        protected SpcfPolicyMapping(string policyName)
        {
            // The name is stored unchecked here, unlike the setter, so an unnamed mapping keeps a
            // null name until the setter is called.
            mPolicyName = policyName;
        }

        /// <summary>
        /// Factory method to create an unnamed policy mapping
        /// </summary>
        public static SpcfPolicyMapping CreateInstance()
        {
            return new SpcfPolicyMapping(null);
        }

        /// <summary>
        /// Factory method to initilize a policy mapping with a single name
        /// </summary>
        /// <param name="policyName">The name to add</param>
        public static SpcfPolicyMapping CreateInstance(string policyName)
        {
            // Passing null or an empty string is accepted here, because only the setter validates
            // the name.
            return new SpcfPolicyMapping(policyName);
        }

        #region Member Data 
        /// <summary>
        /// Stores the exception filters
        /// </summary>
        protected SpcfExceptionFilters mFilters = SpcfExceptionFilters.CreateInstance();
        #endregion Member Data
    }

}
