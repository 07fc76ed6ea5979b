using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Primary.Config.Util
{
    /// <summary>
    /// Utility class for managing a subset configuration. A subset can be created by using
    /// this utility class's getSubset method.
    /// </summary>
    /// <remarks>
    /// Design notes: shared by SpcfDocNodeConfiguration and SpcfInMemoryConfiguration. 
    /// Alternative implementations include:
    /// - Implement a common base class and inherit the subset implementation.
    /// - Define two versions of subset implementation, one in each class.
    /// - Move the subset implementation to SpcfConfigurationImpl
    /// </remarks>
    internal class SpcfSubsetConfiguration
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SpcfSubsetConfiguration()
        {
        }

        /// <summary>
        /// Get a subset based on a prefix.
        /// </summary>
        /// <param name="parent">parent config instance</param>
        /// <param name="prefix">prefix for the subset config instance, must not be null</param>
        /// <returns>
        /// an immutable ISpcfImmutableConfiguration instance that contains the subset of the parent's
        /// entries with the given prefix.
        /// </returns>
        /// <exception cref="SpcfIllegalArgumentException">if the prefix is null</exception>
        public static ISpcfImmutableConfiguration GetSubset(ISpcfImmutableConfiguration parent, String prefix)
        {
            SpcfParamValidator.CheckIsNotNull(parent, "parent");
            SpcfParamValidator.CheckIsNotNull(prefix, "prefix");

            // An empty parent always gives the shared Empty instance, whatever the prefix.
            if (parent.IsEmpty())
            {
                return SpcfImmutableConfiguration.Empty;
            }

            // An empty prefix returns the parent instance itself, not an immutable copy.
            if (prefix.Length == 0)
            {
                return parent;
            }

            // first adjust the prefix, making sure it ends with a '.'
            if (!prefix.EndsWith("."))
            {
                // The prefix is normalised to end with a dot, so "db" and "db." behave the same.
                prefix += ".";
            }

            // For "db." the length is 3, and the node name is "db".
            int prefixLength = prefix.Length;
            // the prefixed node name without '.'
            string prefixNodeName = prefix.Substring(0, prefixLength - 1);

            SpcfInMemoryConfiguration subset = null;

            // now go through the 'parent' configuration keys, adding needed entries
            // to the subset configuration
            ISpcfIterator<String> keys = parent.Keys;
            while (keys.HasNext())
            {
                String key = keys.Next();
                string newKey = null;
                // A key equal to the bare node name, such as "db", is stored in the subset under
                // the empty key "".
                if (key.Equals(prefixNodeName))
                {
                    newKey = "";
                }
                else if (key.StartsWith(prefix))
                {
                    // "db.host" becomes "host". "dbx.host" does not match because the prefix
                    // includes the dot.
                    newKey = key.Substring(prefixLength);
                }

                // else no match. This is not the entry we're looking for. Move on.
                if (newKey != null)
                {
                    // found something to copy to the subset

                    if (subset == null)
                    {
                        // The subset is created only on the first match, so a prefix with no
                        // matching keys allocates nothing.
                        subset = new SpcfInMemoryConfiguration();
                    }
                    subset.SetEntry(newKey, parent.GetEntry(key));
                }
            }

            if (subset == null)
            {
                // No matching key gives the shared Empty instance.
                return SpcfImmutableConfiguration.Empty;
            }

            return subset.ToImmutable();
        }
    }
}
