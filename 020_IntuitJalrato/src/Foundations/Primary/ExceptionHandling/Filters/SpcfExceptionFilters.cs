using System;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters {
    /// <summary> 
    ///  This class is used by the exception handling system. This class provides the ability to
    ///  specify one or multiple filters for exceptions. These filters then determine which
    ///  exceptions should be handled.
    /// </summary>
    internal class SpcfExceptionFilters {

        /// <summary>List of filters.
        /// </summary>
        protected SpcfArrayList<ISpcfExceptionFilter> mFilters = SpcfFactory.Instance.CreateArrayList<ISpcfExceptionFilter>();

        /// <summary> 
        /// Constructor for internal use only.
        /// </summary>
        protected SpcfExceptionFilters() {
        }

        /// <summary>
        /// This method creates an instance of a SpcfExceptionFilters object.
        /// </summary>
        public static SpcfExceptionFilters CreateInstance() {
            // Starts with no filters, and with no filters every exception is handled.
            return new SpcfExceptionFilters();
        }


        /// <summary>
        /// Adds a filter.
        /// </summary>
        /// <param name="filter">The filter to add.</param>
        /// <exception cref="SpcfIllegalArgumentException">
        /// If the filter is null..
        /// </exception>
        public virtual void Add(ISpcfExceptionFilter filter) {
            // Filters are tried in the order they were added.
            SpcfParamValidator.CheckIsNotNull(filter, "filter");
            mFilters.Add(filter);
        }

        ///<summary>
        /// This method evaluates the exception against the configured set of filters and determines
        /// if the exception should or should not be handled.
        /// </summary>
        /// <param name="ex">The exception to evaluate.</param>
        /// <returns>true if the exception should be handled, false otherwise.</returns>
        /// <exception cref="SpcfIllegalArgumentException">
        /// If the specified exception is null..
        /// </exception>
        public virtual bool ShouldHandle(System.Exception ex) {

            SpcfParamValidator.CheckIsNotNull(ex, "ex");

            // The first filter to return Accept or Reject decides. Neutral passes the exception to
            // the next filter.
            ISpcfIterator<ISpcfExceptionFilter> iter = mFilters.Iterator;
            while (iter.HasNext()) {
                try {
                    ISpcfExceptionFilter filter = iter.Next();

                    SpcfFilterDecision check = filter.ShouldHandle(ex);
                    if (check == SpcfFilterDecision.Reject) {
                        return false;
                    } else if (check == SpcfFilterDecision.Accept) {
                        return true;
                    }
                } catch (System.Exception e) {
                    // A failing filter is treated as Neutral unless ThrowInternalExceptions asks
                    // for a rethrow.
                    bool doThrow = SpcfInternalExceptionManager.HandleInternalException(e);
                    if (doThrow) {
                        throw ;
                    }
                }
            }
            // When every filter is Neutral, the default is to handle the exception.
            return true;
        }

        /// <summary> 
        /// This method returns all of the filters that are available as an ISpcfIterator
        /// .
        /// 
        /// </summary>
        public virtual ISpcfIterator<ISpcfExceptionFilter> Filters {
            get {
                // Returns a new iterator over the live list, so later Add calls are visible to it.
                return mFilters.Iterator;
            }
        }
    }
}
