using System;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin
{
    /// <summary>
    /// <para>
    /// Represents an administrative manager for an Entitlement Server.
    /// </para>
    /// 
    /// <para>
    /// Use method IEntitlementManager.GetAdminManager to get an instance of this class.
    /// </para>
    /// </summary>
    public interface IAdminManager
    {
        /// <summary>
        /// <para>
        /// Gets/Sets the connection specfier for the Entitlement Server that the Entitlement Client connects to.
        /// </para>
        /// </summary>
        IEntitlementServerConnectionSpecifier EntitlementServerConnectionSpecifier { get; set; }


        /// <summary>
        /// <para>
        /// Gets an enumerator of EntitlementServerSession objects.
        /// </para>
        /// </summary>
        IEntitlementServerSessionEnumerator EntitlementServerSessionEnumerator { get; }


        /// <summary>
        /// Gets the key partition manager
        /// </summary>
        IKeyPartitionManager KeyPartitionManager { get; }


        /// <summary>
        /// <para>
        /// Starts the Entitlement Service.
        /// </para>
        /// </summary>
        void StartEntitlementService();


        /// <summary>
        /// <para>
        /// Stops the Entitlement Service.
        /// </para>
        /// </summary>
        void StopEntitlementService();


        /// <summary>
        /// Gets the Entitlement Service status.
        /// </summary>
        EntitlementServiceStatus ServiceStatus { get; }


        /// <summary>
        /// Gets/Sets the startup behavior of the Entitlement Service.
        /// </summary>
        EntitlementServiceStartupType EntitlementServiceStartupType { get; set; }


        /// <summary>
        /// Gets report entries for the license number and date range provided.
        /// </summary>
        IReportEntryEnumerator GetReportEntries( string licenseNumber, string startDate, string endDate);
    }


    /// <summary>
    /// <para>
    /// Represents an entitlement session.
    /// </para>
    /// 
    /// <para>
    /// Use IAdminManager.EntitlementServerSessionEnumerator to obtain a IEntitlementServerSessionEnumerator,
    /// which you use to obtain instances of this class.
    /// </para>
    /// </summary>
    public interface IEntitlementServerSession
    {
        /// <summary>
        /// <para>
        /// Indicates the license number associated with this session.
        /// </para>
        /// </summary>
        string LicenseNumber { get; }
        
        
        /// <summary>
        /// <para>
        /// Indicates the offering code associated with this session.
        /// </para>
        /// </summary>
        string OfferingCode { get; }


        /// <summary>
        /// <para>
        /// If using secondary entitlements, this indicates the original license number associated with this session.
        /// </para>
        /// </summary>
        string SecondaryLicenseNumber { get; }


        /// <summary>
        /// <para>
        /// If using secondary entitlements, this indicates the original offering code associated with this session.
        /// </para>
        /// </summary>
        string SecondaryOfferingCode { get; }
        

        /// <summary>
        /// <para>
        /// Indicates when the session began.
        /// </para>
        /// </summary>
        DateTime StartDateTime { get; }
        
        
        /// <summary>
        /// <para>
        /// Indicates the computer name of the client running the session.
        /// </para>
        /// </summary>
        string ComputerName { get; }
        
        
        /// <summary>
        /// <para>
        /// Indicates the Key Partition name the session belongs to.
        /// </para>
        /// </summary>
        string KeyPartitionName { get; }
        
        
        /// <summary>
        /// <para>
        /// Indicates the resource IDs that have been bound during this session.
        /// </para>
        /// </summary>
        IKeyValueList BoundResourceIds { get; }
        
        
        /// <summary>
        /// <para>
        /// Terminate the session forcibly.
        /// 
        /// Keys will be unbound.
        /// </para>
        /// </summary>
        void Terminate();
    }
    
    
    /// <summary>
    /// <para>
    /// Enumerator that enumerates through entitlement server sessions.
    /// </para>
    /// 
    /// <para>
    /// Use IAdminManager.EntitlementServerSessionEnumerator to obtain an instance of this class.
    /// </para>
    /// </summary>
    public interface IEntitlementServerSessionEnumerator
    {
        /// <summary>
        /// <para>
        /// Gets the current entitlement server session in the enumeration.
        /// </para>
        /// </summary>
        IEntitlementServerSession Current { get; }


        /// <summary>
        /// <para>
        /// Advances the enumerator to the next entitlement server session.  
        /// 
        /// Return value:  true if the enumerator was successfully advanced to the next element; 
        /// false if the enumerator has advanced past the end of the enumeration.
        /// </para>
        /// </summary>
        bool MoveNext();


        /// <summary>
        /// <para>
        /// Sets the enumerator to its initial position, which is before the first element 
        /// in the collection.
        /// </para>
        /// </summary>
        void Reset();
    }
    
    
    /// <summary>
    /// <para>
    /// Represents a key partition managed by an Entitlement Server.
    /// </para>
    /// 
    /// <para>
    /// Use IKeyPartitionManager to obtain a IKeyPartitionEnumerator,
    /// which you use to obtain instances of this class.
    /// </para>
    /// </summary>
    /// <exclude />
    public interface IKeyPartition
    {
        /// <summary>
        /// <para>
        /// Gets the key partition name.
        /// </para>
        /// </summary>
        string Name { get; }
        

        /// <summary>
        /// <para>
        /// Gets the number of keys assigned to this partition.
        /// </para>
        /// </summary>
        int KeyCount { get; }
    }
    
    
    /// <summary>
    /// <para>
    /// Enumerator that enumerates through key partitions.
    /// </para>
    /// 
    /// <para>
    /// Use IKeyPartitionManager.KeyPartitionEnumerator to
    /// obtain an instance of this class.
    /// </para>
    /// </summary>
    public interface IKeyPartitionEnumerator
    {
        /// <summary>
        /// Follows the same Current, MoveNext and Reset pattern as the other enumerators in this
        /// API.
        /// </summary>
        IKeyPartition Current { get; }
        bool MoveNext();
        void Reset();
    }

    
    /// <summary>
    /// <para>
    /// Represents a means to manage key partitions created on
    /// an Entitlement Server.
    /// </para>
    /// <para>
    /// Use IAdminManager.KeyPartitionManager to obtain an instance
    /// of this class.
    /// </para>
    /// </summary>
    public interface IKeyPartitionManager
    {
        /// <summary>
        /// <para>
        /// Adds a key partition.
        /// </para>
        /// </summary>
        void AddKeyPartition( string partitionName, int numberKeysAssigned );


        /// <summary>
        /// <para>
        /// Renames a key partition.
        /// </para>
        /// </summary>
        void RenameKeyPartition( string oldPartitionName, string newPartitionName );


        /// <summary>
        /// <para>
        /// Changes the number of keys assigned to a key partition.
        /// </para>
        /// </summary>
        void ChangeNumberKeysAssigned( string partitionName, int newKeyCount );


        /// <summary>
        /// <para>
        /// Deletes a key partition.
        /// </para>
        /// </summary>
        void DeleteKeyPartition( string partitionName );


        /// <summary>
        /// <para>
        /// Gets the default key partition.
        /// </para>
        /// </summary>
        IKeyPartition DefaultKeyPartition { get; }


        /// <summary>
        /// Looks up a key partition by its name.
        /// </summary>
        IKeyPartition GetKeyPartitionByName( string name );


        /// <summary>
        /// Enumerates all key partitions on the server.
        /// </summary>
        IKeyPartitionEnumerator KeyPartitionEnumerator { get; }
    }


    /// <summary>
    /// <para>
    /// Represents the startup behavior of the Entitlement Service.
    /// </para>
    /// </summary>
    public enum EntitlementServiceStartupType
    {
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service will start automatically with Windows.
        /// </para>
        /// </summary>
        Automatic = 0,
        
        
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service will start manually.
        /// </para>
        /// </summary>
        Manual = 1,
        
        
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service is disabled.
        /// </para>
        /// </summary>
        Disabled = 2,
    }
    
    
    /// <summary>
    /// <para>
    /// Represents the Entitlement Service status.
    /// </para>
    /// </summary>
    public enum EntitlementServiceStatus
    {
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service status is unknown.
        /// </para>
        /// </summary>
        Unknown = 0,
        
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service is stopped.
        /// </para>
        /// </summary>
        Stopped = 1,
        
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service is starting.
        /// </para>
        /// </summary>
        StartPending = 2,
        
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service is stopping.
        /// </para>
        /// </summary>
        StopPending = 3,
        
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service is running.
        /// </para>
        /// </summary>
        Running = 4,
        
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service is continuing.
        /// </para>
        /// </summary>
        ContinuePending = 5,
        
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service is pausing.
        /// </para>
        /// </summary>
        PausePending = 6,
        
        /// <summary>
        /// <para>
        /// Indicates the Entitlement Service is paused.
        /// </para>
        /// </summary>
        Paused = 7,
    }
}
