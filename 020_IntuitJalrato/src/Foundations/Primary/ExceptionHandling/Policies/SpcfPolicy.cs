using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies
{
    /// <summary>
    /// The SpcPolicy class represents a named collection of exception handlers.
    /// </summary>
internal class SpcfPolicy : ISpcfPolicy
    {
        /// <summary>
        /// This method is called to handle the exception. The handlers will process
        /// the exception in the order in which they were loaded. The last handler to
        /// change the post handling action of the exception recommendation takes
        /// precedence.
        /// </summary>
        /// <param name="ex">The exception to handle</param>
        /// <returns>A recommendation from the exception handlers on what policy to follow after the handlers are finished</returns>
        public virtual SpcfExceptionRecommendation HandleException(Exception ex)
        {
            // A null exception fails here before any handler runs, so handlers may assume a
            // non-null input.
            SpcfParamValidator.CheckIsNotNull(ex, "ex");

            // Starts with no recommendation so that a policy with no handlers returns
            // NoRecommendation and leaves the decision to the caller.
            SpcfExceptionRecommendation recommendation = SpcfExceptionRecommendation.
                CreateInstance(ex, SpcfPostHandlingAction.NoRecommendation);

            ISpcfIterator<ISpcfExceptionHandler> handlerIterator = mHandlers.Iterator;

            while(handlerIterator.HasNext())
            {
                try
                {
                    ISpcfExceptionHandler handler = handlerIterator.Next();
                    // Each handler is given the exception as it was passed in, while the argument
                    // below may be a replacement produced by an earlier handler.
                    handler.OriginalException = ex;
                    // Handlers are chained: each receives the exception left by the previous
                    // update, so a handler that wraps or replaces the exception affects every
                    // handler after it.
                    SpcfExceptionRecommendation curRecommedation = handler.HandleException((recommendation.HandledException));
                    recommendation.Update(curRecommedation);
                    // Suppress ends the chain at once; handlers after the suppressing one never
                    // run, so handler order decides which ones see a suppressed exception.
                    if(recommendation.PostHandlingAction.Equals(SpcfPostHandlingAction.Suppress))
                    {
                        break;
                    }
                }
                catch(Exception uncheckedException)
                {
                    // A failing handler does not stop the chain unless the internal manager asks
                    // for a rethrow; otherwise the loop moves on to the next handler with the
                    // recommendation unchanged.
                    if(Exceptions.SpcfInternalExceptionManager.
                        HandleInternalException(uncheckedException))
                    {
                        throw;
                    }
                }                
            }
            return recommendation;
        }

        /// <summary>
        /// Add a handler to the policy
        /// </summary>
        /// <param name="handler">The handler to add</param>
        /// <remarks>
        /// Don't add the same handler twice.
        /// </remarks>
        public virtual void AddHandler(ISpcfExceptionHandler handler)
        {
            SpcfParamValidator.CheckIsNotNull(handler, "handler");
            // Duplicates are not rejected here; adding the same handler twice makes it run twice
            // per exception.
            mHandlers.Add(handler);
        }
  
        /// <summary>
        /// Retrieve the policy name.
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
        /// <param name="policyName">The name of the policy</param>
        protected SpcfPolicy(string policyName)
        {
            // The constructor skips the non-empty check that the setter applies, so a policy built
            // by the unnamed factory has a null name until the setter is used.
            mPolicyName = policyName;
        }

        /// <summary>
        /// Factory method to create an unnamed policy instance
        /// </summary>
        public static SpcfPolicy CreateInstance()
        {
            return new SpcfPolicy(null);
        }

        /// <summary>
        /// Factory method that returns a new named instance
        /// </summary>
        /// <param name="policyName">The name of the policy</param>
        public static SpcfPolicy CreateInstance(string policyName)
        {
            return new SpcfPolicy(policyName);
        }
        /// <summary>
        /// Provides access to the handlers that form
        /// this policy.
        /// </summary>
        public virtual ISpcfIterator<ISpcfExceptionHandler> Handlers
        {
            // Returns a fresh iterator over the live list, so handlers added later are visible to
            // callers that fetch the iterator afterwards.
            get { return mHandlers.Iterator; }
        }

        #region Member Data
        /// <summary>
        /// Lists the Exception Handlers the policy invokes.
        /// </summary>
        protected SpcfArrayList<ISpcfExceptionHandler> mHandlers = SpcfFactory.Instance.
            CreateArrayList<ISpcfExceptionHandler>();
        #endregion Member Data
    }

}
