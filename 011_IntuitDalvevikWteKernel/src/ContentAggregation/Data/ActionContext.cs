/*
 * Holds plain address, action and category values that are passed between content-aggregation
 * code. ActionContext inherits its Address from CavContext, while FlowContext keeps a separate
 * address of its own and is unrelated to CavContext. Only ViewCategoryContext has value equality,
 * by Category, so it can act as a key in hashed collections; the other classes compare by
 * reference.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data {
    #region CavContext

    public class CavContext {

        private string myAddress;

        #region Properties

        public string Address {
            get {
                return myAddress;
            }
            set {
                myAddress = value;
            }
        }

        #endregion Properties
    }
    #endregion

    #region ActionContext

    public class ActionContext : CavContext {

        /// <summary>
        /// Defaults to ActionType.None, the enum's first member and value 0, until it is set.
        /// </summary>
        private ActionType myActionType;

        private string myActionValue;

        #region Properties

        public ActionType Type {
            get {
                return myActionType;
            }
            set {
                myActionType = value;
            }
        }

        public string ActionValue {
            get {
                return myActionValue;
            }
            set {
                myActionValue = value;
            }
        }

        #endregion Properties
    }
    #endregion

    #region FlowContext

    public class FlowContext {

        private string myAddress;

        #region Properties

        public string Address {
            get {
                return myAddress;
            }
            set {
                myAddress = value;
            }
        }

        #endregion Properties

    }
    #endregion

    #region ViewCategoryContext

    public class ViewCategoryContext {

        private string myCategory;

        #region Properties

        public string Category {
            get {
                return myCategory;
            }
            set {
                myCategory = value;
            }
        }
        #endregion Properties

        /// <summary>
        /// This is the only constructor, so every instance needs a category argument, though null
        /// is accepted.
        /// </summary>
        public ViewCategoryContext(string category) {
            Category = category;
        }

        /// <summary>
        /// Null or any other type gives false, and the same instance gives true. Otherwise the
        /// categories are compared ordinally, so "A" and "a" differ, and two null categories count
        /// as equal.
        /// </summary>
        public override bool Equals(object obj) {
            ViewCategoryContext otherViewCategory = obj as ViewCategoryContext;

            bool equal = false;

            if (otherViewCategory != null) {
                if (ReferenceEquals(this, otherViewCategory)) {
                    equal = true;
                } else {
                    equal = String.Equals(this.Category, otherViewCategory.Category);
                }
            }
            return equal;
        }

        /// <summary>
        /// Equal instances return the same hash code, so hashed collections look
        /// instances up by Category.
        /// </summary>
        public override int GetHashCode() {
            // Category has a public setter, so changing it after the instance is stored in a
            // hashed collection leaves the entry under its old hash.
            return Category == null ? 0 : Category.GetHashCode();
        }
    }
    #endregion
}
