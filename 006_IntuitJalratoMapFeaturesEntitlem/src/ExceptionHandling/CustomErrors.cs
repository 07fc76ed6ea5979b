namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    /// <summary>
    /// This class defines identifiers used by the entitlement client
    /// during operation.
    /// </summary>
    public sealed class CustomErrors
    {
        private CustomErrors()
        {}

        /// <summary>
        /// Possible error identifiers.
        /// Codes at or below 10000 are reserved, so new codes must go above 10000 and must not
        /// reuse an existing number, since callers may depend on the numbers.
        /// </summary>
        public enum Code
        {
            // DO NOT ASSIGN OTHER CODES TO THE FIRST 10,000
            //  Internal exceptions start at 10001
            Base = 10000,
            /// <summary>
            /// The code is Unknown Error
            /// </summary>
            Unknown = 10001,
            /// <summary>
            /// Content length specified does not match the content
            /// </summary>
            ContentLengthMismatch = 10002,
            /// <summary>
            /// Retry upper limit reach
            /// </summary>
            RetryLimitReached = 10003,
            /// <summary>
            /// Partition or session was not found
            /// </summary>
            PartitionNotFound = 10004,
            /// <summary>
            /// Partition to be added already exists
            /// </summary>
            DuplicatePartitionDataSet = 10005,
            /// <summary>
            /// Session was not found
            /// </summary>
            SessionNotFound = 10006,
            /// <summary>
            /// Partition with that name already exists
            /// </summary>
            DuplicatePartition = 10007,
            /// <summary>
            /// Cannot delete the default paritition
            /// </summary>
            DeleteDefaultPartition = 10008,
            /// <summary>
            /// Not enough keys in partition to install license
            /// </summary>
            NotEnoughKeys = 10009,
            /// <summary>
            /// Session to be added already exists
            /// </summary>
            DuplicateSessionDataSet = 10010,
            /// <summary>
            /// Licenses need to be reassigned to new partition before deleting partition
            /// </summary>
            PartitionLicensesNeedReassign = 10011,
            /// <summary>
            /// AcquireOfferingEntitlement was called with a entitlement already in State 1
            /// </summary>
            AcquireOfferingEntitlement1State = 10012,
            /// <summary>
            /// ForceReleaseKey called on a key in State 1
            /// </summary>
            ForceReleaseKey = 10013,
            /// <summary>
            /// Entitlement files were not installed for a product
            /// </summary>
            EntitlementNotInstalled = 10014,
            /// <summary>
            /// Property is not found
            /// </summary>
            PropertyNotExist = 10015,
            /// <summary>
            /// Server specifier is null
            /// </summary>
            NullServerSpecifier = 10016,
            /// <summary>
            /// Unknown offering code
            /// </summary>
            UnknownOfferingCode = 10017,
            /// <summary>
            /// Failed to acquire OS Mutex
            /// </summary>
            FailedToAcquireMutex = 10018,
            /// <summary>
            /// Signature check failed
            /// </summary>
            SignatureCheckFailed = 10019,
            /// <summary>
            /// Throw when there is an error from MOBI Gateway
            /// </summary>
            GatewayException = 10020,
            /// <summary>
            /// Offering has an invalid resource ID
            /// </summary>
            InvalidResourceId = 10021,
            /// <summary>
            /// Offering has an invalid resource fingerprint
            /// </summary>
            InvalidResourceFingerPrint = 10022,
            /// <summary>
            /// Manifest has invalid server specifier and probably will not work
            /// </summary>
            PrimaryServerNotCompatible = 10023,
            /// <summary>
            /// Property is not valid
            /// </summary>
            InvalidProperties = 10024,
            /// <summary>
            /// Calling GetAsString / DateTime on a property of string type.
            /// </summary>
            InvalidPropertyTypeForOperation = 10025,
            /// <summary>
            /// Property Type is unknown
            /// </summary>
            UnknownPropertyType = 10026,
            /// <summary>
            /// Key Restricted Entitlement Data Set not found
            /// </summary>
            KeyRestrictedEntitlementDataSetNotFound = 10027,
            /// <summary>
            /// Exception when calling DisableWindow, OpdateUserAttribute, GetState
            /// before the specified product key is in acquired state
            /// </summary>
            KeyNotAcquired = 10028,
            /// <summary>
            /// Exception when the system cannot adequately determine the current state 
            /// of an offering (ie, the device is compromised and safety cannot be determined)
            /// </summary>
            InvalidStatus = 10029,
            /// <summary>
            /// Validation code Match failed
            /// </summary>
            ValidationCodeCheckFailed = 10030,	
            /// <summary>
            ///  CannotEnable
            /// </summary>
            CannotEnable = 10031,
            /// <summary>
            /// CannotDecommission
            /// </summary>
            CannotDecommission = 10032,
            /// <summary>
            /// Not enough entitlement data provided
            /// </summary>
            NotEnoughEntitlementDataProvided = 10033,
            /// <summary>
            /// Failed to acquirer key as the key expires
            /// </summary>
            KeyExpired = 10034,	
            /// <summary>
            /// Key already acquired
            /// </summary>
            KeyAlreadyAcquired = 10035,
            /// <summary>
            /// Failed to install manifest
            /// </summary>
            FailedToInstallManifest = 10036,
            /// <summary>
            /// Failed to start entitlement service
            /// </summary>
            FailedToStartEntitlementService = 10037,
            /// <summary>
            /// Failed to stop entitlement service
            /// </summary>
            FailedToStopEntitlementService = 10038,
            /// <summary>
            /// ResourceIdCheckFailed
            /// </summary>
            ResourceIdCheckFailed = 10039, 
            /// <summary>
            /// SchemaBreak
            /// </summary>
            SchemaBreak = 10040,
            /// <summary>
            /// Partition does not match key
            /// </summary>
            Partition = 10041,
            /// <summary>
            /// The data file path does not exist
            /// </summary>
            DataFilePathNotSet = 10042,
            /// <summary>
            /// No internet connection detected
            /// </summary>
            NoInternetConnection = 10043,

            /// <summary>
            /// A default value indicating that the error
            /// is not categorized.
            /// </summary>
            Default = Base,
        }

        /// <summary>
        /// This condition results when the CustomException
        /// class cannot determine the message associated with
        /// a specific error code.
        /// </summary>
        public static string NO_DESCRIPTION =
            "An identifying message is not available for this error.";

        /// <summary>
        /// Obtains the message for a specific identifier.
        /// </summary>
        /// <param name="error_code">
        /// The error to obtain a message for.
        /// </param>
        /// <returns>
        /// The corresponding error message.
        /// </returns>
        public static string Lookup(Code error_code)
        {
            // Any code without a case here, including values cast from other integers, falls
            // through to NO_DESCRIPTION.
            switch (error_code)
            {
                case Code.Default: return "An entitlement client error occurred.";
                case Code.ValidationCodeCheckFailed: return "The entitlement client was unable to check the validation code.";
                case Code.SchemaBreak: return "Configured schema validation failed and could not be recovered.";
                case Code.RetryLimitReached: return "Retry limit exceeded without successful entitlement.";
                case Code.DataFilePathNotSet: return "No data file path was found in the initialization file.";
                case Code.CannotEnable: return "An error occurred trying to enable a configurtion option.";
                case Code.FailedToStartEntitlementService:
                    return "An attempt to start the Entitlement service failed.";
            }

            // The fallback text for codes that have no specific message.
            return NO_DESCRIPTION;
        }
    }
}
