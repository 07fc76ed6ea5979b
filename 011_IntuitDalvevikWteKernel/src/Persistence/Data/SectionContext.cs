namespace Intuit.Dalvevik.Wte.Kernel.Persistence.Data {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Intuit.Dalvevik.Map.SerializationEx;

    /// <summary>
    /// The section context is the main card table marker of where a package is,
    /// the type, name, description, status (working/production).
    /// </summary>
    [Serializable]
    public class SectionContext : IMatchable<SectionContext, SectionContext.SearchCriteria> {

        /// <summary>
        ///  The package description, may be a resource name or short description of this package.
        /// </summary>
        private string myDescription;

        /// <summary>
        /// The name of the package
        /// </summary>
        private string myName;

        /// <summary>
        /// The package type (the package tag).
        /// </summary>
        private string myType;

        /// <summary>
        /// the package status: working (alpha layout), unit test (beta layout), of released
        /// (gold layout).
        /// Serves as package version information
        /// </summary>
        private string myVersion;

        /// <summary>
        /// Keep track of the key value pairs
        /// </summary>
        private IDictionary<string, string> myMetaData;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SectionContext"/> class.
        /// </summary>
        protected SectionContext() {
            // The field is assigned directly so the dictionary exists before the copy constructor
            // adds entries to it.
            this.myMetaData = new Dictionary<string, string>();

            // Initialize the strings to empty instead of null to ease searching comparing                
            this.Description = string.Empty;
            this.Name = string.Empty;
            this.Type = string.Empty;
            this.Version = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionContext"/> class.
        /// </summary>
        /// <param name="sectionName">Name of the section.</param>
        public SectionContext(string sectionName)
            : this() {
            // A null sectionName replaces the empty default, and Name then stays null.
            this.Name = sectionName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionContext"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public SectionContext(SectionContext context) : this() {
            this.Description = context.Description;
            this.Name = context.Name;
            this.Type = context.Type;
            this.Version = context.Version;            
            // The source's entries go into the new dictionary built by this(), so copy and source
            // do not share a dictionary. The source keys are unique, so Add cannot hit a duplicate
            // here.
            foreach(string key in context.MetaData.Keys) {
                this.MetaData.Add(key, context.MetaData[key]);
            }
        }        
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description {
            get { return this.myDescription; }
            set { this.myDescription = value; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name {
            get { return this.myName; }
            set { this.myName = value; }
        }

        /// <summary>
        /// Gets or sets the package tag.
        /// </summary>
        /// <value>The type.</value>
        public string Type {
            get { return this.myType; }
            set { this.myType = value; }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version {
            get { return this.myVersion; }
            set { this.myVersion = value; }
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
        #endregion

        #region Operator Overload
        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="left">Section Context</param>
        /// <param name="right">Section Context</param>
        /// <returns>True if equal</returns>
        [
        SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Scope="member", Target="Intuit.Dalvevik.Wte.Kernel.Persistence.Data.SectionContext.op_Equality(Intuit.Dalvevik.Wte.Kernel.Persistence.Data.SectionContext,Intuit.Dalvevik.Wte.Kernel.Persistence.Data.SectionContext):System.Boolean")
        ]
        public static bool operator ==(SectionContext left, SectionContext right) {
            if (Equals(null, left)) {
                return Equals(null, right); // e.g null == 3?
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Inequality operator
        /// </summary>
        /// <param name="left">Section Context</param>
        /// <param name="right">Section Context</param>
        /// <returns>True if not equal</returns>
        public static bool operator !=(SectionContext left, SectionContext right) {
            return !(left == right);
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Tests for equality
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>True/False</returns>
        public override bool Equals(object obj) {
            // Unqualified Equals with two arguments resolves to the static object.Equals, which
            // avoids the overloaded == operator.
            if (Equals(obj, null)) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            // The as-cast accepts SectionContext and its subclasses, and yields null for any other
            // type.
            SectionContext sectionContext = obj as SectionContext;
            // With a null left operand, the overloaded == falls through to the static
            // object.Equals, so this test does not recurse.
            if (null == sectionContext) {
                return false;
            }

            if (Equals(null, sectionContext)) {
                return false;
            }

            // String comparison here is by ordinal value. Null equals only null, so a section
            // whose Name was set to null differs from one left at the empty default.
            if (Name != sectionContext.Name) {
                return false;
            }

            if (Type != sectionContext.Type) {
                return false;
            }

            if (Description != sectionContext.Description) {
                return false;
            }

            if (Version != sectionContext.Version) {
                return false;
            }

            // Metadata is compared last, after the cheaper string fields, and any nonzero comparer
            // result is a mismatch.
            DictionaryComparer<string, string> keyValueComparer = new DictionaryComparer<string, string>();
            if (keyValueComparer.Compare(this.MetaData, sectionContext.MetaData) != 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Return HashCode built from the string fields compared by Equals
        /// </summary>
        /// <returns>Value based HashCode</returns>
        public override int GetHashCode() {
            unchecked {
                int hash = 17;
                hash = (hash * 31) + (Name == null ? 0 : Name.GetHashCode());
                hash = (hash * 31) + (Type == null ? 0 : Type.GetHashCode());
                hash = (hash * 31) + (Description == null ? 0 : Description.GetHashCode());
                hash = (hash * 31) + (Version == null ? 0 : Version.GetHashCode());
                return hash;
            }
        }

        /// <summary>
        /// Performs a deep copy
        /// </summary>
        /// <returns>Copy by value</returns>
        public SectionContext Clone() {
            return SerializationUtil.Clone(this);
        }
        #endregion

        #region IMatchable<SectionContext,SearchCriteria> Members

        #region Search Criteria Helper Class
        /// <summary>
        /// Search Criteria of SectionContext for Persistence Searching
        /// </summary>
        [Flags]
        public enum SearchCriteria : int {
            /// <summary>
            /// Section Context's Description
            /// </summary>
            Description = 0x001,

            /// <summary>
            /// Section Context's Name
            /// </summary>
            Name = 0x002,

            /// <summary>
            /// Section Context's Type
            /// </summary>
            Type = 0x004,

            /// <summary>
            /// Section Context's Version
            /// </summary>
            Version = 0x008,

            /// <summary>
            /// Section Context's Metadata
            /// </summary>
            MetaData = 0x010,

            /// <summary>
            /// All Section Context's criteria except Metadata
            /// </summary>
            AllExceptMetaData = Description | Name | Type | Version,

            /// <summary>
            /// All Section Context's criteria
            /// </summary>
            All = Description | Name | Type | Version | MetaData
        }

        /// <summary>
        /// Used to compare section contexts. This is an inmutable class.
        /// </summary>
        private class SectoinComparer : IComparer<SectionContext> {
            /// <summary>
            /// Here, we declare a set criteria storing as a bit flag.
            /// </summary>
            private SearchCriteria myCriteria;

            #region Constructor Declaration
            /// <summary>
            /// Initializes a new instance of the <see cref="SectoinComparer"/> class.
            /// </summary>
            private SectoinComparer() {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SectoinComparer"/> class.
            /// </summary>
            /// <param name="criteria">Search Criterial</param>
            public SectoinComparer(SearchCriteria criteria) {
                this.myCriteria = criteria;
            }
            #endregion

            #region IComparer<SectionContext> Members
            /// <summary>
            /// Perform check if LHS & RHS are equal and return status code
            /// </summary>
            /// <param name="left">Left hand side of comparer</param>
            /// <param name="right">Right hand side of comparer</param>
            /// <returns>Returns 0 or -1</returns>            
            public int Compare(SectionContext left, SectionContext right) {
                // Only 0 or -1 is ever returned, so this comparer signals match or no match and
                // gives no ordering.
                int found = 0; // assume we find left in right
                int notFound = -1; // bit miss it seems

                #region MetaData
                // Compare Meta Data (The magic is in key naming, i.e. "Created.On", "Created.By", etc...
                if ((this.myCriteria & SectionContext.SearchCriteria.MetaData) != 0) {
                    DictionaryComparer<string, string> keyValueComparer = new DictionaryComparer<string, string>();
                    if (keyValueComparer.Compare(left.MetaData, right.MetaData) != 0) {
                        return notFound;
                    }
                }
                #endregion
                #region Searching
                // Be specific about searching to avoid returning too many false positives
                if ((this.myCriteria & SectionContext.SearchCriteria.Description) != 0) {
                    if (!String.Equals(right.Description, left.Description)) {
                        return notFound;
                    }
                }

                if ((this.myCriteria & SectionContext.SearchCriteria.Name) != 0) {
                    // Unlike ContainerContext, the raw Name is compared here with no status rule
                    // in between.
                    if (!String.Equals(right.Name, left.Name)) {
                        return notFound;
                    }
                }

                if ((this.myCriteria & SectionContext.SearchCriteria.Type) != 0) {
                    if (!String.Equals(right.Type, left.Type)) {
                        return notFound;
                    }
                }

                if ((this.myCriteria & SectionContext.SearchCriteria.Version) != 0) {
                    if (!String.Equals(right.Version, left.Version)) {
                        return notFound;
                    }
                }
                #endregion

                return found;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Matches the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="criteria">The criteria.</param>
        /// <returns>
        /// A value indicating operation success.
        /// </returns>
        public bool Match(SectionContext context, SectionContext.SearchCriteria criteria) {
            // A new comparer is built for each call and holds only the criteria flags, so no state
            // carries between matches.
            SectoinComparer comparer = new SectoinComparer(criteria);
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
        public bool Match(SectionContext context, IComparer<SectionContext> comparer) {
            // This instance is the left operand, and context is the right.
            if (comparer.Compare(this, context) == 0) {
                return true;
            }

            return false;
        }
        #endregion
    }
}
