/*
 * Follows the same scheme as the architecture id filter but is keyed on ErrorId: an exception
 * matches when its error id is one of those added through AddErrorId. The base class turns the
 * match result into the OnMatch or OnNoMatch decision.
 */
using System;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters {
    /// <summary> 
    /// This class provides exceptions based matching facilities on the 
    /// exceptions Error Id.
    /// 
    /// </summary>
    internal class SpcfErrorIdFilter : SpcfExceptionFilter {
        /// <summary> 
        /// The Error Ids that will be used to match against SpcfExceptions.
        /// 
        /// </summary>
        private SpcfArrayList<int> mTargetedValues = SpcfFactory.Instance.CreateArrayList<int>();

        protected SpcfErrorIdFilter() {
        }

        public static SpcfErrorIdFilter CreateInstance() {
            return new SpcfErrorIdFilter();
        }

        public virtual void AddErrorId(int val) {
            mTargetedValues.Add(val);
        }

        /// <summary>
        /// Checks each stored id in insertion order and stops at the first equal one; if no ids
        /// were added, it returns false.
        /// </summary>
        public virtual bool HasErrorId(int val) {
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
        /// A plain System.Exception carries no error id and so never matches.
        /// </summary>
        protected override bool DoIsMatch(System.Exception ex) {
            SpcfParamValidator.CheckIsNotNull(ex, "ex");
            if (ex is ISpcfException) {
                ISpcfException spex = (ISpcfException)ex;
                return HasErrorId(spex.ErrorId);
            } else {
                return false;
            }
        }
    }
}
