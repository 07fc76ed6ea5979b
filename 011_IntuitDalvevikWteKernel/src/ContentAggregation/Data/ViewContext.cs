/*
 * Identifies a view by its id, its category and its session key, with value equality over all
 * three, so the same view id under different session keys stays distinct. Equals and GetHashCode
 * agree. CategoryContext and SessionKey go through their own Equals and GetHashCode, and ViewId
 * compares ordinally.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data {
    #region ViewContext

    public class ViewContext {

        private string myViewId;

        private ViewCategoryContext myCategoryContext;

        private ContextKey mySessionKey;

        public string ViewId {
            get {
                return myViewId;
            }
            set {
                myViewId = value;
            }
        }

        public ViewCategoryContext CategoryContext {
            get {
                return myCategoryContext;
            }
            set {
                myCategoryContext = value;
            }
        }

        public ContextKey SessionKey {
            get {
                return mySessionKey;
            }
            set {
                mySessionKey = value;
            }
        }

        public override bool Equals(object obj) {
            ViewContext otherViewContext = obj as ViewContext;
            bool equal = false;

            if (otherViewContext != null) {
                if (ReferenceEquals(this, otherViewContext)) {
                    equal = true;
                } else {
                    // Object.Equals returns true when both sides are null, so two contexts that
                    // both lack a category and a session key match on ViewId alone.
                    equal = Object.Equals(this.CategoryContext, otherViewContext.CategoryContext) && 
                            String.Equals(this.ViewId, otherViewContext.ViewId) &&
                            Object.Equals(this.SessionKey, otherViewContext.SessionKey);
                }
            }
            return equal;
        }

        /// <summary>
        /// Combined from the three compared parts, so equal contexts return the same hash code.
        /// </summary>
        public override int GetHashCode() {
            // A null part adds 0, so a context with only ViewId set hashes the same as the ViewId
            // string itself. Every property is settable, so changing one after the context is used
            // as a key loses the entry.
            return (CategoryContext == null ? 0 : CategoryContext.GetHashCode())
                   ^ (ViewId == null ? 0 : ViewId.GetHashCode())
                   ^ (SessionKey == null ? 0 : SessionKey.GetHashCode());
        }
    }
    #endregion
}
