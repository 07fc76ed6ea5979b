/*
 * Matches exceptions whose ArchitectureId is in a configured list of ids. ShouldHandle in the base
 * SpcfExceptionFilter calls DoIsMatch, and the result selects OnMatch or OnNoMatch as the decision
 * that SpcfExceptionFilters acts on.
 */
using System;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters {
    /// <summary> This class provides exceptions based matching facilities on the 
    /// exceptions Architecture Id.
    /// 
    /// </summary>
    internal class SpcfArchitectureIdFilter : SpcfExceptionFilter {
        /// <summary> 
        /// The Architecture Ids that will be used to match against SpcfExceptions.
        /// 
        /// </summary>
        private SpcfArrayList<int> mTargetedValues = SpcfFactory.Instance.CreateArrayList<int>();

        protected SpcfArchitectureIdFilter() {
        }

        public static SpcfArchitectureIdFilter CreateInstance() {
            return new SpcfArchitectureIdFilter();
        }

        public virtual void AddArchitectureId(int val) {
            mTargetedValues.Add(val);
        }

        /// <summary>
        /// Linear scan that stops at the first equal id. Duplicate ids are kept but do not change
        /// the result, and an empty list never matches.
        /// </summary>
        public virtual bool HasArchitectureId(int val) {
            bool res = false;
            ISpcfIterator<int> it = mTargetedValues.Iterator;
            while (it.HasNext()) {
                if (it.Next() == val) {
                    res = true;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// A non-ISpcfException has no architecture id, so it counts as no match and gets the
        /// OnNoMatch decision.
        /// </summary>
        protected override bool DoIsMatch(System.Exception ex) {
            SpcfParamValidator.CheckIsNotNull(ex, "ex");
            if (ex is ISpcfException) {
                ISpcfException spex = (ISpcfException)ex;
                return HasArchitectureId(spex.ArchitectureId);
            } else {
                return false;
            }
        }
    }
}
