/*
 * Wraps another configuration object and forwards every read, write, subset, copy and enumeration
 * call to it unchanged. Before forwarding, each of these members checks the wrapped reference and
 * throws SpcfInvalidOperationException if it is null, so a misconfigured wrapper fails on first
 * use rather than at construction. The wrapped object can be swapped at any time through the
 * Configuration property, and later calls go to the new target. A provider reference is stored
 * beside it and can be read or set through its own property.
 */
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.Primary.Config.Util;
namespace Intuit.Jalrato.Foundations.Primary.Config
{
    /// <summary>
    /// Adds no state of its own to the entries. Count, Keys, ModuleID and the rest report whatever
    /// the currently wrapped configuration reports at the moment of the call.
    /// </summary>
    internal class SpcfCachedConfiguration : SpcfConfiguration
    {
        private ISpcfConfigurationProvider mConfigurationProvider;
        /// <summary>
        /// Internal, so code in the same assembly can assign it directly and skip the Configuration
        /// property. Null is allowed here; it only causes the guarded members to throw.
        /// </summary>
        internal ISpcfConfiguration mConfiguration;
        /// <summary>
        /// The argument is not checked, so passing null builds a wrapper whose forwarding members
        /// all throw until Configuration is set.
        /// </summary>
        internal SpcfCachedConfiguration(
        ISpcfConfiguration configuration)
            : base()
        {
            this.mConfiguration = configuration;
        }
        public override ISpcfImmutableConfiguration ToImmutable()
        {
            // The same null guard and message open every forwarding member below. The check is
            // repeated on each call because the target can be replaced or cleared through
            // Configuration between calls.
            if (mConfiguration == null)
            {
                throw new SpcfInvalidOperationException(
                    "Configuration wrapped is null. Cannot perform the operation"
                );
            }
            return this.mConfiguration.ToImmutable();
        }
        public override void SetEntry(string key,
        object configValue)
        {
            if (mConfiguration == null)
            {
                throw new SpcfInvalidOperationException(
                    "Configuration wrapped is null. Cannot perform the operation"
                );
            }
            this.mConfiguration.SetEntry(key, configValue);
        }
        public override ISpcfImmutableConfiguration Subset(string prefix)
        {
            if (mConfiguration == null)
            {
                throw new SpcfInvalidOperationException(
                    "Configuration wrapped is null. Cannot perform the operation"
                );
            }
            return this.mConfiguration.Subset(prefix);
        }
        public override bool IsEmpty()
        {
            if (mConfiguration == null)
            {
                throw new SpcfInvalidOperationException(
                    "Configuration wrapped is null. Cannot perform the operation"
                );
            }
            return this.mConfiguration.IsEmpty();
        }
        public override bool ContainsKey(string key)
        {
            if (mConfiguration == null)
            {
                throw new SpcfInvalidOperationException(
                    "Configuration wrapped is null. Cannot perform the operation"
                );
            }
            return this.mConfiguration.ContainsKey(key);
        }
        public override object GetEntry(string key)
        {
            if (mConfiguration == null)
            {
                throw new SpcfInvalidOperationException(
                    "Configuration wrapped is null. Cannot perform the operation"
                );
            }
            // Both GetEntry overloads call through the ISpcfImmutableConfiguration view of the
            // wrapped object rather than the ISpcfConfiguration reference.
            return ((ISpcfImmutableConfiguration)this.mConfiguration)
            .GetEntry(key);
        }
        public override object GetEntry(string key, object defaultValue)
        {
            if (mConfiguration == null)
            {
                throw new SpcfInvalidOperationException(
                    "Configuration wrapped is null. Cannot perform the operation"
                );
            }
            return ((ISpcfImmutableConfiguration)this.mConfiguration)
            .GetEntry(key, defaultValue);
        }
        /// <summary>
        /// Setting this redirects all later calls to the new target. Setting null makes them throw;
        /// neither accessor checks the value.
        /// </summary>
        internal virtual ISpcfConfiguration
         Configuration
        {
            set
            {
                this.mConfiguration = value;
            }
            get
            {
                return mConfiguration;
            }
        }
        /// <summary>
        /// Plain get and set with no null check. No other member in this class reads the provider.
        /// </summary>
        internal virtual ISpcfConfigurationProvider
         ConfigurationProvider
        {
            set
            {
                this.mConfigurationProvider = value;
            }
            get
            {
                return mConfigurationProvider;
            }
        }
        public override ISpcfConfiguration
         Copy
        {
            get
            {
                if (mConfiguration == null)
                {
                    throw new SpcfInvalidOperationException(
                        "Configuration wrapped is null. Cannot perform the operation"
                    );
                }
                // Returns the wrapped object's copy, so the result is a copy of the target, not of
                // this wrapper.
                return this.mConfiguration.Copy;
            }
        }
        public override ISpcfIterator<string>
         Keys
        {
            get
            {
                if (mConfiguration == null)
                {
                    throw new SpcfInvalidOperationException(
                        "Configuration wrapped is null. Cannot perform the operation"
                    );
                }
                return this.mConfiguration.Keys;
            }
        }
        public override SpcfMap<string, object>
         ConfigurationEntries
        {
            get
            {
                if (mConfiguration == null)
                {
                    throw new SpcfInvalidOperationException(
                        "Configuration wrapped is null. Cannot perform the operation"
                    );
                }
                return this.mConfiguration.ConfigurationEntries;
            }
        }
        public override int Count
        {
            get
            {
                if (mConfiguration == null)
                {
                    throw new SpcfInvalidOperationException(
                        "Configuration wrapped is null. Cannot perform the operation"
                    );
                }
                return this.mConfiguration.Count;
            }
        }
        public override string ModuleID
        {
            get
            {
                if (mConfiguration == null)
                {
                    throw new SpcfInvalidOperationException(
                        "Configuration wrapped is null. Cannot perform the operation"
                    );
                }
                return this.mConfiguration.ModuleID;
            }
            set
            {
                if (mConfiguration == null)
                {
                    throw new SpcfInvalidOperationException(
                        "Configuration wrapped is null. Cannot perform the operation"
                    );
                }
                // Writes straight through to the wrapped configuration. After the target is
                // swapped, ModuleID reads the new target's value.
                this.mConfiguration.ModuleID = value;
            }
        }
    }
}
