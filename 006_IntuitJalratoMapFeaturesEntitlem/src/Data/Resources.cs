using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data
{
    /// <summary>
    /// Represents a collection of Resource objects.
    /// </summary>
    public sealed class Resources
    {
        #region Declarations
        /// <summary>
        /// Keys are the lower-cased resource names, so enumeration and index lookup follow
        /// case-insensitive name order rather than insertion order.
        /// </summary>
        private SortedList mResourceSortedList = new SortedList();
        #endregion

        #region Construction
        public Resources()
        {
        }
        #endregion

        #region Methods

        public void ClearAllResources()
        {
            mResourceSortedList.Clear();
        }

        /// <summary>
        /// The number of resources.
        /// </summary>
        /// <returns></returns>
        public int GetResourceCount()
        {
            return mResourceSortedList.Count;
        }

        /// <summary>
        /// Gets the requirement based on the index since the xml is sorted by name.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Resource GetResource(int index)
        {
            // The index is a position in sorted-name order. Adding or removing a resource shifts
            // the index of every later entry.
            return (Resource)mResourceSortedList.GetByIndex(index);
        }

        /// <summary>
        /// Gets a resource based on the name. Names are not case sensitive.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Resource GetResource(string name)
        {
            // Lower-casing with the invariant culture makes "Name" and "NAME" the same key
            // whatever the machine locale. A null name throws NullReferenceException.
            string tmpKey = name.ToLower((CultureInfo.InvariantCulture));

            // SortedList returns null for a missing key, so an unknown name yields null rather
            // than throwing.
            return (Resource)mResourceSortedList[tmpKey];
        }

        /// <summary>
        /// Sets a resource. If a resource with the same name already exsists, it will be overwritten.
        /// </summary>
        /// <param name="resource"></param>
        public void SetResource(Resource resource)
        {
            // Must use the same invariant lower-casing as GetResource(string), or stored entries
            // would not be found by name.
            string tmpKey = resource.Name.ToLower(CultureInfo.InvariantCulture);

            //remove any that exist
            mResourceSortedList.Remove(tmpKey);

            //add
            mResourceSortedList[tmpKey] = resource;
        }

        /// <summary>
        /// Only child elements named exactly "NameValuePair" (case-sensitive) are loaded. Other
        /// nodes are skipped. A later duplicate name overwrites an earlier one.
        /// </summary>
        internal void AddResources(XmlElement element)
        {
            Resource resource;
            foreach (XmlNode resourceNode in element.ChildNodes)
            {
                if (resourceNode.Name == "NameValuePair")
                {
                    resource = new Resource((XmlElement)resourceNode);

                    SetResource(resource);
                }
            }
        }

        /// <summary>
        /// Entries are emitted in key order, so the output is sorted by lower-cased name. Each
        /// Resource supplies its own escaped XML.
        /// </summary>
        internal string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<Resources>");
            foreach (Resource resource in mResourceSortedList.Values)
            {
                sb.Append(resource.ToXml());
            }
            sb.Append("</Resources>");

            return sb.ToString();
        }

        public IEnumerator GetEnumerator()
        {
            return new ResourcesEnumerator(this);
        }

        #endregion

        #region ResourcesEnumerator
        /// <summary>
        /// Walks by index through the indexer. It does not detect changes to the list during
        /// enumeration.
        /// </summary>
        private class ResourcesEnumerator : IEnumerator
        {
            private Resources mResources;

            private int index;

            public ResourcesEnumerator(Resources resources)
            {
                this.mResources = resources;

                // Starts before the first element, so MoveNext must be called before Current, as
                // IEnumerator requires.
                this.index = -1;
            }

            public bool MoveNext()
            {
                index++;

                if (index >= mResources.GetResourceCount())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            public void Reset()
            {
                //reset the enumerator
                index = -1;
            }

            public object Current
            {
                get
                {
                    // Outside 0..Count-1 this goes through the indexer and throws a plain
                    // Exception rather than InvalidOperationException.
                    return mResources[index];
                }
            }
        }
        #endregion

        #region Class Properties ..

        /// <summary>
        /// Application can call requirements.Item(i) to get the ith Requirement from the
        /// collection.
        /// </summary>
        ///
        /// <param name='idx'>The index of a particlar requiremnt object to be returned.</param>
        ///
        /// <returns>The Requirement </returns>
        public Object this[int idx]
        {
            get
            {
                // Rejects negative or too-large indexes. With an empty list every index fails.
                if ((idx > -1) && (idx < mResourceSortedList.Count))
                {
                    return mResourceSortedList.GetByIndex(idx);
                }
                else
                {
                    throw new Exception("Invalid parameters");
                }
            }
        }
        #endregion
    }
}
