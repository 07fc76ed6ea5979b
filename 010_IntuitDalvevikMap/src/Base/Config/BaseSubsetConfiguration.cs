using System;
using System.ComponentModel;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// Defines concrete class to return subsets of sets of configurations.
    /// </summary>
    /// <remarks>
    /// This provides a quick way of deriving groups of related named configurations from a larger collection.
    /// <i>i.e.</i> when there is a property "app.console.resourcePath", you can create the subset "app.console"
    /// that will act like a configuration with property "resourcePath".
    /// <para>
    /// Or this class can be used directly.
    /// </para>
    /// </remarks>
    [Localizable(false)]
    public class BaseSubsetConfiguration
    {
        #region Constructor

        /// <summary>
        /// Creates a subset configuration.
        /// </summary>
        public BaseSubsetConfiguration()
        {
        }

        #endregion Constructor

        /// <summary>
        /// Gets subset of the specified parent configuration based on the prefix.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="prefix"></param>
        /// <returns>the subset of the specified parent configuration based on the prefix.</returns>
        /// <exception cref="System.ArgumentNullException">Either parent or prefix has a null value.</exception>
        public static IBaseImmutableConfiguration GetSubset(IBaseImmutableConfiguration parent, string prefix)
        {
            // Null checks come before the empty-parent shortcut.
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (prefix == null)
            {
                throw new ArgumentNullException("prefix");
            }
            // Common case: empty parent.
            if (parent.IsEmpty())
            {
                return BaseImmutableConfiguration.Empty;
            }

            // Common case: empty prefix.
            if (prefix.Length == 0)
            {
                // An empty prefix returns the parent itself, not a copy.
                return parent;
            }

            // Other cases.
            if (!prefix.EndsWith("."))
            {
                // A dot is added so that "app" does not match "application.x". For example, "app"
                // becomes "app.".
                prefix = prefix + ".";
            }

            int prefixLength = prefix.Length;

            // Special case for keys that match prefix without the '.'.
            string specialCaseKey = prefix.Substring(0, prefixLength - 1);

            BaseInMemoryConfiguration subset = null;
            // Matching is ordinal and case-sensitive. For example, "app.console.path" with prefix
            // "app.console" gives the key "path".
            foreach (string key in parent.Keys)
            {
                string subsetKey = null;
                if (key.Equals(specialCaseKey))
                {
                    subsetKey = "";
                }
                else if (key.StartsWith(prefix))
                {
                    subsetKey = key.Substring(prefixLength);
                }
                // Else, not a matching key.

                if (subsetKey != null)
                {
                    if (subset == null)
                    {
                        subset = new BaseInMemoryConfiguration();
                    }
                    subset.SetEntry(subsetKey, parent.GetEntry(key));
                }
            }
            // Having no matching keys yields the shared empty configuration rather than an empty
            // in-memory one.
            if (subset == null)
            {
                return BaseImmutableConfiguration.Empty;
            }
            else
            {
                return subset.ToImmutable();
            }
        }
    }
}
