using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies
{
    /// <summary>
    /// The SpcPolicyMappings class represents a collection of policy mappings.
    /// </summary>
internal class SpcfPolicyMappings
    {
        /// <summary>
        /// Adds a new policy to the collection
        /// </summary>
        /// <remarks>
        /// This method is protected against multiple policies with the same Policy name being added. The 
        /// method will throw a SpcfDuplicatePolicyMapping exception if a policy with the same name has
        /// previously been added. If such functionality is desired use the AddFilterToPolicyMapping
        /// method instead.
        /// </remarks>
        public virtual void Add(SpcfPolicyMapping mapping)
        {
            SpcfParamValidator.CheckIsNotNull(mapping, "mapping");
            
            // Name uniqueness is checked before insertion; a mapping with a null name fails in the
            // lookup's null check rather than being added.
            SpcfPolicyMapping existingMapping = TryFindPolicyMapping(mapping.PolicyName);
            if(existingMapping != null)
            {
                throw new SpcfDuplicatePolicyMappingException(mapping.PolicyName);
            }

            // Insertion order is kept, and it matters because the first matching mapping wins
            // during lookup.
            mPolicyMappings.Add(mapping);
        }

        /// <summary>
        /// Used to find a policy by name
        /// </summary>
        /// <returns>Returns the requested policy</returns>
        protected virtual SpcfPolicyMapping TryFindPolicyMapping(string policyName)
        {
            SpcfParamValidator.CheckIsNotNull(policyName, "policyName");
            ISpcfIterator<SpcfPolicyMapping> iter = mPolicyMappings.Iterator;
            while(iter.HasNext())
            {
                SpcfPolicyMapping policy = iter.Next();
                // The comparison is ordinal and case sensitive, so names that differ only by case
                // count as separate policies.
                if(policy.PolicyName.Equals(policyName))
                {
                    return policy;
                }
            }
            return null;
        }

        /// <summary>
        /// This method can be used to add multiple exception filters to a mapping (used
        /// to determine which policy to use and handle the exception).
        /// </summary>
        /// <param name="policyName">The policy name</param>
        /// <param name="filter">The exception filter to add</param>
        public virtual void Add(string policyName, ISpcfExceptionFilter filter)
        {
            SpcfParamValidator.CheckIsNotNull(filter, "filter");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(policyName, "policyName");

            // Merging into an existing mapping keeps its position in the list, so adding filters
            // never changes lookup priority.
            SpcfPolicyMapping existingMapping = TryFindPolicyMapping(policyName);
            if(existingMapping != null)
            {
                existingMapping.AddFilter(filter);
                return;
            }

            // Creates the mapping unnamed and then assigns the name, so the setter's non-empty
            // check is applied.
            SpcfPolicyMapping newMapping = SpcfPolicyMapping.CreateInstance();
            newMapping.PolicyName = policyName;
            newMapping.AddFilter(filter);
            // Goes through the checked Add, which cannot throw a duplicate error here because the
            // lookup just found no match.
            Add(newMapping);
        }

        /// <summary>
        /// Used to try and find an appropriate policy for an exception type
        /// </summary>
        /// <returns>
        /// Returns null if it can't find any appropriate policies. Otherwise
        /// it returns a policy name that should be used to handle the
        /// exception.
        /// </returns>
        public virtual string TryFindAppropriatePolicy(Exception ex)
        {
            SpcfParamValidator.CheckIsNotNull(ex, "ex");
            // Mappings are tested in insertion order and the first match is returned, so an early
            // broad filter hides later, more specific ones.
            ISpcfIterator<SpcfPolicyMapping> iter = mPolicyMappings.Iterator;
            while(iter.HasNext())
            {
                SpcfPolicyMapping policyMapping = iter.Next();
                if (policyMapping.ShouldHandle(ex))
                {
                    return policyMapping.PolicyName;
                }
            }
            // Null means no mapping matched; callers fall back to default logging.
            return null;
        }

        /// <summary>
        /// Used to retreive all the policy mappings
        /// </summary>
        public virtual ISpcfIterator<SpcfPolicyMapping> PolicyMappings
        {
            get{return mPolicyMappings.Iterator;}
        }

        #region Member Data
        /// <summary>
        /// Collection of policy mappings
        /// </summary>
        protected SpcfArrayList<SpcfPolicyMapping> mPolicyMappings = SpcfFactory.Instance.CreateArrayList<SpcfPolicyMapping>();
        #endregion Member Data


        /// <summary>
        /// Default constructor
        /// </summary>
        protected SpcfPolicyMappings()
        {
        }

        /// <summary>
        /// Factory method to get an empty list of policy mappings
        /// </summary>
        public static SpcfPolicyMappings CreateInstance()
        {
            return new SpcfPolicyMappings();
        }


    }

}
