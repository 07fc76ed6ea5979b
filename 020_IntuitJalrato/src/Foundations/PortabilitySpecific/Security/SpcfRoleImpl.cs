/*
 * Holds a role made of a required name and a role type. Two roles are equal when both strings
 * match, and GetHashCode combines the same two strings. The one-argument constructor sets the role
 * type to "". The two-argument constructor checks that the role type is not blank. So a role built
 * with one argument never equals a role with the same name built with two arguments.
 */
using System;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Security;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Security {

    /// <summary>
    /// [Internal class not documented (for now)]
    /// </summary>
    internal class SpcfRoleImpl : SpcfRole {

        #region Public_Methods

        public SpcfRoleImpl(String name) {
            // The name is checked by SpcfParamValidator before anything is stored.
            SpcfParamValidator.CheckIsNotNullOrBlankString(name, "name");
            this.mName = name;
            // Stores "" instead of null, so Equals and GetHashCode always have a role type to
            // compare.
            this.mRoleType = "";
        }

        public SpcfRoleImpl(String name, string roleType) {
            SpcfParamValidator.CheckIsNotNullOrBlankString(name, "name");
            SpcfParamValidator.CheckIsNotNullOrBlankString(roleType, "roleType");      
            this.mName = name;
            this.mRoleType = roleType;
        }

        /// <seealso cref="System.object#Equals(System.object)"/>
        public override Boolean Equals(object o) {
            if (o == null) {
                return false;
            }

            if (o is SpcfRoleImpl) {
                SpcfRoleImpl r = (SpcfRoleImpl) o;
                // For example, ("Admin", "") and ("Admin", "") are equal, but ("Admin", "") and
                // ("Admin", "Group") are not, because the role types differ.
                Boolean equal = mName != null && r.Name != null && mName.Equals(r.Name) && 
                    mRoleType != null && r.RoleType != null && mRoleType.Equals(r.RoleType);
                return equal;
            }
            else {
                return false;
            }
        }

        /// <seealso cref="System.object#GetHashCode()"/>
        public override int GetHashCode() {
            // With the same scheme as principals: 37 * 17 + hash(name), then that result times 37
            // plus hash(roleType).
            int result = 17;
            result = 37 * result + mName.GetHashCode();
            result = 37 * result + mRoleType.GetHashCode();      
            return result;
        }
        #endregion

        #region Public_Getters

        /// <seealso cref="Intuit.Spc.Foundations.Portability.Security.SpcfRole#getName()"/>
        public override String Name {
            get {
                return mName;
            }
        }

        /// <seealso cref="Intuit.Spc.Foundations.Portability.Security.SpcfRole#getRoleType()"/>
        public override String RoleType {
            get {
                return mRoleType;
            }
        }
        #endregion

        #region Private_Methods
        /// <summary>
        /// Private, so outside code must create a role through one of the constructors that take a
        /// name.
        /// </summary>
        private SpcfRoleImpl() {}
        #endregion

        #region Private_Attributes
        private String mName;
        private String mRoleType;
        #endregion
        
    } // class SpcfRoleImpl
} // namespace Intuit.Spc.Foundations.PortabilitySpecific.Security
