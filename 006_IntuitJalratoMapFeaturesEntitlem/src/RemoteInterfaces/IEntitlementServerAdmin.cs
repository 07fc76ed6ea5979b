using System;
using System.Collections;
using System.Runtime.InteropServices;
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces
{
    /// <summary>
    /// Kept out of COM so the contract is reached only through .NET Remoting proxies; every
    /// argument and return value must be serializable across the remoting boundary.
    /// </summary>
    [ComVisible(false)]
    public interface IEntitlementServerAdmin
    {
        #region method: AddPartition(string offeringCode, string licenseNumber, string partitionName, int numberLicensesAssigned)
        /// <summary>
        /// A partition is addressed by offering code, license number and partition name together,
        /// so the same name may exist under different licenses.
        /// </summary>
        void AddPartition(string offeringCode, string licenseNumber, string partitionName, int numberLicensesAssigned);
        #endregion

        #region method: DeletePartition(string offeringCode, string licenseNumber, string partitionName)
        void DeletePartition(string offeringCode, string licenseNumber, string partitionName);
        #endregion
        #region method: ForceCheckin(string offeringCode, string licenseNumber, string ticket)

        /// <summary>
        /// Releases the license held by the session identified by the ticket, without waiting for
        /// the client to check it in.
        /// </summary>
        void ForceCheckin(string offeringCode, string licenseNumber, string ticket);
        #endregion
        #region method: GetPartitionInformation(string offeringCode, string licenseNumber)
        /// <summary>
        /// Returns a non-generic ArrayList, so callers must cast each element; element types must
        /// stay serializable for remoting.
        /// </summary>
        ArrayList GetPartitionInformation(string offeringCode, string licenseNumber);
        #endregion

        #region method: GetSessionInformation
        /// <summary>
        /// Takes the same offering code and license number pair as the partition calls, scoping
        /// sessions to one license.
        /// </summary>
        ArrayList GetSessionInformation(string offeringCode, string licenseNumber);
        #endregion

        #region method: GetReportLines
        /// <summary>
        /// Gets the report lines.
        /// </summary>
        /// <returns></returns>
        string[] GetReportLines();
        #endregion

        #region method: IsCompatible(Version secondaryVersion, out Version primaryVersion)

        /// <summary>
        /// Determines whether the specified secondary version is compatible.
        /// </summary>
        /// <param name="secondaryVersion">The secondary version.</param>
        /// <param name="primaryVersion">The primary version.</param>
        /// <returns>
        ///   <c>true</c> if the specified secondary version is compatible; otherwise, <c>false</c>.
        /// </returns>
        bool IsCompatible(Version secondaryVersion, out Version primaryVersion);
        #endregion

        #region method: ChangeNumberKeysAssigned(string offeringCode, string licenseNumber, string partitionName, int newKeyCount)
        /// <summary>
        /// Changes the number keys assigned.
        /// </summary>
        /// <param name="offeringCode">The offering code.</param>
        /// <param name="licenseNumber">The license number.</param>
        /// <param name="partitionName">Name of the partition.</param>
        /// <param name="newKeyCount">The new key count.</param>
        void ChangeNumberKeysAssigned(string offeringCode, string licenseNumber, string partitionName, int newKeyCount);
        #endregion

        #region method: RenameKeyPartition(string offeringCode, string licenseNumber, string oldPartitionName, string newPartitionName)
        /// <summary>
        /// Renames a key partition.
        /// </summary>
        /// <param name="offeringCode">The offering code.</param>
        /// <param name="licenseNumber">The license number.</param>
        /// <param name="oldPartitionName">Name of the old partition.</param>
        /// <param name="newPartitionName">Name of the new partition.</param>
        void RenameKeyPartition(string offeringCode, string licenseNumber, string oldPartitionName, string newPartitionName);
        #endregion
    }
}
