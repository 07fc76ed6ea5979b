/*
 * Holds a principal's identity id, name, current realm, roles and effective realms, and answers
 * whether the principal is authenticated. The values are given once to the constructor and read
 * back through the overridden properties. CurrentRealm is the only one that can change afterwards.
 * Equals and GetHashCode combine all five values, so two instances with matching values compare as
 * equal.
 */
using System;

using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Security;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Security {

    /// <summary>
    /// [Internal class not documented (for now)]
    /// </summary>
    internal class SpcfPrincipalImpl : SpcfPrincipal {

        #region Public_Methods

        /// <summary>
        /// Stores the given references as they are, with no checks, so any of them may be null.
        /// </summary>
        public SpcfPrincipalImpl(String id, SpcfRealm realm, String name, SpcfList<SpcfRole> roles, SpcfList<SpcfRealm> effectiveRealms) {
            this.mGlobalIdentityId = id;
            this.mCurrentRealm = realm;
            this.mName = name;
            this.mRoles = roles;
            this.mRealms = effectiveRealms;
        }
        
        /// <seealso cref="Intuit.Spc.Foundations.Portability.Security.SpcfPrincipal#isAuthenticated()"/>
        public override Boolean IsAuthenticated() {
            // The only test is a non-null, non-empty id, so an id of "" counts as not
            // authenticated. Realm and roles play no part.
            Boolean authenticated = this.mGlobalIdentityId != null && this.mGlobalIdentityId.Length > 0;
            return authenticated;
        }

        public override Boolean Equals(object o) {
            if (o == null) {
                return false;
            }

            if (o is SpcfPrincipalImpl) {
                SpcfPrincipalImpl p = (SpcfPrincipalImpl) o;

                // Returns false if either side has a null Id, realm id or Name. Both CurrentRealm
                // values must be non-null before RealmId is read. Realms are matched by RealmId
                // only, while roles and realm lists use their own Equals.
                Boolean equal = this.Id != null && p.Id != null && this.Id.Equals(p.Id) &&
                    this.CurrentRealm.RealmId != null && p.CurrentRealm.RealmId != null && this.CurrentRealm.RealmId.Equals(p.CurrentRealm.RealmId) &&
                    this.Name != null && p.Name != null && this.Name.Equals(p.Name) &&
                    this.Roles.Equals(p.Roles) &&
                    this.Realms.Equals(p.Realms);

                return equal;
            }
            else {
                return false;
            }
        }

        public override int GetHashCode() {
            // Uses the multiply-by-37 scheme. For example, with a null Id the first step gives 37
            // * 17 + 0 = 629. The next value is then added to 37 * 629. Overflow wraps around in
            // the default unchecked context.
            int result = 17;
            result = 37 * result + (this.Id == null ? 0 : this.Id.GetHashCode());
            // Hashes the realm object itself, so setting CurrentRealm changes the hash code of
            // this principal.
            result = 37 * result + this.CurrentRealm.GetHashCode();
            result = 37 * result + (this.Name == null ? 0 : this.Name.GetHashCode());
            result = 37 * result + this.Roles.GetHashCode();
            result = 37 * result + this.Realms.GetHashCode();

            return result;
        }
        #endregion

        #region Public_Getter

        /// <seealso cref="Intuit.Spc.Foundations.Portability.Security.SpcfPrincipal#getId()"/>
        public override String Id {
            get {
                return this.mGlobalIdentityId;
            }
        }

        /// <seealso cref="Intuit.Spc.Foundations.Portability.Security.SpcfPrincipal#getName()"/>
        public override String Name {
            get {
                return this.mName;
            }
        }

        /// <seealso cref="Intuit.Spc.Foundations.Portability.Security.SpcfPrincipal#getCurrentRealm()"/>
        override public SpcfRealm CurrentRealm {
            get {
                return this.mCurrentRealm;
            }
            // CurrentRealm is the only value that can be replaced after construction.
            set {
                this.mCurrentRealm = value;
            }
        }

        /// <seealso cref="Intuit.Spc.Foundations.Portability.Security.SpcfPrincipal#getRealms()"/>
        override public SpcfList<SpcfRealm> Realms {
            get {
                return this.mRealms;
            }
        }

        /// <seealso cref="Intuit.Spc.Foundations.Portability.Security.SpcfPrincipal#getRoles()"/>
        override public SpcfList<SpcfRole> Roles {
            get {
                return this.mRoles;
            }
        }
        #endregion

        #region Private_Attributes
        private String mGlobalIdentityId;
        private SpcfRealm mCurrentRealm;
        private SpcfList<SpcfRealm> mRealms;
        private String mName;
        private SpcfList<SpcfRole> mRoles;
        #endregion

    } // class SpcfPrincipalImpl
} // namespace Intuit.Spc.Foundations.PortabilitySpecific.Security
