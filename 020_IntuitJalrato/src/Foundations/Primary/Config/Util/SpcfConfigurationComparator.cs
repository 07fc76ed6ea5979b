using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Primary.Config.Util
{
    /// <summary>
    /// <para>
    /// Compare two config objects for equality. Not really 'equals' because we 
    /// may do some type conversions during comparison.
    /// </para>
    /// <para>
    /// This class contains only class methods and is not intended to be instantiated.
    /// </para>
    /// </summary>
    internal class SpcfConfigurationComparator
    {
        /// <summary>
        /// The constructor is private so the class cannot be instantiated; use the static AreEqual.
        /// </summary>
        private SpcfConfigurationComparator()
        {
        }

        /// <summary>
        /// <para>
        /// Testing if two configuration instances contains the same list of keys
        /// and each key has the same value.
        /// </para>
        /// <para>
        /// Unlike the 'equals' method, this method handles the cases where the two
        /// containing the same key value pairs, but the actual config object instances
        /// may be different (e.g. SpcfFileConfiguration and SpcfDocNodeConfiguration).
        /// If this method is true, we know the two configurations load up the same
        /// information and should be treated the same throught our configuration system.
        /// </para>
        /// <para>
        /// If ever two config instances need to be reloaded occasionaly, you can compare
        /// them using this method. If they answer is "no change in data", you don't need
        /// to re-initialize them; thius resulting better performance.
        /// </para>
        /// </summary>
        /// <param name="oldConfig">old config instance, usually is the original(e.g. to be replaced)</param>
        /// <param name="newConfig">new config, usually is the newer one that carries a difference</param>
        /// <returns>
        /// true if two config are considered the same, even if they are different object types (e.g. SpcfFileConfiguration
        /// and SpcfDocNodeConfiguration).
        /// </returns>
        public static bool AreEqual(ISpcfImmutableConfiguration oldConfig, ISpcfImmutableConfiguration newConfig)
        {
            // handle trivial cases
            if (oldConfig == newConfig)
            {
                // The identity check also covers both arguments being null.
                return true;
            }

            if (oldConfig == null || newConfig == null)
            {
                return false;
            }

            // we know neither of them is null now
            if (oldConfig.Count != newConfig.Count)
            {
                // Differing counts fail fast. With equal counts, finding every old key in the new
                // configuration means the key sets match.
                return false;
            }

            // now, go piece by piece, and make sure they have the same list of keys,
            // and each key got the same value.
            ISpcfIterator<String> keys = oldConfig.Keys;
            while (keys.HasNext())
            {
                String key = keys.Next();
                if (!newConfig.ContainsKey(key))
                {
                    return false;
                }

                // they both contains the key. Now make sure the values match up

                object oldEntry = oldConfig.GetEntry(key);
                object newEntry = newConfig.GetEntry(key);
                // References are compared first, then old.Equals(new). Boxed values of different
                // numeric types, such as an int 1 and a long 1, are not Equal, so they make the
                // configurations differ.
                if (oldEntry != newEntry)
                {
                    if (!oldEntry.Equals(newEntry))
                    {
                        return false;
                    }
                }
            }

            // if all keys and values match out, we can say they're equal 
            return true;
        }
    }
}
