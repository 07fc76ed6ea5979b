using System;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters {
    /// <summary> 
    /// This is the base class for providing filtering of exceptions (to allow only specific types of exceptions to be handled).
    /// </summary>
    internal abstract class SpcfExceptionFilter : ISpcfExceptionFilter {
        /// <summary> 
        /// The decision to make when a filtering condition is matched.
        /// </summary>
        internal SpcfFilterDecision mOnMatch = SpcfFilterDecision.Neutral;

        /// <summary> 
        /// The decision to make when a filtering condition is not matched.
        /// 
        /// </summary>
        internal SpcfFilterDecision mOnNoMatch = SpcfFilterDecision.Neutral;

        /// <summary>
        /// Both decisions start as Neutral, so a filter has no effect until OnMatch or OnNoMatch is
        /// set.
        /// </summary>
        protected SpcfExceptionFilter() {
        }

        /// <summary>
        /// A null exception is rejected here, so DoIsMatch never receives null through this path.
        /// </summary>
        protected virtual bool IsMatch(System.Exception ex) {
            SpcfParamValidator.CheckIsNotNull(ex, "ex");
            return DoIsMatch(ex);
        }

        protected abstract bool DoIsMatch(System.Exception ex);

        /// <summary>
        /// Returns one of the two configured decisions. The match result itself is never exposed.
        /// </summary>
        public virtual SpcfFilterDecision ShouldHandle(System.Exception ex) {
            SpcfParamValidator.CheckIsNotNull(ex, "ex");
            bool isMatch = IsMatch(ex);
            if (isMatch) {
                return mOnMatch;
            } else {
                return mOnNoMatch;
            }
        }

        /// <summary> 
        /// The decision to make when the filtering condition is met.
        /// 
        /// </summary>
        public virtual SpcfFilterDecision OnMatch {
            get {
                return mOnMatch;
            }
            set {
                mOnMatch = value;
            }
        }

        /// <summary> 
        /// The decision to make when the filtering condition is not met.
        /// 
        /// </summary>
        public virtual SpcfFilterDecision OnNoMatch {
            get {
                return mOnNoMatch;
            }
            set {
                mOnNoMatch = value;
            }
        }
    }
}
