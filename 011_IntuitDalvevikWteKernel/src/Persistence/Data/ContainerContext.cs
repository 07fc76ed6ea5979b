namespace Intuit.Dalvevik.Wte.Kernel.Persistence.Data {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Intuit.Dalvevik.Map.SerializationEx;

    /// <summary>
    /// The container context represents a top level Persistence container.  A top level persistence container
    /// is write one, no one overwrites the content, subsequent writes mean new containers.
    /// </summary>
    [Serializable]
    public class ContainerContext : IMatchable<ContainerContext, ContainerContext.SearchCriteria> {

        /// <summary>
        /// Specifies the Title of the <see cref="ContainerContext"></see>
        /// </summary>
        private string myName = String.Empty;

        /// <summary>
        /// Specifies the Protection status of the <see cref="ContainerContext"></see>
        /// </summary>
        private DataProtection myProtectionStatus;

        /// <summary>
        /// Specifies the Type of the <see cref="ContainerContext"></see>
        /// </summary>
        private string myType;

        /// <summary>
        /// Specifies the Policy of the <see cref="ContainerContext"></see>
        /// </summary>
        private string myPolicy;

        /// <summary>
        /// Specifies the Status of the <see cref="ContainerContext"></see>
        /// </summary>
        private Status myCurrentStatus;

        /// <summary>
        /// Keep track of the key value pairs
        /// </summary>
        private IDictionary<string, string> myMetaData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerContext"/> class.
        /// </summary> 
        private ContainerContext() {
            // Every construction path except the copy constructor starts here, so MetaData is
            // never null on a freshly built container.
            this.MetaData = new Dictionary<string, string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerContext"/> class.
        /// </summary>
        /// <param name="policy">Container Policy</param>
        public ContainerContext(string policy)
            : this() {
            this.myName = Guid.NewGuid().ToString();
            // The status is set directly rather than through Name, because the Name setter would
            // mark a GUID name as Named. The GUID stays in myName, but Name reports empty while
            // the status is Unnamed.
            this.CurrentStatus = Status.Unnamed;
            this.Policy = policy;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerContext"/> class.
        /// </summary>
        /// <param name="policy">Container Policy</param>
        /// <param name="containerName">Container Name</param>
        public ContainerContext(string policy, string containerName)
            : this() {
            this.Policy = policy;
            // The field is written directly, so a null or empty containerName still yields a Named
            // container, and Name then returns that null or empty value.
            this.myName = containerName;
            this.CurrentStatus = Status.Named;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerContext"/> class.
        /// </summary>
        /// <param name="container">Container</param>
        public ContainerContext(ContainerContext container) {
            // An unnamed source reports an empty Name, so its generated GUID is not carried over
            // and the copy's myName is empty.
            this.Name = container.Name;
            // This must run after Name is assigned, because the Name setter derives a status from
            // the name. For example, a source that is Named with an empty name would otherwise
            // turn Unnamed in the copy.
            this.CurrentStatus = container.CurrentStatus;
            // This copies the entries into a new dictionary, so metadata edits to the copy do not
            // show in the source.
            this.MetaData = container.MetaData == null ? null : new Dictionary<string, string>(container.MetaData);
            this.Policy = container.Policy;
            this.Type = container.Type;
            this.ProtectionStatus = container.ProtectionStatus;
        }

        #region Search Criteria Flags
        /// <summary>
        /// Flags used when searching for persistence based containers.
        /// </summary>
        [Flags]
        public enum SearchCriteria : int {
            /// <summary>
            /// Container's State.
            /// </summary>
            CurrentStatus = 0x001,

            /// <summary>
            /// Container's Name.  If an empty name is given, a default will be provided
            /// by the searching component.
            /// </summary> 
            Name = 0x002,

            /// <summary>
            /// Container's Policy.  If no policy is provided, the container's search it will assume
            /// either the remote client policy is in effect, or by the container's search utility.
            /// </summary> 
            Policy = 0x004,

            /// <summary>
            /// Container's Protection Status. If Protected, data in the container will be encrypted,
            /// else the data is in clear text.
            /// </summary>
            ProtectionStatus = 0x008,

            /// <summary>
            /// Container's Type.  If empty, and not None, default will be used provided by searching utility.    
            /// </summary>
            Type = 0x010,

            /// <summary>
            /// Container's MetaData. To search for one section, don't set the section to null!
            /// Every empty list container will assume all records/ sections are to be returned!
            /// </summary>
            MetaData = 0x020,

            /// <summary>
            /// All Search Criteria Except MetaData
            /// </summary>
            AllExceptMetaData = CurrentStatus | Name | Policy | ProtectionStatus | Type,

            /// <summary>
            /// All Search Criteria
            /// </summary>
            All = CurrentStatus | Name | Policy | ProtectionStatus | Type | MetaData
        }
        #endregion

        #region Status
        #endregion
        /// <summary>
        /// Defines a container's state.
        /// </summary>
        [Serializable]
        public enum Status {
            /// <summary>
            /// This container has not been named yet.
            /// </summary> 
            Unnamed,

            /// <summary>
            /// This container has been named.
            /// </summary> 
            Named
        }

        #region DataProtection
        #endregion
        /// <summary>
        /// Defines the protection status
        /// </summary>
        public enum DataProtection {
            /// <summary>
            /// Unprotected record
            /// </summary> 
            Unprotectd,

            /// <summary>
            /// Protected state
            /// </summary>     
            Protected
        }

        #region Operator Override - Equality [Public]
        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="right">Container Context</param>
        /// <param name="left">Container Context</param>
        /// <returns>True if equal</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Scope = "member",Target = "Intuit.Dalvevik.Wte.Kernel.Persistence.Data.SectionContext.op_Equality(Intuit.Dalvevik.Wte.Kernel.Persistence.Data.SectionContext,Intuit.Dalvevik.Wte.Kernel.Persistence.Data.SectionContext):System.Boolean")]
        public static bool operator ==(ContainerContext left, ContainerContext right) {
            // This calls the static object.Equals rather than comparing with ==, because "left ==
            // null" would re-enter this operator and recurse.
            if (Equals(null, left)) {
                return Equals(null, right);
            }

            return left.Equals(right);
        }
        #endregion

        #region Operator Override - Inequality [Public]
        /// <summary>
        /// Inequality operator
        /// </summary>
        /// <param name="right">Container Context</param>
        /// <param name="left">Container Context</param>
        /// <returns>True if not equal</returns>
        public static bool operator !=(ContainerContext left, ContainerContext right) {
            return !(left == right);
        }
        #endregion
        #region Public methods
        #region Equals - Override [Public]
        /// <summary>
        /// Equals Override
        /// </summary>
        /// <param name="obj">Test condition</param>
        /// <returns>True/false value</returns>
        public override bool Equals(object obj) {
            // Unqualified Equals with two arguments resolves to the static object.Equals, so this
            // null test does not go through the overloaded ==.
            if (Equals(obj, null)) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            // Objects of different runtime types still get compared when both have the same
            // immediate base class. Only types unrelated at that level are rejected here.
            if (this.GetType() != obj.GetType()
            && this.GetType().BaseType != obj.GetType().BaseType) {
                return false;
            }

            ContainerContext container = obj as ContainerContext;

            // The as-cast yields null when obj is not a ContainerContext, for example a sibling
            // type that passed the base-class test above.
            if (Equals(null, container)) {
                return false;
            }

            // This compares through the Name getter, so two unnamed containers with different
            // GUIDs compare equal on name.
            if (Name != container.Name) {
                return false;
            }

            if (Type != container.Type) {
                return false;
            }

            if (CurrentStatus != container.CurrentStatus) {
                return false;
            }

            if (Policy != container.Policy) {
                return false;
            }

            if (ProtectionStatus != container.ProtectionStatus) {
                return false;
            }

            DictionaryComparer<string, string> keyValueComparer = new DictionaryComparer<string, string>();
            // Any nonzero result from the dictionary comparer is treated as a mismatch.
            if (keyValueComparer.Compare(this.MetaData, container.MetaData) != 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a HashCode built from the fields compared by Equals
        /// </summary>
        /// <returns>Value based HashCode</returns>
        public override int GetHashCode() {
            unchecked {
                int hash = (Name ?? String.Empty).GetHashCode();
                hash = (hash * 31) + (Type ?? String.Empty).GetHashCode();
                hash = (hash * 31) + (Policy ?? String.Empty).GetHashCode();
                hash = (hash * 31) + (int)CurrentStatus;
                hash = (hash * 31) + (int)ProtectionStatus;
                return hash;
            }
        }
        #endregion

        #region Clone - [Public]
        /// <summary>
        /// Perfroms a deep copy out from Serialization
        /// </summary>
        /// <returns>Copy by value</returns>
        public ContainerContext Clone() {
            return SerializationUtil.Clone(this);
        }
        #endregion
        #endregion

        /// <summary>
        /// Gets or sets ProtectionStatus
        /// </summary>
        /// <value>ProtectionStatus</value>
        public DataProtection ProtectionStatus {
            get { return myProtectionStatus; }
            set { myProtectionStatus = value; }
        }

        /// <summary>
        /// Gets or sets the name of the package.
        /// </summary>
        /// <value>The name.</value>
        /// Set the name to empty string to create an unnamed container
        public string Name {
            get {
                // An unnamed container hides its stored name, such as the GUID from the
                // single-argument constructor, and reports an empty string instead.
                if (this.CurrentStatus == Status.Unnamed) {
                    return String.Empty;
                }
                return this.myName;
            }

            set {
                this.myName = value;
                // Both null and empty names mark the container Unnamed, and any other value marks
                // it Named, so assigning Name always resets CurrentStatus.
                if (String.IsNullOrEmpty(this.myName)) {
                    this.CurrentStatus = Status.Unnamed;
                } else {
                    this.CurrentStatus = Status.Named;
                }
            }
        }

        /// <summary>
        /// Gets or sets the template type.
        /// </summary>
        /// <value>The template type.</value>
        /// This is the type of content that will be stored in this container.
        public string Type {
            get { return this.myType; }
            set { this.myType = value; }
        }

        /// <summary>
        /// Gets or sets the policy.
        /// </summary>
        /// <value>The policy.</value>
        public string Policy {
            get { return this.myPolicy; }
            set { this.myPolicy = value; }
        }

        /// <summary>
        /// Gets or sets the current status.
        /// </summary>
        /// <value>The current status.</value>
        /// The status indicates whether or not a container has been named before.
        public Status CurrentStatus {
            get { return this.myCurrentStatus; }
            set { this.myCurrentStatus = value; }
        }

        /// <summary>
        /// Gets or sets the meta data.
        /// </summary>
        /// <value>The meta data.</value>
        /// The key-value pairs are reserved for META information of
        /// the type of container this represents, e.g. "author" added when using a
        /// PDF container type.  In addition, META data will represent the status
        /// of the content e.g., Christmas.  This will aid us in customizing containers
        /// extending existing containers imported from other systems (e.g., NetIQ export/
        /// import services).
        public IDictionary<string, string> MetaData {
            get { return this.myMetaData; }
            set { this.myMetaData = value; }
        }

        /// <summary>
        /// Matches the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="criteria">The criteria.</param>
        /// <returns>
        /// A value indicating operation success.
        /// </returns>
        public bool Match(ContainerContext context, ContainerContext.SearchCriteria criteria) {
            ContainerComparer comparer = new ContainerComparer(criteria);
            return this.Match(context, comparer);
        }

        /// <summary>
        /// Matches the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="comparer">The comparer.</param>
        /// <returns>
        /// A value indicating operation success.
        /// </returns>
        public bool Match(ContainerContext context, IComparer<ContainerContext> comparer) {
            // This instance is passed as the left operand, and context as the right.
            if (comparer.Compare(this, context) == 0) {
                return true;
            }

            return false;
        }

        #region ************ Helper Class Utility **************
        /// <summary>
        /// Used to compare container contexts. This is an imutable class.
        /// </summary>
        private class ContainerComparer : IComparer<ContainerContext> {
            /// <summary>
            /// Here, we declare a set criteria storing as a bit flag. 
            /// </summary>
            private SearchCriteria myCriteria;

            #region Constructor Declaration
            /// <summary>
            /// Initializes a new instance of the <see cref="ContainerComparer"/> class.
            /// </summary>
            private ContainerComparer() {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ContainerComparer"/> class.
            /// </summary>
            /// <param name="criteria">Search Criteria</param>
            public ContainerComparer(SearchCriteria criteria) {
                this.myCriteria = criteria;
            }
            #endregion

            #region IComparer<ContainerContext> Members
            /// <summary>
            /// Compare declaration
            /// </summary>
            /// <param name="left">Container Left</param>
            /// <param name="right">Container Right</param>
            /// <returns>Returns -1 or 0</returns>            
            public int Compare(ContainerContext left, ContainerContext right) {
                // Compare returns only 0 or -1, so it tells match from no match and cannot be used
                // to sort containers.
                int found = 0; // found success
                int notFound = -1;  // not found

                // Each flagged field must agree for a match. A criteria value of 0 skips every
                // check, so any two containers match.
                if ((myCriteria & ContainerContext.SearchCriteria.MetaData) != 0) {
                    DictionaryComparer<string, string> keyValueComparer = new DictionaryComparer<string, string>();
                    if (keyValueComparer.Compare(left.MetaData, right.MetaData) != 0) {
                        return notFound;
                    }
                }

                if ((myCriteria & ContainerContext.SearchCriteria.CurrentStatus) != 0) {
                    if (!Equals(right.CurrentStatus, left.CurrentStatus)) {
                        return notFound;
                    }
                }

                if ((myCriteria & ContainerContext.SearchCriteria.Name) != 0) {
                    // Name is read through the getter, so any two Unnamed containers match on Name
                    // whatever their stored GUIDs are.
                    if (!String.Equals(right.Name, left.Name)) {
                        return notFound;
                    }
                }

                if ((myCriteria & ContainerContext.SearchCriteria.Policy) != 0) {
                    // Static String.Equals treats two nulls as equal but null and "" as different.
                    // Policy and Type are never defaulted by the constructors, so a null value
                    // will not match an empty one.
                    if (!String.Equals(right.Policy, left.Policy)) {
                        return notFound;
                    }
                }

                if ((myCriteria & ContainerContext.SearchCriteria.ProtectionStatus) != 0) {
                    if (!Equals(right.ProtectionStatus, left.ProtectionStatus)) {
                        return notFound;
                    }
                }

                if ((myCriteria & ContainerContext.SearchCriteria.Type) != 0) {
                    if (!String.Equals(right.Type, left.Type)) {
                        return notFound;
                    }
                }

                return found;
            }

            #endregion
        }
        #endregion
    }
}
