/*
 * Carries out key-partition administration for the one offering code and license number in its
 * specifier. Each change validates its arguments, refuses to touch the default partition, then
 * opens a fresh admin connection, calls the server and closes the connection in a finally block.
 * After a successful call it clears the local partition cache. Every read reloads the whole
 * partition list from the server into a new cache before answering. Every public member logs its
 * call and logs any exception before rethrowing it unchanged.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using System.ComponentModel;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using System.Globalization;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin
{
    // @cond NOSHOW

    /// <summary>
    /// COM consumable key partition management class.
    /// This class provides methods for key partition management of a specified offering and
    /// license number.  This class implements the IKeyPartitionManager interface.
    /// </summary>
    [ComVisible(false)]
    [ClassInterface(ClassInterfaceType.None)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class KeyPartitionManager : IKeyPartitionManager
    {
        private static readonly ILog mLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Supplies the offering code and license number for every server call, and the connection
        /// details for every admin connection.
        /// </summary>
        private IEntitlementServerConnectionSpecifier mSpecifier;
        /// <summary>
        /// Rebuilt by GetKeyPartitions on every read, so it only holds what the last read fetched.
        /// </summary>
        private KeyPartitionData mKeyPartitionData;

        internal KeyPartitionManager(IEntitlementServerConnectionSpecifier specifier)
        {
            mSpecifier = specifier;
            mKeyPartitionData = new KeyPartitionData();
        }

        #region IKeyPartitionManager Members

        /// <summary>
        /// This method adds a key partition.
        /// </summary>
        public void AddKeyPartition(string partitionName, int numberKeysAssigned)
        {
            try
            {
                mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod(), partitionName, numberKeysAssigned);

                EntitlementClient.Common.Utilities.ErrorUtilities.ValidateStringArguments("partitionName", partitionName);

                String defaultPartitionName = General.GetCommonStringsEntry(KeyRestrictedEntitlement1.DefaultPartitionName);
                // The name is lower-cased with the invariant culture and then compared exactly.
                // Input case is therefore ignored only to the extent that the stored default name
                // is itself lower case.
                if (partitionName == null || partitionName.ToLower(CultureInfo.InvariantCulture).Equals(defaultPartitionName))
                {
                    // Trying to add a non-unique partition name
                    throw new DuplicatePartitionException("Cannot add a partition with the default name.");
                }

                // Zero keys is accepted; only negative counts are rejected on this side.
                if (numberKeysAssigned < 0)
                {
                    throw new System.ArgumentOutOfRangeException("numberKeysAssigned", numberKeysAssigned, "'numberKeysAssigned' cannot be less than zero");
                }

                EntitlementServerAdminConnection adminConnection = new EntitlementServerAdminConnection(mSpecifier);
                adminConnection.Open();
                try
                {
                    adminConnection.EntitlementServerAdmin.AddPartition(mSpecifier.OfferingCode, mSpecifier.LicenseNumber, partitionName, numberKeysAssigned);
                    // The cache is cleared only when the server call returns; if it throws, the
                    // cache keeps its old content.
                    mKeyPartitionData.ClearKeyPartitions();
                } finally
                {
                    adminConnection.Close();
                }
            } catch(Exception ex)
            {
                mLog.Error(ex); throw;
            }
        }

        /// <summary>
        /// This method renames a key partition.
        /// </summary>
        public void RenameKeyPartition(string oldPartitionName, string newPartitionName)
        {
            try
            {
                mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod(), oldPartitionName, newPartitionName);

                EntitlementClient.Common.Utilities.ErrorUtilities.ValidateStringArguments("oldPartitionName", oldPartitionName, "newPartitionName", newPartitionName);

                String defaultPartitionName = General.GetCommonStringsEntry(KeyRestrictedEntitlement1.DefaultPartitionName);
                // Using the default name on either side is rejected, so no partition can be
                // renamed to or from the default.
                if (oldPartitionName == null || newPartitionName == null ||
                    oldPartitionName.ToLower(CultureInfo.InvariantCulture).Equals(defaultPartitionName) || newPartitionName.ToLower(CultureInfo.InvariantCulture).Equals(defaultPartitionName))
                {
                    throw new PartitionException("Cannot rename the default partition.");
                }

                // Renaming a key Partition to itself is a permissible action, if allowed by the product    
                if (oldPartitionName.ToLower(CultureInfo.InvariantCulture).Equals(newPartitionName.ToLower(CultureInfo.InvariantCulture)))
                {
                    return;
                }

                EntitlementServerAdminConnection adminConnection = new EntitlementServerAdminConnection(mSpecifier);
                adminConnection.Open();
                try
                {
                    adminConnection.EntitlementServerAdmin.RenameKeyPartition(mSpecifier.OfferingCode, mSpecifier.LicenseNumber, oldPartitionName, newPartitionName);
                    mKeyPartitionData.ClearKeyPartitions();
                } finally
                {
                    adminConnection.Close();
                }
            } catch(Exception ex)
            {
                mLog.Error(ex); throw;
            }
        }

        /// <summary>
        /// This method Changes the number of keys assigned to a partition.
        /// </summary>
        public void ChangeNumberKeysAssigned(string partitionName, int newKeyCount)
        {
            try
            {
                mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod(), partitionName, newKeyCount);

                EntitlementClient.Common.Utilities.ErrorUtilities.ValidateStringArguments("partitionName", partitionName);

                String defaultPartitionName = General.GetCommonStringsEntry(KeyRestrictedEntitlement1.DefaultPartitionName);
                if (partitionName == null || partitionName.ToLower(CultureInfo.InvariantCulture).Equals(defaultPartitionName))
                {
                    // Cannot Change the number of keys assigned to the default Partition.
                    throw new PartitionException("Cannot change the number of keys assigned to the default partition.");
                }

                // newKeyCount gets no client-side range check, unlike AddKeyPartition; any value
                // goes to the server as given.
                EntitlementServerAdminConnection adminConnection = new EntitlementServerAdminConnection(mSpecifier);
                adminConnection.Open();
                try
                {
                    adminConnection.EntitlementServerAdmin.ChangeNumberKeysAssigned(mSpecifier.OfferingCode, mSpecifier.LicenseNumber, partitionName, newKeyCount);
                    mKeyPartitionData.ClearKeyPartitions();
                } finally
                {
                    adminConnection.Close();
                }
            } catch(Exception ex)
            {
                mLog.Error(ex); throw;
            }
        }

        /// <summary>
        /// This method deletes a key partition.
        /// </summary>
        public void DeleteKeyPartition(string partitionName)
        {
            try
            {
                mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod(), partitionName);

                EntitlementClient.Common.Utilities.ErrorUtilities.ValidateStringArguments("partitionName", partitionName);

                String defaultPartitionName = General.GetCommonStringsEntry(KeyRestrictedEntitlement1.DefaultPartitionName);
                if (partitionName == null || partitionName.ToLower(CultureInfo.InvariantCulture).Equals(defaultPartitionName))
                {
                    // Cannot delete the default Partition.
                    throw new DeleteDefaultPartitionException("cannot delete the default partition ");
                }

                EntitlementServerAdminConnection adminConnection = new EntitlementServerAdminConnection(mSpecifier);
                adminConnection.Open();
                try
                {
                    adminConnection.EntitlementServerAdmin.DeletePartition(mSpecifier.OfferingCode, mSpecifier.LicenseNumber, partitionName);
                    mKeyPartitionData.ClearKeyPartitions();
                } finally
                {
                    adminConnection.Close();
                }
            } catch(Exception ex)
            {
                mLog.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// This method gets the default key partition.
        /// </summary>
        public IKeyPartition DefaultKeyPartition
        {
            get
            {
                try
                {
                    mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod());

                    // Goes through GetKeyPartitionByName, so reading this property also reloads
                    // every partition from the server.
                    String defPartitionName = General.GetCommonStringsEntry(KeyRestrictedEntitlement1.DefaultPartitionName);
                    return GetKeyPartitionByName(defPartitionName);
                } catch(Exception ex)
                {
                    mLog.Error(ex); throw;
                }
            }
        }

        /// <summary>
        /// This method gets the partition given the partition name.
        /// </summary>
        public IKeyPartition GetKeyPartitionByName(string partitionName)
        {
            try
            {
                mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod(), partitionName);

                EntitlementClient.Common.Utilities.ErrorUtilities.ValidateStringArguments("partitionName", partitionName);

                // Pull partition information before we retrieve partition informaton.
                GetKeyPartitions();

                String defaultPartitionName = General.GetCommonStringsEntry(KeyRestrictedEntitlement1.DefaultPartitionName);
                // A null name falls back to the default partition.
                if (partitionName == null)
                {
                    partitionName = defaultPartitionName;
                }

                // The result for an unknown name depends on
                // KeyPartitionData.GetKeyPartitionByName.
                return mKeyPartitionData.GetKeyPartitionByName(partitionName);
            } catch(Exception ex)
            {
                mLog.Error(ex); throw;
            }
        }

        /// <summary>
        /// This property gets the enumerator for key partition information.
        /// This property allows one to foreach through all the partition data
        /// for all the partitions within a license.
        /// </summary>
        public IKeyPartitionEnumerator KeyPartitionEnumerator
        {
            get
            {
                try
                {
                    mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod());

                    // The cache is refilled first so the enumerator walks current server data; a
                    // later refresh replaces the store rather than clearing the one this enumerator is reading.
                    GetKeyPartitions();
				
                    // KeyPartitionEnumerator reads each entry's Value as an IKeyPartition, so the
                    // store's enumerator has to yield DictionaryEntry items.
                    return new KeyPartitionEnumerator(mKeyPartitionData.GetEnumerator());
                } catch(Exception ex)
                {
                    mLog.Error(ex); throw;
                }
            }
        }

        private void GetKeyPartitions()
        {
            // The store is replaced before the connection opens. If Open or the query throws, the
            // cache is left empty instead of keeping the earlier data.
            mKeyPartitionData = new KeyPartitionData();
            EntitlementServerAdminConnection adminConnection = new EntitlementServerAdminConnection(mSpecifier);
            adminConnection.Open();
            try
            {
                ArrayList keyPartitionArray = adminConnection.EntitlementServerAdmin.GetPartitionInformation(mSpecifier.OfferingCode, mSpecifier.LicenseNumber);
                for (int i = 0; i < keyPartitionArray.Count; i++)
                {
                    // Every element the server returns must be an InternalKeyPartition; any other
                    // type throws InvalidCastException and stops the load.
                    mKeyPartitionData.AddKeyPartition((InternalKeyPartition)keyPartitionArray[i]);
                }
            } finally
            {
                adminConnection.Close();
            }
        }

        #endregion
    }

    // @endcond
}
