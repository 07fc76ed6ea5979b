/*
 * Manages one key-restricted entitlement for a single secondary license number and offering code.
 * It keeps the working values in a KeyRestrictedEntitlementData, stores a serialized
 * KeyRestrictedEntitlementDataSet in the entitlement data store, and calls the primary entitlement
 * server to acquire, renew and release keys and to query server-side state. The constructor
 * records the identifiers, loads the persisted server specifier and binds the machine name when
 * the manifest allows that type. Most local queries reread the data set through
 * ReadKeyDataFromDisk instead of caching it. Calls that change stored data hold a mutex named
 * after the offering code and license number while they read, modify and save. Server calls open a
 * connection through ConnectToPrimary and close it in a finally block.
 */
using System;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
    /// <summary>
    /// Implements the KeyRestrictedEntitlement1 COM entitlement type.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class KeyRestrictedEntitlement1 : Entitlement, IKeyRestrictedEntitlement1
    {
        /// <summary>
        /// Default partition name.
        /// </summary>
        public static readonly string DefaultPartitionName = "DefaultPartitionName";

        /// <summary>
        /// Logger instance.
        /// </summary>
        private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Passed as the retry count every time this class calls GetLockedMutexOnString, so all
        /// locking paths here share the same retry setting.
        /// </summary>
        private static readonly int mMutexRetryCount = 2;

        /// <summary>
        /// FileInfo for the manifest file.
        /// </summary>
        private FileInfo mManifestFileInfo;

        /// <summary>
        /// KeyRestrictedEntitlementData instance.
        /// </summary>
        private KeyRestrictedEntitlementData mData;

        /// <summary>
        /// Mutex name.
        /// </summary>
        private string mMutexName;

        /// <summary>
        /// This property Gets or Sets the partition that this offering belongs to. 
        /// The value is optional and defaults to DefaultPartitionName. A partition allows for a subset of keys to be controlled.
        /// The name is a logical grouping. If no name is provided then "DefaultPartitionName" will be used.
        /// You can set the string resource "DefaultPartitionName" to be the new value.
        /// The value is persistent for future offerings.
        /// </summary>
        /// <remarks>May throw System.ArgumentOutOfRangeException if the property is set with an empty or null string.</remarks>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public string PartitionName
        {
            // Returns the partition name held in memory in mData. Nothing is read from the store,
            // so the value is whatever the setter or KeyRestrictedEntitlementData itself left
            // there. Any exception is logged and rethrown.
            get
            {
                try
                {
                    mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
                    mLog.Info(@"ECAPI " + MethodBase.GetCurrentMethod().DeclaringType + @"." + MethodBase.GetCurrentMethod().Name + @" returned = " + mData.PartitionName);
                    return mData.PartitionName;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }

            // Validation runs through ErrorUtilities before anything is assigned. Only the
            // in-memory mData changes here, and the setter writes nothing to disk, unlike the
            // server specifier setter. The stored name is later passed to the server as the
            // partition argument of Acquire in RequestKey.
            set
            {
                try
                {
#pragma warning disable 0618
                    mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), value);
#pragma warning restore 0618
                    
                    ErrorUtilities.ValidateArgumentsNotEmpty("PartitionName", value);
#pragma warning disable 0618
                    if (value == null)
                    {
                        // A null value stores the string looked up in the common strings under the
                        // DefaultPartitionName key, not the literal text "DefaultPartitionName".
                        mData.PartitionName = EntitlementClient.Common.Utilities.General.GetCommonStringsEntry(DefaultPartitionName);
                    }
#pragma warning restore 0618
                    else
                    {
                        mData.PartitionName = value;
                    }
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the entitlement server connection specifier for this offering. 
        /// Use this property to override the endpoint provided in the offering ENS for an individual offering's server connection specifier.
        /// The value is optional, if not provided the primary licenses a;; ready set for the ENS or ENV zip file will be used. 
        /// If more than one primary license exist, you must set this property to be able to connect to a server.
        /// The value is peristent for future offerings.
        /// </summary>
        public IEntitlementServerConnectionSpecifier EntitlementServerConnectionSpecifier
        {
            // Returns the specifier now in mData. Either the constructor filled it from the
            // persisted data set, or a later call to the setter replaced it. This getter only logs
            // the returned value and makes no Method log call.
            get
            {
                try
                {
                    mLog.Info(@"ECAPI " + MethodBase.GetCurrentMethod().DeclaringType + @"." + MethodBase.GetCurrentMethod().Name + @" returned = " + mData.ServerSpecifier);
                    return mData.ServerSpecifier;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }

            // The setter rejects null through ErrorUtilities before the cast. It then replaces the
            // in-memory specifier and writes it to disk at once, so every later server call on
            // this instance and every ConnectToPrimary use the new endpoint.
            set
            {
                try
                {
#pragma warning disable 0618
                    mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), value);
#pragma warning restore 0618
                    ErrorUtilities.ValidateArgumentsNotNull("EntitlementServerConnectionSpecifier", value);

                    // The cast needs the concrete EntitlementServerConnectionSpecifier type. Any
                    // other implementation of the interface raises InvalidCastException, which the
                    // catch below logs and rethrows.
                    mData.ServerSpecifier = (EntitlementServerConnectionSpecifier)value;
                    // Saving here means the next instance built for the same license and offering
                    // finds this specifier in LookUpServerSpecifier.
                    SaveServerSpecifier();
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves the server specifier to disk.
        /// </summary>
        private void SaveServerSpecifier()
        {
            // Holds the mutex for this offering and license across the read and the save. A
            // concurrent RequestKey, RenewKey, ReleaseKey or RegisterOfferingStart on the same
            // pair therefore cannot interleave its own read-modify-save and drop this update. This
            // method has no catch; exceptions go to the calling setter, which logs and rethrows
            // them.
            MutexWrapper mutex = null;
            try
            {
                mutex = EntitlementClient.Common.Utilities.General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);

                // Rereading the stored set, instead of building a new one, keeps the stored key
                // records. SaveKeyDataToDisk then overwrites only the set's ServerSpecifier with
                // the value from mData before serializing.
                KeyRestrictedEntitlementDataSet dataSet = ReadKeyDataFromDisk();
                SaveKeyDataToDisk(dataSet);
            }
            finally
            {
                // The mutex variable is still null if GetLockedMutexOnString threw, and then
                // nothing is released.
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }
        }

        /// <summary>
        /// Set the machine identified information. Depending on the server restriction you
        /// will set the machine ID with this method. An example usage is: SetBindableResourceId("machine", "John's Machine");
        /// </summary>
        /// <param name="bindableType">The type of bindable id that you will be specifying.</param>
        /// <param name="bindableResourceId">The unique identifier of the machine.</param>
        /// <remarks>May throw ArgumentOutOfRangeException if the entitlement id is invalid or bindableResourceId contains a pipe (|) character.</remarks>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public void SetBindableResourceId(string bindableType, string bindableResourceId)
        {
            // The validated pair is added only to the in-memory ResourceList and nothing is
            // written to disk. RequestKey sends the list to the server as an argument of Acquire,
            // so binding must happen before a key is requested on this instance.
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), bindableType, bindableResourceId);
#pragma warning restore 0618
                
                ErrorUtilities.ValidateStringArguments("bindableType", bindableType, "bindableResourceId", bindableResourceId);

                // The pipe check runs before the type check. For example, "machine" with "WS01|2"
                // fails here with ArgumentOutOfRangeException even if "machine" is an allowed
                // type.
                if (bindableResourceId.IndexOf("|") != -1)
                {
                    throw new ArgumentOutOfRangeException("bindableResourceId cannot contain a pipe (|) character");
                }

                // The type must be one of the manifest's enabled identified resource types for
                // this license and offering. ValidBindableType compares them without regard to
                // case, so "Machine" is accepted when the manifest lists "machine".
                if (!ValidBindableType(bindableType, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode))
                {
                    throw new ArgumentOutOfRangeException("Bindable Resource Type of " + bindableType + " is invalid for the offering code: " + mData.SecondaryOfferingCode);
                }

                // mData.ResourceList is the same collection the constructor may already have
                // filled with an automatic "machine" entry.
                mData.ResourceList.AddKeyValue(bindableType, bindableResourceId);
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Checks if the bindable type is valid or not.
        /// </summary>
        /// <param name="bindableType">The type of bindable id that you will be specifying.</param>
        /// <param name="secondaryLicenseNumber">The license number of the offering.</param>
        /// <param name="secondaryOfferingCode">The product ID of the offering.</param>
        /// <returns>true if the bindable type is valid, false if invalid.</returns>
        private bool ValidBindableType(string bindableType, string secondaryLicenseNumber, string secondaryOfferingCode)
        {
            // Reads the allowed types from the manifest on every call without caching, so the
            // check always follows the manifest's current contents.
            string[] idTypes = KeyRestrictedEntitlementData.GetSecondaryEnabledIdentifiedResourceType(mManifestFileInfo, secondaryLicenseNumber, secondaryOfferingCode);
            // Both sides are lowercased with the invariant culture, so the match ignores case and
            // does not depend on the user's locale. For example, "MACHINE" and "Machine" both
            // become "machine". An empty type list falls through the loop and returns false.
            string type = bindableType.ToLower(CultureInfo.InvariantCulture);

            for (int i = 0; i < idTypes.Length; i++)
            {
                if (idTypes[i].ToLower(CultureInfo.InvariantCulture).Equals(type))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="manifestFileInfo">File info for the offering being aquired.</param>
        /// <param name="secondaryLicenseNumber">License number for the offering.</param>
        /// <param name="secondaryOfferingCode">Offering Code for the offering.</param>
        internal KeyRestrictedEntitlement1(FileInfo manifestFileInfo, string secondaryLicenseNumber, string secondaryOfferingCode)
        {
            // The order matters: mManifestFileInfo and the license and offering fields of mData
            // must be set before LookUpServerSpecifier. ReadKeyDataFromDisk finds the data store
            // and the stored set through exactly those values.
            try
            {
                mLog.Info(@"ECAPI " + string.Format(
                    CultureInfo.CurrentCulture, "Creating KeyRestrictedEntitlement1 with secondaryLicenseNumber='{0}' and secondaryOfferingCode='{1}'",
                    secondaryLicenseNumber, secondaryOfferingCode));
                mManifestFileInfo = manifestFileInfo;
                mData = new KeyRestrictedEntitlementData();
                mData.ManifestFileInfo = mManifestFileInfo;
                mData.SecondaryLicenseNumber = secondaryLicenseNumber;
                mData.SecondaryOfferingCode = secondaryOfferingCode;
                // The mutex name is the offering code followed by the license number. For example,
                // offering "ABC" and license "123" give "ABC123". Every instance for that pair
                // locks the same name in its mutating methods.
                mMutexName = secondaryOfferingCode + secondaryLicenseNumber;

                // Looks up the persisted specifier first, then binds the machine. A failure in
                // either step, including PropertyNotFoundException when the manifest lacks the
                // resource type property, is logged and rethrown, so no instance is created.
                LookUpServerSpecifier();
                AddMachineBindableResource(secondaryLicenseNumber, secondaryOfferingCode);
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Look up the server specifier from the persisted data.
        /// </summary>
        private void LookUpServerSpecifier()
        {
            // If ServerSpecifier is non-null, this is because the client set it with the EntitlementServerConnectionSpecifier accessor.
            // Do not do a server specifier lookup in that case, we want to use the value specified by the client.
            if (mData.ServerSpecifier != null)
            {
                return;
            }

            // When no XML has been stored, ReadKeyDataFromDisk returns a new set built from the
            // identifiers, and the specifier copied here is whatever that new set holds.
            KeyRestrictedEntitlementDataSet dataSet = ReadKeyDataFromDisk();
            mData.ServerSpecifier = dataSet.ServerSpecifier;
        }

        /// <summary>
        /// Adds machine bindable resource.
        /// </summary>
        /// <param name="secondaryLicenseNumber">License number.</param>
        /// <param name="secondaryOfferingCode">Offering code.</param>
        private void AddMachineBindableResource(string secondaryLicenseNumber, string secondaryOfferingCode)
        {
            // This is the same manifest lookup that ValidBindableType uses. A null result means
            // the property is missing, and construction stops with PropertyNotFoundException.
            string[] types = KeyRestrictedEntitlementData.GetSecondaryEnabledIdentifiedResourceType(mManifestFileInfo, secondaryLicenseNumber, secondaryOfferingCode);

            if(types == null)
            {
                throw new PropertyNotFoundException("The property SECONDARY_ENABLED_IDENTIFIED_RESOURCE_TYPE is required.");
            }

            // Only the "machine" type is bound automatically, using GetMachineName. The loop
            // returns at the first match, so a manifest that lists "machine" twice in different
            // cases still adds one entry. Any other allowed type has to be supplied through
            // SetBindableResourceId.
            for (int i = 0; i < types.Length; i++)
            {
                string name = types[i].ToLower(CultureInfo.InvariantCulture);
                if (name.Equals(@"machine"))
                {
                    mData.ResourceList.AddKeyValue(@"machine", GetMachineName());
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the state of this entitlement.
        /// </summary>
        public IKeyRestrictedEntitlement1State State
        {
            // ValidateKeyData runs first, so incomplete key data throws before the store is read.
            // The state is then computed from a fresh disk read on every call, so changes saved by
            // other instances for the same pair are seen. This read takes no mutex.
            get
            {
                try
                {
#pragma warning disable 0618
                    mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618
                    mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                        mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                    mData.ValidateKeyData();

                    // CalculateState checks the stored records against the current values in
                    // mData. RequestKey and RenewKey make the same call to refuse work when the
                    // status is Inactive.
                    IKeyRestrictedEntitlement1State state = ReadKeyDataFromDisk().CalculateState(mData);
                    mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1}, Return Status={2}, Return Reason={3}",
                        MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name,
                        state.Status.ToString(), state.Reason.ToString()));
                    return state;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Get the amount of time consumed since the entitlement began.
        /// </summary>
        /// <param name="daysConsumed">Days consumed.</param>
        /// <param name="hoursConsumed">Hours consumed.</param>
        /// <param name="minutesConsumed">Minutes consumed.</param>
        public void GetTimeConsumedSinceStart(out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
        {
            // Unlike the other local queries, this method does not call ValidateKeyData. It reads
            // the persisted StartedUsageDate and passes it to the base class
            // CalculateTimeConsumed, with Entitlement.InfiniteStateUsage as the second argument,
            // to fill the three outputs.
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618

                mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                KeyRestrictedEntitlementDataSet dataset = ReadKeyDataFromDisk();
                CalculateTimeConsumed(dataset.StartedUsageDate, Entitlement.InfiniteStateUsage,
                    out daysConsumed, out hoursConsumed, out minutesConsumed);

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned daysConsumed={2}, hoursConsumed={3}, minutesConsumed={4}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        daysConsumed, hoursConsumed, minutesConsumed));
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Get the amount of time remaining in the current state.
        /// </summary>
        /// <param name="status">State that we are checking.</param>
        /// <param name="daysRemaining">Days remaining.</param>
        /// <param name="hoursRemaining">Hours remaining.</param>
        /// <param name="minutesRemaining">Minutes remaining.</param>
        /// <returns>true if within the current state the usage is limited.</returns>
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public bool GetTimeRemainingInState(KeyRestrictedEntitlement1Status status, out int daysRemaining, out int hoursRemaining, out int minutesRemaining)
        {
            // Validates the key data and then hands the work to the freshly read data set. Both
            // the returned flag and the three remaining-time outputs come from
            // KeyRestrictedEntitlementDataSet.GetTimeRemainingInState for the requested status. No
            // mutex is taken because nothing is saved.
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), status);
#pragma warning restore 0618

                mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                mData.ValidateKeyData();
                bool result = ReadKeyDataFromDisk().GetTimeRemainingInState(mData, status, out daysRemaining, out hoursRemaining, out minutesRemaining);

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned daysRemaining={2}, hoursRemaining={3}, minutesRemaining={4}, returned={5}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name, daysRemaining, hoursRemaining, minutesRemaining, result));
                return result;
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Get the amount of time consumed for the entitlement in the specified state.
        /// </summary>
        /// <param name="status">State that we are checking.</param>
        /// <param name="daysConsumed">Days consumed.</param>
        /// <param name="hoursConsumed">Hours consumed.</param>
        /// <param name="minutesConsumed">Minutes consumed.</param>
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public void GetTimeConsumedInState(KeyRestrictedEntitlement1Status status, out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
        {
            // Read-only like the remaining-time query: it validates, rereads the set and lets it
            // fill the consumed days, hours and minutes for the given status.
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), status);
#pragma warning restore 0618

                mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                mData.ValidateKeyData();
                ReadKeyDataFromDisk().GetTimeConsumedInState(mData, status, out daysConsumed, out hoursConsumed, out minutesConsumed);

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned daysConsumed={2}, hoursConsumed={3}, minutesConsumed={4}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        daysConsumed, hoursConsumed, minutesConsumed));
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Register an offering start.  This function increments the count on the license.
        /// Good idea to call this function each time your offering starts.  If not called then
        /// the Start counts will not be properly calculated in any of your states.
        /// This function is not idempotent and every call will cause the start count to be incremented.
        /// This function is available even if the offering is in another state.
        /// </summary>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public void RegisterOfferingStart()
        {
            // Key data is validated before the mutex is taken, so invalid data throws without
            // locking. The set is then read, updated and saved while the mutex is held.
            MutexWrapper mutex = null;
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618
                mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                mData.ValidateKeyData();
                mutex = EntitlementClient.Common.Utilities.General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);

                KeyRestrictedEntitlementDataSet dataSet = ReadKeyDataFromDisk();
                // The save happens only when the data set's RegisterOfferingStart returns true. A
                // false result leaves the stored start counts exactly as they were.
                if (dataSet.RegisterOfferingStart(mData))
                {
                    SaveKeyDataToDisk(dataSet);
                }
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
            finally
            {
                // The finally block releases and closes the mutex whether the registration
                // succeeded, returned false or threw.
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }
        }

        /// <summary>
        /// Get the number of starts remaining within the current state.
        /// </summary>
        /// <param name="status">States that we are checking against.</param>
        /// <returns>Returns the number of starts remaining.</returns>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public int GetOfferingStartsRemainingInState(KeyRestrictedEntitlement1Status status)
        {
            // A read-only query: it validates, rereads the set and returns its count of starts
            // remaining for the given status. No mutex is taken.
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), status);
#pragma warning restore 0618
                mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                mData.ValidateKeyData();

                int result = ReadKeyDataFromDisk().GetOfferingStartsRemainingInState(mData, status);

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned={2}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        result));

                return result;
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Get the number of starts being consumed within the current state.
        /// </summary>
        /// <param name="status">States that we are checking against.</param>
        /// <returns>Returns the number of starts consumed.</returns>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public int GetOfferingStartsConsumedInState(KeyRestrictedEntitlement1Status status)
        {
            // Mirrors GetOfferingStartsRemainingInState but returns the consumed count from the
            // freshly read set.
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), status);
#pragma warning restore 0618
                mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                mData.ValidateKeyData();
                int result = ReadKeyDataFromDisk().GetOfferingStartsConsumedInState(mData, status);

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned={2}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        result));

                return result;
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the machine name that will be used to bind identified. Returns the name of the machine.
        /// </summary>
        private static string GetMachineName()
        {
            // In a remote session the name comes from WinApiAccess and gets a " (Remote)" suffix.
            // For example, a remote client named "WS01" yields "WS01 (Remote)", while a local
            // session yields Environment.MachineName. The result is used both as the automatic
            // "machine" binding and as the machine argument of Acquire.
            if (WinApiAccess.IsRemoteSession())
            {
                return WinApiAccess.GetRemoteMachineName() + @" (Remote)";
            }

            return Environment.MachineName;
        }

        /// <summary>
        /// Get the usage type for the given state. This might return different usages, even for the same state, depending on its position in the state cycle.
        /// </summary>
        /// <param name="status">State that we are checking.</param>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public StateUsageType GetUsageTypeForState(KeyRestrictedEntitlement1Status status)
        {
            // The set is built only from the identifiers and the manifest's property data. No
            // stored XML is read and ValidateKeyData is not called, so the answer depends on the
            // manifest and the given status, not on any recorded usage.
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), status);
#pragma warning restore 0618
                mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                KeyRestrictedEntitlementDataSet dataSet = new KeyRestrictedEntitlementDataSet(
                    mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode);
                dataSet.FillWithPropertyData(mManifestFileInfo);
                StateUsageType usageType = dataSet.GetUsageTypeForState(status);

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned={2}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        usageType.ToString()));
                        
                return usageType;
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns true if the key has been acquired.
        /// </summary>
        public bool IsKeyAcquired
        {
            // Validates the key data and then asks a freshly read set through IsValidKeyAcquired.
            // RequestKey and ReleaseKey call the set's IsKeyAcquired instead, which is a separate
            // method.
            get
            {
                try
                {
#pragma warning disable 0618
                    mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618
                    mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                        mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                    mData.ValidateKeyData();
                    bool result = ReadKeyDataFromDisk().IsValidKeyAcquired(mData);
                    mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned={2}", MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        result.ToString()));
                    return result;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Connect to the primary license server. If the session expires while automatically reconnecting within the 
        /// Entitlement Server COM+ object, an exception will be thrown.
        /// </summary>
        /// <param name="connection">The opened EntitlementServerConnection.</param>
        private void ConnectToPrimary(out EntitlementServerConnection connection)
        {
            // The connection is assigned to the out parameter before Open runs. Because out
            // parameters are passed by reference, the caller's variable already holds it if Open
            // throws, so the caller's finally can still close it. Closing is always the caller's
            // job.
            connection = new EntitlementServerConnection(mData.ServerSpecifier);
            connection.Open();
        }

        /// <summary>
        /// Gets a key for this entitlement from the primary server and reports the outcome as a
        /// KeyRequestRenewStatus. If this pair already holds a key, it tries to renew that key
        /// before acquiring a new one. The whole exchange runs under the pair's mutex, and the
        /// finally block closes the connection before it releases the mutex.
        /// </summary>
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public KeyRequestRenewStatus RequestKey()
        {
            KeyRequestRenewStatus result = KeyRequestRenewStatus.Success;
            MutexWrapper mutex = null;
            EntitlementServerConnection connection = null;
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618
                mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                mData.ValidateKeyData();
                mutex = EntitlementClient.Common.Utilities.General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
                KeyRestrictedEntitlementDataSet dataSet = ReadKeyDataFromDisk();

                // An Inactive secondary returns InvalidSecondaryStatus before any connection is
                // opened. The finally block still releases the mutex.
                if (dataSet.CalculateState(mData).Status == KeyRestrictedEntitlement1Status.Inactive)
                {
                    mLog.Info(@"Cannot request a key when in secondary is in inactive status.");
                    result = KeyRequestRenewStatus.InvalidSecondaryStatus;
                    mLog.Info(string.Format(
                            CultureInfo.CurrentCulture,
                            @"{0}.{1} returned={2}",
                           MethodBase.GetCurrentMethod().DeclaringType,
                            MethodBase.GetCurrentMethod().Name,
                            result));
                    return result;
                }

                ConnectToPrimary(out connection);

                bool acquire = true;
                // When a key is already recorded, the server is first asked to renew the existing
                // ticket, so a second key is not taken for the same holder.
                if (dataSet.IsKeyAcquired(mData))
                {
                    KeyRestrictedEntitlementData data = null;
                    try
                    {
                        // IncrementRequestCount returns the stored record whose Ticket is sent
                        // with Renew. If the renewal succeeds, acquire is cleared and no new
                        // ticket is requested.
                        data = dataSet.IncrementRequestCount(mData);
                        connection.EntitlementServer.Renew(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber, data.Ticket);
                        acquire = false;
                    }
                    catch (SessionNotFoundException snfe)
                    {
                        // The server no longer knows the session, so the request count is reset
                        // and execution falls through to the acquire branch to get a new ticket.
                        mLog.Info(snfe.Message);
                        data.ResetRequestCount();
                    }
                    catch (InvalidStatusException ise)
                    {
                        // The primary server refused, so the increment made above is undone. The
                        // result becomes InvalidPrimaryStatus and no acquire is attempted. The
                        // ticket output of DecrementRequestCount is not used here.
                        mLog.Info(ise.Message);
                        string ticket;
                        data.DecrementRequestCount(out ticket);
                        result = KeyRequestRenewStatus.InvalidPrimaryStatus;
                        acquire = false;
                    }

                    // The set is saved after a successful renewal and after either handled
                    // exception. Any other exception skips this save and reaches the outer catch,
                    // which logs and rethrows it.
                    SaveKeyDataToDisk(dataSet);
                }

                if (acquire)
                {
                    // A new key record is added to the in-memory set. It is written to disk only
                    // after Acquire returns a ticket and the save below succeeds.
                    KeyRestrictedEntitlementData data = dataSet.AddKeyData(mData);
                    try
                    {
                        // The server receives the server specifier's offering code and license
                        // number, the partition name, all bound resources, the machine name and
                        // this entitlement's secondary identifiers.
                        data.Ticket = connection.EntitlementServer.Acquire(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber,
                            mData.PartitionName, mData.ResourceList, GetMachineName(), mData.SecondaryOfferingCode, mData.SecondaryLicenseNumber);
                        SaveKeyDataToDisk(dataSet);
                    }
                    catch (PartitionNotFoundException pnfe)
                    {
                        // The three mapped failures set a status and return it without saving, so
                        // the record added by AddKeyData never reaches disk.
                        mLog.Info(pnfe.Message);
                        result = KeyRequestRenewStatus.InvalidPartitionName;
                    }
                    catch (NotEnoughKeysException nek)
                    {
                        mLog.Info(nek.Message);
                        result = KeyRequestRenewStatus.DeniedNoKeysAvailable;
                    }
                    catch (InvalidStatusException ise)
                    {
                        mLog.Info(ise.Message);
                        result = KeyRequestRenewStatus.InvalidPrimaryStatus;
                    }
                    catch
                    {
                        // If Acquire returned a ticket but a later step, such as the save, threw,
                        // the ticket is released on the server so it does not stay held without a
                        // stored record. The exception is then rethrown.
                        if (data.Ticket != null)
                        {
                            connection.EntitlementServer.Release(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber, data.Ticket);
                        }
                        throw;
                    }
                }
                mLog.Info(string.Format(
                        CultureInfo.CurrentCulture,
                        @"{0}.{1} returned={2}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name, result));
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
            finally
            {
                // Cleanup order: the connection is closed first, then the mutex is released and
                // closed. Both checks skip whatever was never created.
                if (connection != null)
                {
                    connection.Close();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Renews the ticket already recorded for this pair on the primary server and returns the
        /// outcome as a KeyRequestRenewStatus. Unlike RequestKey, it never acquires a new ticket.
        /// The read, the server call and the save all happen under the pair's mutex.
        /// </summary>
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public KeyRequestRenewStatus RenewKey()
        {
            KeyRequestRenewStatus result = KeyRequestRenewStatus.Success;
            KeyRestrictedEntitlementDataSet dataSet = null;
            MutexWrapper mutex = null;
            EntitlementServerConnection connection = null;
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618
                mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                mData.ValidateKeyData();
                mutex = EntitlementClient.Common.Utilities.General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);
                dataSet = ReadKeyDataFromDisk();

                // As in RequestKey, an Inactive secondary returns InvalidSecondaryStatus before
                // any connection is opened.
                if (dataSet.CalculateState(mData).Status == KeyRestrictedEntitlement1Status.Inactive)
                {
                    mLog.Info(@"Cannot renew a key when in secondary is in inactive status.");
                    result = KeyRequestRenewStatus.InvalidSecondaryStatus;
                    mLog.Info(string.Format(
                            CultureInfo.CurrentCulture,
                            @"{0}.{1} returned={2}",
                            MethodBase.GetCurrentMethod().DeclaringType,
                            MethodBase.GetCurrentMethod().Name,
                            result));
                    return result;
                }

                KeyRestrictedEntitlementData data = dataSet.RenewRequest(mData);
                // If RenewRequest returns no record, or a record without a ticket, the method
                // returns KeyNotAcquired without connecting and without saving.
                if (data == null || data.Ticket == null)
                {
                    mLog.Info(@"Cannot renew a key not acquired.");
                    result = KeyRequestRenewStatus.KeyNotAcquired;
                }
                else
                {
                    ConnectToPrimary(out connection);

                    try
                    {
                        // The renewal is sent with the server specifier's offering code and
                        // license number, which identify the primary license.
                        connection.EntitlementServer.Renew(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber, data.Ticket);
                    }
                    catch (InvalidStatusException ise)
                    {
                        // The primary server's status refuses the renewal: the result is
                        // InvalidPrimaryStatus and the record's request count is decremented.
                        mLog.Info(ise.Message);
                        result = KeyRequestRenewStatus.InvalidPrimaryStatus;
                        string ticket;
                        data.DecrementRequestCount(out ticket);
                    }
                    catch (SessionNotFoundException snfe)
                    {
                        // The server has no session for the ticket: the result is KeyNotAcquired
                        // and the count is decremented as in the case above.
                        mLog.Info(snfe.Message);
                        result = KeyRequestRenewStatus.KeyNotAcquired;
                        string ticket;
                        data.DecrementRequestCount(out ticket);
                    }
                    // The set is saved after success and after both handled failures. Other
                    // exceptions skip the save and are logged and rethrown.
                    SaveKeyDataToDisk(dataSet);
                }

                mLog.Info(string.Format(
                        CultureInfo.CurrentCulture,
                        @"{0}.{1} returned={2}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        result));
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Releases the entitlement from use in this computer.
        /// </summary>
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public bool ReleaseKey()
        {
            // The result starts as true. It becomes false when no key is recorded or when the data
            // file path is not set.
            bool result = true;
            MutexWrapper mutex = null;
            EntitlementServerConnection connection = null;
            KeyRestrictedEntitlementDataSet dataSet = null;

            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618
#pragma warning disable 0618
                mLog.Info(string.Format(
#pragma warning restore 0618
                    CultureInfo.CurrentCulture,
                    @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                    mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                mData.ValidateKeyData();

                // Validation comes before the lock, and the read, decrement and save below all
                // happen while the pair's mutex is held.
                mutex = EntitlementClient.Common.Utilities.General.GetLockedMutexOnString(mMutexName, mMutexRetryCount);

                dataSet = ReadKeyDataFromDisk();
                // With no key recorded, the method returns false without contacting the server and
                // without saving.
                if (!dataSet.IsKeyAcquired(mData))
                {
                    mLog.Info(@"Key not acquired, cannot release.");
                    result = false;
                }
                else
                {

                    string ticket = null;
                    // DecrementRequestCount lowers the stored count. The server is contacted only
                    // when it returns true, using the ticket it outputs. Otherwise only the lower
                    // count is saved.
                    if (dataSet.DecrementRequestCount(mData, out ticket))
                    {
                        try
                        {
                            ConnectToPrimary(out connection);
                        }
                        catch(Exception)
                        {
                            // If the connection cannot be opened, the decremented count is saved
                            // before the exception is rethrown, so the local count stays lowered.
                            SaveKeyDataToDisk(dataSet);
                            throw;
                        }

                        // The ticket from DecrementRequestCount is released under the primary
                        // license's offering code and license number.
                        connection.EntitlementServer.Release(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber, ticket);
                    }
                    // Reached after a successful release, or when no release was needed, and
                    // persists the decremented set.
                    SaveKeyDataToDisk(dataSet);
                }
                mLog.Info(string.Format(
#pragma warning disable 0618
                        CultureInfo.CurrentCulture,
                        @"{0}.{1} returned={2}",
                        MethodBase.GetCurrentMethod().DeclaringType,
#pragma warning restore 0618
                        MethodBase.GetCurrentMethod().Name,
                        result.ToString()));
            }
            catch (DataFilePathNotSetException pathex)
            {
                // DataFilePathNotSetException becomes a false result, logged at Info level,
                // instead of an exception. Every other exception is logged as an error and
                // rethrown.
                mLog.Info(pathex.Message);
                result = false;
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the server license's entitlement server offering state.
        /// </summary>
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public IOfferingEntitlement1State EntitlementServerState
        {
            // Only the server specifier is validated, not the full key data, since the query needs
            // just the primary license identity. The server returns status and reason as strings,
            // which are turned into enum values.
            get
            {
                EntitlementServerConnection connection = null;
                try
                {
#pragma warning disable 0618
                    mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618
                    mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                        mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                    mData.ServerSpecifier.Validate();
                    ConnectToPrimary(out connection);

                    string status, reason;
                    connection.EntitlementServer.GetState(mData.ServerSpecifier.OfferingCode,
                                                    mData.ServerSpecifier.LicenseNumber, out status, out reason);
                    // Enum.Parse matches member names with case sensitivity. A string that names
                    // no member throws ArgumentException, which is logged and rethrown, and the
                    // finally block still closes the connection.
                    OfferingEntitlement1Status offeringStatus = (OfferingEntitlement1Status)Enum.Parse(typeof(OfferingEntitlement1Status), status);
                    OfferingEntitlement1Reason offeringReason = (OfferingEntitlement1Reason)Enum.Parse(typeof(OfferingEntitlement1Reason), reason);
                    OfferingEntitlement1State state = new OfferingEntitlement1State(offeringStatus, offeringReason);
                    mLog.Info(string.Format(CultureInfo.CurrentCulture,
                            @"{0}.{1} status={2}, reason={3}",
                            MethodBase.GetCurrentMethod().DeclaringType,
                            MethodBase.GetCurrentMethod().Name,
                            status,
                            reason));
                    return state;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Get the properties associated with the server license's offering.
        /// </summary>
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public IOfferingProperties EntitlementServerOfferingProperties
        {
            // Like EntitlementServerState, this validates only the server specifier before
            // connecting. It returns the offering properties for the primary license, wrapped in
            // OfferingProperties.
            get
            {
                EntitlementServerConnection connection = null;
                try
                {
#pragma warning disable 0618
                    mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618
                    mLog.Info(string.Format(CultureInfo.CurrentCulture, @"KRE1 property values are: PartitionName={0}, SecondaryLicenseNumber={1}, SecondaryOfferingCode={2}, ServerSpecifier={3}, BoundResource={4}",
                        mData.PartitionName, mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode, mData.ServerSpecifier, mData.ResourceList));

                    mData.ServerSpecifier.Validate();
                    ConnectToPrimary(out connection);
                    // The server returns the properties, and OfferingProperties wraps them.
                    var properties = connection.EntitlementServer.GetOfferingProperties(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber);
                    IOfferingProperties offeringProperties = new OfferingProperties(properties);
                    mLog.Info(string.Format(CultureInfo.CurrentCulture,
                            @"{0}.{1} is returning the offering properties",
                            MethodBase.GetCurrentMethod().DeclaringType,
                            MethodBase.GetCurrentMethod().Name));
                    return offeringProperties;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Get the number of elapsed starts within the offering's current state.
        /// </summary>
        /// <param name="status">States that we are checking against.</param>
        /// <returns>Returns the number of starts consumed within this state.</returns>
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public int GetEntitlementServerOfferingStartsConsumedInState(OfferingEntitlement1Status status)
        {
            // Asks the server for the starts consumed on the primary license. The status is sent
            // as its enum member name through ToString. Key data is validated before a connection
            // is opened.
            EntitlementServerConnection connection = null;
            int result = 0;
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), status);
#pragma warning restore 0618
                mData.ValidateKeyData();
                ConnectToPrimary(out connection);

                result =
                    connection.EntitlementServer.GetEntitlementServerOfferingStartsConsumedInState(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber, status.ToString());

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned={2}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        result));
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the number of starts remaining within the offering's current state.
        /// </summary>
        /// <param name="status">State of the offering, to be queried.</param>
        /// <returns>Returns the number of starts remaining for the offering.</returns>
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public int GetEntitlementServerOfferingStartsRemainingInState(OfferingEntitlement1Status status)
        {
            // The same pattern as the consumed-starts query, returning the server's count of
            // starts remaining for the named status.
            EntitlementServerConnection connection = null;
            int result = 0;
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), status);
#pragma warning restore 0618
                mData.ValidateKeyData();
                ConnectToPrimary(out connection);

                result =
                    connection.EntitlementServer.GetEntitlementServerOfferingStartsRemainingInState(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber, status.ToString());

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned={2}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        result));

            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Get the amount of time consumed for the entitlement server license in the specified state.
        /// </summary>
        /// <param name="status">State that we are checking.</param>
        /// <param name="daysConsumed">Days consumed.</param>
        /// <param name="hoursConsumed">Hours consumed.</param>
        /// <param name="minutesConsumed">Minutes consumed.</param>
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public void GetEntitlementServerTimeConsumedInState(OfferingEntitlement1Status status, out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
        {
            // The outputs are zeroed before the try so they are definitely assigned, whichever way
            // control leaves the method.
            EntitlementServerConnection connection = null;
            daysConsumed = 0;
            hoursConsumed = 0;
            minutesConsumed = 0;
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), status);
#pragma warning restore 0618
                mData.ValidateKeyData();
                ConnectToPrimary(out connection);

                connection.EntitlementServer.GetEntitlementServerTimeConsumedInState(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber, status.ToString(),
                    out daysConsumed, out hoursConsumed, out minutesConsumed);

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned daysConsumed={2}, hoursConsumed={3}, minutesConsumed={4}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        daysConsumed, hoursConsumed, minutesConsumed));
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Get the amount of time remaining in the current state for the server license.
        /// </summary>
        /// <param name="status">State that we are checking.</param>
        /// <param name="daysRemaining">Days remaining.</param>
        /// <param name="hoursRemaining">Hours remaining.</param>
        /// <param name="minutesRemaining">Minutes remaining.</param>
        /// <returns>true if within the current state, the usage is limited</returns>
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        public bool GetEntitlementServerTimeRemainingInState(OfferingEntitlement1Status status, out int daysRemaining, out int hoursRemaining, out int minutesRemaining)
        {
            // The outputs and result start at zero and false. The server call then overwrites them
            // with its remaining time and its flag for the named status.
            EntitlementServerConnection connection = null;
            daysRemaining = 0;
            hoursRemaining = 0;
            minutesRemaining = 0;
            bool result = false;
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), status);
#pragma warning restore 0618
                mData.ValidateKeyData();
                ConnectToPrimary(out connection);

                result = connection.EntitlementServer.GetEntitlementServerTimeRemainingInState(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber, status.ToString(),
                    out daysRemaining, out hoursRemaining, out minutesRemaining);

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned: {2}, daysRemaining={3}, hoursRemaining={4}, minutesRemaining={5}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        result.ToString(), daysRemaining, hoursRemaining, minutesRemaining));
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Get the amount of time consumed since the entitlement began.
        /// </summary>
        /// <param name="daysConsumed">Days consumed.</param>
        /// <param name="hoursConsumed">Hours consumed.</param>
        /// <param name="minutesConsumed">Minutes consumed.</param>
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void GetEntitlementServerTimeConsumedSinceStart(out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
        {
            // Asks the server for the time consumed since start on the primary license. Here the
            // server, not CalculateTimeConsumed, does the calculation, unlike
            // GetTimeConsumedSinceStart.
            EntitlementServerConnection connection = null;
            daysConsumed = 0;
            hoursConsumed = 0;
            minutesConsumed = 0;
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod());
#pragma warning restore 0618
                mData.ValidateKeyData();
                ConnectToPrimary(out connection);

                connection.EntitlementServer.GetEntitlementServerTimeConsumedSinceStart(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber,
                                                                                             out daysConsumed, out hoursConsumed, out minutesConsumed);

                mLog.Info(string.Format(CultureInfo.CurrentCulture,
                        @"{0}.{1} returned daysConsumed={2}, hoursConsumed={3}, minutesConsumed={4}",
                        MethodBase.GetCurrentMethod().DeclaringType,
                        MethodBase.GetCurrentMethod().Name,
                        daysConsumed, hoursConsumed, minutesConsumed));
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Sync the entitlement's state on the primary server over the internet.
        /// </summary>
        /// <param name="gatewayUrl">The gateway URL.</param>
        [SuppressMessage(@"Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void SyncServerEntitlementViaInternet(string gatewayUrl)
        {
            // The gateway URL is validated before the key data. The server performs the sync for
            // the primary license's offering code and license number.
            try
            {
#pragma warning disable 0618
                mLog.Method(LogApi.ECAPI, MethodBase.GetCurrentMethod(), gatewayUrl);
#pragma warning restore 0618
                ErrorUtilities.ValidateStringArguments("gatewayUrl", gatewayUrl);
                
                mData.ValidateKeyData();

                EntitlementServerConnection connection = null;
                // The inner finally closes the connection before the outer catch logs and rethrows
                // any failure.
                try
                {
                    ConnectToPrimary(out connection);
                    connection.EntitlementServer.SyncServerEntitlementViaInternet(mData.ServerSpecifier.OfferingCode, mData.ServerSpecifier.LicenseNumber, gatewayUrl);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Save entitlement data to disk.
        /// </summary>
        /// <param name="dataSet">Data to be saved.</param>
        private void SaveKeyDataToDisk(KeyRestrictedEntitlementDataSet dataSet)
        {
            // A null set raises ApplicationException, and nothing is written.
            if (dataSet == null)
            {
                throw new ApplicationException("unexpected null data set.");
            }
            // The in-memory specifier overwrites the one that was read, so every save stores the
            // current mData specifier. SaveServerSpecifier depends on this.
            dataSet.ServerSpecifier = mData.ServerSpecifier;

            String xml = XmlSerializerUtilities.ToXml(dataSet);
            // Strips the XML declaration, keeping everything after the first '>'. For example,
            // "<?xml version=\"1.0\"?><Root/>" becomes "<Root/>". ReadKeyDataFromDisk later parses
            // the text without a declaration.
            if (xml.StartsWith(@"<?xml version="))
            {
                int index = xml.IndexOf('>');
                if (index != -1)
                {
                    xml = xml.Substring(index + 1, xml.Length - index - 1);
                }
            }

            // The store is found through the manifest, and entries are keyed by the set's license
            // number and offering code. The group name "KeyRestrictedEntitlement1" and the field
            // name "KeyRestrictedEntitlementDataSet" must match the ones ReadKeyDataFromDisk uses.
            EntitlementDataStore dataStore = EntitlementDataStore.GetEntitlementDataStore(mManifestFileInfo);
            
            // The existing runtime field group is fetched, and only this one XML field is set on
            // it before the update writes it back.
            RuntimeFields fields = dataStore.GetEntitlementData(dataSet.SecondaryLicenseNumber, dataSet.SecondaryOfferingCode).GetRuntimeFields(@"KeyRestrictedEntitlement1");
            fields.SetXmlStringField(@"KeyRestrictedEntitlementDataSet", xml);
            dataStore.UpdateRuntimeFields(dataSet.SecondaryLicenseNumber, dataSet.SecondaryOfferingCode, fields);
        }

        /// <summary>
        /// Read entitlement data from disk.
        /// </summary>
        /// <returns>KeyRestrictedEntitlementDataSet preloaded with property data.</returns>
        [SuppressMessage(@"Microsoft.Design", @"CA1031:DoNotCatchGeneralExceptionTypes")]
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SuppressMessage(@"Microsoft.Reliability", @"CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage(@"Microsoft.Security", @"CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        private KeyRestrictedEntitlementDataSet ReadKeyDataFromDisk()
        {
            // Uses the same store, group and field names as SaveKeyDataToDisk, keyed by mData's
            // license number and offering code. A missing field is treated as empty.
            XmlStringRuntimeField xmlField = EntitlementDataStore.GetEntitlementDataStore(mManifestFileInfo).GetEntitlementData(mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode).GetRuntimeFields(@"KeyRestrictedEntitlement1").GetXmlStringField(@"KeyRestrictedEntitlementDataSet");

            String value = @"";
            if (xmlField != null)
            {
                value = xmlField.Value;
            }

            KeyRestrictedEntitlementDataSet dataSet;
            // An empty value, whether the field is absent or blank, yields a new set for this
            // pair. Otherwise the XML is deserialized in the gateway namespace.
            if (value.Length > 0)
            {
                dataSet =
                    (KeyRestrictedEntitlementDataSet)XmlSerializerUtilities.FromXml(value, typeof(KeyRestrictedEntitlementDataSet), GatewayStringConstants.GatewayNamespace);
            }
            else
            {
                dataSet = new KeyRestrictedEntitlementDataSet(mData.SecondaryLicenseNumber, mData.SecondaryOfferingCode);
            }
            
            // Both paths fill the set with the manifest's property data, so each set returned here
            // carries the manifest values, whether it was newly created or deserialized.
            dataSet.FillWithPropertyData(mManifestFileInfo);
            return dataSet;
        }
    }
}
