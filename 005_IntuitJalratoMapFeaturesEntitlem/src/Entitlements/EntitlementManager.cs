using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Support;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Synchronization;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    /// <summary>
    /// This class provides a collection of static methods that create EC API objects.
    /// </summary>
    [ClassInterface( ClassInterfaceType.None ), EditorBrowsable( EditorBrowsableState.Never ),
        ProgId( "Intuit.EC.EntitlementManager.8.0" )]
    public class EntitlementManager : IEntitlementManager
    {
        /// <summary>
        /// One logger is shared by every instance and static member of this class.
        /// </summary>
        private static readonly ILog mLog =
            LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
        /// <summary>
        /// Fifteen digits, the length InternalCheckLicenseNumber requires; used when a caller
        /// passes a null license number. This value is substituted without being run through
        /// InternalCheckLicenseNumber.
        /// </summary>
        public static readonly string NullLicenseNumber = "000000000000000";

        /// <summary>
        /// Creates the EntitlementManager instance.
        /// </summary>
        public EntitlementManager()
        {
            mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
        }

        /// <summary>
        /// Writes the file version, assembly version, load location and runtime version once, when
        /// the type is first used.
        /// </summary>
        private static void LogDiagnosticInformation()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo assemblyFileVersionInfo = FileVersionInfo.GetVersionInfo( assembly.Location );
            mLog.Info( "Executing " + assemblyFileVersionInfo.OriginalFilename + 
                " file version: " + assemblyFileVersionInfo.FileVersion + 
                " assembly version: " + assembly.GetName().Version +
                " from " + 
                (assembly.GlobalAssemblyCache ? "GAC" : assembly.Location) +
                            " using .NET version " + System.Environment.Version );
        }

        /// <summary>
        /// Runs once per AppDomain before first use. Because the exception is rethrown, a failure
        /// here surfaces as a TypeInitializationException and leaves the type unusable for the rest
        /// of the AppDomain.
        /// </summary>
        static EntitlementManager()
        {
            try
            {
                LogDiagnosticInformation();
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Caches each checked license number with its bool result, including failures. It is per
        /// instance and never cleared, so it grows with every distinct string checked.
        /// </summary>
        private Hashtable mCheckedLicenseNumbers = new Hashtable();

        /// <summary>
        /// Caches each offering code result. A cached result is reused even if the manifest file
        /// name changes later or the data store changes.
        /// </summary>
        private Hashtable mCheckedOfferingCodes = new Hashtable();

        /// <summary>
        /// Stays null until EntitlementManifestFileName is set. Most factory methods pass it on
        /// unchecked, and the getter throws until it is set.
        /// </summary>
        private FileInfo mManifestFileInfo;

        /// <summary>
        /// The EntitlementManifest file name.
        /// </summary>
        public string EntitlementManifestFileName
        {
            get
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                    // Throws NullReferenceException, which is then logged and rethrown, if the
                    // setter has never run.
                    return mManifestFileInfo.FullName;
                }
                catch( Exception ex )
                {
                    mLog.Error( ex );
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), value );
                    ErrorUtilities.ValidateArgumentsNotEmpty( "EntitlementManifestFileName", 
                        value );
                    // FileInfo does not require the file to exist. A missing file is only noticed
                    // when the manifest or data store is read.
                    mManifestFileInfo = new FileInfo( value );
                }
                catch( Exception ex )
                {
                    mLog.Error( ex );
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks the supplied license number for validity.
        /// </summary>
        /// <param name="licenseNumber">The license number to be checked.</param>
        public bool CheckLicenseNumber( string licenseNumber )
        {
            bool result;
            try
            {
                // Only a fixed text is logged, never the license number itself.
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), "licenseNumber details successfully fetched" );
                result = InternalCheckLicenseNumber( licenseNumber );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Rules: null throws; any non-digit gives false; exactly 15 digits goes to
        /// CodeValidator(10); any other length gives false. The empty string is all digits but has
        /// length 0, so it is cached as false.
        /// </summary>
        internal bool InternalCheckLicenseNumber( string licenseNumber )
        {
            bool result;

            if( licenseNumber == null )
            {
                throw new ArgumentNullException( "licenseNumber" );
            }

            // If we've checked it before then don't check it again
            if( mCheckedLicenseNumbers.ContainsKey( licenseNumber ) )
            {
                result = ( bool )mCheckedLicenseNumbers[ licenseNumber ];
                return result;
            }

            // Check to see if it is all digits
            string tempLicenseNumber = licenseNumber;
            // Char.IsDigit also accepts other Unicode decimal digits, such as Arabic-Indic digits,
            // not only '0' to '9'.
            for( int i = 0; i < tempLicenseNumber.Length; i++ )
            {
                if( !(Char.IsDigit( (tempLicenseNumber)[ i ] ) ) )
                {
                    mCheckedLicenseNumbers[ licenseNumber ] = false;
                    result = false;
                    return result;
                }
            }

            // If it is 15 digits then verify with the license number validator. If it
            // is not 15 digits then it is invalid.
            if( licenseNumber.Length == 15 /* a 15 digit number? */)
            {
                // The constructor argument differs from the 4 used for offering codes. The cache
                // stores the validator's answer, so a given string is validated only once.
                mCheckedLicenseNumbers[ licenseNumber ] = new CodeValidator(
                    10 ).ValidateCode( licenseNumber );
                result = ( bool )mCheckedLicenseNumbers[ licenseNumber ];
                return result;
            }
            else
            {
                mCheckedLicenseNumbers[ licenseNumber ] = false;
                result = false;
                return result;
            }
        }

        /// <summary>
        /// This helper function checks the userId for validity using the following rules:
        /// - must be numbers and letters only
        /// - maximum length 40 chars
        /// - not empty
        /// </summary>
        /// <param name="userId">the user identifier to check</param>
        /// <returns>true if userId is valid</returns>
        internal bool InternalCheckUserId( string userId )
        {
            bool result;

            if( userId == null )
            {
                throw new ArgumentNullException( "userId" );
            }
            else if( userId.Length == 0 || 40 < userId.Length )
            {
                result = false;
                return result;
            }
            else
            {
                string tempUserId = userId;
                for( int i = 0; i < tempUserId.Length; i++ )
                {
                    // IsLetterOrDigit is Unicode-aware, so accented and non-Latin letters also
                    // pass. For example, "ab12" passes and "ab_12" fails.
                    if( !(Char.IsLetterOrDigit( (tempUserId)[ i ] ) ) )
                    {
                        result = false;
                        return result;
                    }
                }
            }

            result = true;
            return result;
        }

        /// <summary>
        /// This helper function checks the pin for validity using the following rules:
        /// - may be numbers, letters, spaces and dashes
        /// - maximum length 40 chars
        /// - not empty
        /// </summary>
        /// <param name="pin">the pin to check</param>
        /// <returns>true if the pin is valid</returns>
        internal bool InternalCheckPin( string pin )
        {
            bool result;

            if( pin == null )
            {
                throw new ArgumentNullException( "pin" );
            }
            else if( pin.Length == 0 || 40 < pin.Length )
            {
                result = false;
                return result;
            }
            else
            {
                string tempPin = pin;
                for( int i = 0; i < tempPin.Length; i++ )
                {
                    char ch = (tempPin)[ i ];
                    if( !(Char.IsLetterOrDigit( ch ) || ch == ' ' || ch == '-') )
                    {
                        result = false;
                        return result;
                    }
                }
            }

            result = true;
            return result;
        }

        /// <summary>
        /// Checks an offering code for validity. The following properties are examined:
        ///		1. Is the argument correctly formatted (i.e. six (6) decimal digits)?
        ///		2. Is the argument present in the Entitlement File?
        ///	The only way an offering code can be valid is satifying both criteria.
        /// </summary>
        /// <param name="offeringCode">The offering code to check.</param>
        public bool CheckOfferingCode( string offeringCode )
        {
            bool result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), 
                    "OfferingCode details successfully fetched" );
                result = InternalCheckOfferingCode( offeringCode );
                mLog.Debug( String.Format( "Result = {0}", result ) );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// A code is true only if all three hold: it is exactly 6 digits, CodeValidator(4) accepts
        /// it, and it is present in the data store for the current manifest.
        /// </summary>
        internal bool InternalCheckOfferingCode( string offeringCode )
        {
            bool result;

            if( offeringCode == null )
            {
                throw new ArgumentNullException( "offeringCode" );
            }

            // If it has already been checked don't check it again
            if( mCheckedOfferingCodes.ContainsKey( offeringCode ) )
            {
                result = ( bool )mCheckedOfferingCodes[ offeringCode ];
                return result;
            }

            // Check to see if it is all digits
            string tempOfferingCode = offeringCode;
            for( int i = 0; i < tempOfferingCode.Length; i++ )
            {
                if( !(Char.IsDigit( (tempOfferingCode)[ i ] ) ) )
                {
                    mCheckedOfferingCodes[ offeringCode ] = false;
                    result = false;
                    return result;
                }
            }

            // If it is 6 digits then check with the offering code validator. If it is
            // not six digits then it is invalid.
            if( offeringCode.Length == 6 /* a six digit code? */)
            {
                // Check the offering code
                CodeValidator validator = new CodeValidator( 4 );
                // Both checks always run, because single & does not short-circuit. The data store
                // is consulted even when the code fails validation.
                bool validCode = validator.ValidateCode( offeringCode );

                // Check the entitlement file
                bool codeInEntitlementStore = EntitlementDataStore.GetEntitlementDataStore( 
                    mManifestFileInfo ).IsPresent( offeringCode );
                mCheckedOfferingCodes[ offeringCode ] = validCode & codeInEntitlementStore;
                result = ( bool )mCheckedOfferingCodes[ offeringCode ];
                return result;
            }
            else
            {
                mCheckedOfferingCodes[ offeringCode ] = false;
                result = false;
                return result;
            }
        }

        /// <summary>
        /// Gets the entitlement.
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        /// <param name="offeringCode">The offering code.</param>
        public IEntitlement GetOfferingEntitlement( string licenseNumber, string offeringCode )
        {
            IEntitlement result;
            try
            {
                // The license number is not logged; a fixed text stands in its place.
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), "licenseNumber details fetched", offeringCode );
                // Runs before the format checks, so empty or null arguments are rejected by
                // ErrorUtilities first.
                ErrorUtilities.ValidateStringArguments( "LicenseNumber", licenseNumber,
                    "OfferingCode", offeringCode );
                if( !InternalCheckLicenseNumber( licenseNumber ) )
                {
                    throw new ArgumentException( "Invalid license number", "licenseNumber" );
                }
                if( !InternalCheckOfferingCode( offeringCode ) )
                {
                    throw new ArgumentException( "Invalid offering code", "offeringCode" );
                }
                result = new Custom.OfferingEntitlement1( mManifestFileInfo,
                    new EntitlementLicenseParam( licenseNumber, offeringCode ) );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets an entitlement. If the license number is null, the "null" license will be used.
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        /// <param name="offeringCode">The offering code.</param>
        public IEntitlement GetKeyRestrictedEntitlement( string licenseNumber, 
            string offeringCode )
        {
            IEntitlement result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), "licenseNumber details fetched", offeringCode );
                // Null maps to NullLicenseNumber. An empty string is different: it is rejected by
                // ValidateArgumentsNotEmpty.
                if( licenseNumber == null )
                {
                    licenseNumber = NullLicenseNumber;
                }
                else
                {
                    ErrorUtilities.ValidateArgumentsNotEmpty( "licenseNumber", licenseNumber );
                    if( !InternalCheckLicenseNumber( licenseNumber ) )
                    {
                        throw new ArgumentException( "Invalid license number", "licenseNumber" );
                    }
                }
                ErrorUtilities.ValidateStringArguments( "offeringCode", offeringCode );
                if( !InternalCheckOfferingCode( offeringCode ) )
                {
                    throw new ArgumentException( "Invalid offering code", "offeringCode" );
                }

                result = new Custom.KeyRestrictedEntitlement1( mManifestFileInfo, licenseNumber, 
                    offeringCode );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the synchronization access to an offering.
        /// </summary>
        /// <param name="licenseNumber">License number.</param>
        /// <param name="offeringCode">Offering code.</param>
        public ISynchronizationManager GetSynchronizationManager( string licenseNumber, 
            string offeringCode )
        {
            ISynchronizationManager result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), "licenseNumber details fetched", offeringCode );
                ErrorUtilities.ValidateStringArguments( "licenseNumber", licenseNumber,
                    "offeringCode", offeringCode );
                if( !InternalCheckLicenseNumber( licenseNumber ) )
                {
                    throw new ArgumentException( "Invalid license number", "licenseNumber" );
                }
                if( !InternalCheckOfferingCode( offeringCode ) )
                {
                    throw new ArgumentException( "Invalid offering code", "offeringCode" );
                }
                result = new SynchronizationManager( mManifestFileInfo,
                    new EntitlementLicenseParam( licenseNumber, offeringCode ) );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Similar to GetSynchronizationManager, but instead of using a license number it uses
        /// a UserId and PIN.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="pin">The pin.</param>
        /// <param name="offeringCode">The offering code.</param>
        public ISynchronizationManager GetSynchronizationManagerByUserId( string userId, 
            string pin, string offeringCode )
        {
            ISynchronizationManager result;
            try
            {
                // The PIN is replaced by asterisks in the log. The user ID and offering code are
                // logged as given.
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), 
                    userId, "****", offeringCode );
                // Order of checks: argument presence, then user ID, then PIN, then offering code.
                // The first failure decides which exception the caller sees.
                ErrorUtilities.ValidateStringArguments( "userId", userId, 
                    "pin", pin, "offeringCode", offeringCode );
                if( !InternalCheckUserId( userId ) )
                {
                    throw new ArgumentException( "Invalid user Id", "userId" );
                }
                if( !InternalCheckPin( pin ) )
                {
                    throw new ArgumentException( "Invalid pin", "pin" );
                }
                if( !InternalCheckOfferingCode( offeringCode ) )
                {
                    throw new ArgumentException( "Invalid offering code", "offeringCode" );
                }

                result = new SynchronizationManager( mManifestFileInfo, 
                    new EntitlementUserIdParam( userId, pin, offeringCode ) );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the license manager.
        /// </summary>
        public ILicenseManager GetLicenseManager()
        {
            ILicenseManager result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                result = new LicenseManager( mManifestFileInfo );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the entitlement transfer manager.
        /// </summary>
        public IEntitlementTransferManager GetEntitlementTransferManager()
        {
            IEntitlementTransferManager result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                result = new EntitlementTransferManager( mManifestFileInfo );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the offering properties for this license.
        /// </summary>
        /// <param name="licenseNumber">
        /// The license number. If null, the "null" license number will be used.
        /// </param>
        /// <param name="offeringCode">The offering code.</param>
        public IOfferingProperties GetOfferingProperties( string licenseNumber, 
            string offeringCode )
        {
            IOfferingProperties result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), "licenseNumber details fetched", offeringCode );
                // Same null-license substitution as GetKeyRestrictedEntitlement.
                if( licenseNumber == null )
                {
                    licenseNumber = NullLicenseNumber;
                }
                else
                {
                    ErrorUtilities.ValidateArgumentsNotEmpty( "licenseNumber", licenseNumber );
                    if( !InternalCheckLicenseNumber( licenseNumber ) )
                    {
                        throw new ArgumentException( "Invalid license number", "licenseNumber" );
                    }
                }
                ErrorUtilities.ValidateStringArguments( "offeringCode", offeringCode );
                if( !InternalCheckOfferingCode( offeringCode ) )
                {
                    throw new ArgumentException( "Invalid offering code", "offeringCode" );
                }
                result = new OfferingProperties( mManifestFileInfo, 
                    new EntitlementLicenseParam( licenseNumber, offeringCode ) );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the offering properties for a UserId/PIN pair
        /// </summary>
        /// <param name="userId">The userId.</param>
        /// <param name="pin">The pin.</param>
        /// <param name="offeringCode">The offering code.</param>
        public IOfferingProperties GetOfferingPropertiesByUserId( string userId, string pin,
            string offeringCode )
        {
            IOfferingProperties result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), 
                    userId, "****", offeringCode );
                ErrorUtilities.ValidateStringArguments( "userId", userId,
                    "pin", pin, "offeringCode", offeringCode );
                if( !InternalCheckUserId( userId ) )
                {
                    throw new ArgumentException( "Invalid user Id", "userId" );
                }
                if( !InternalCheckPin( pin ) )
                {
                    throw new ArgumentException( "Invalid pin", "pin" );
                }
                if( !InternalCheckOfferingCode( offeringCode ) )
                {
                    throw new ArgumentException( "Invalid offering code", "offeringCode" );
                }

                result = new OfferingProperties( mManifestFileInfo,
                    new EntitlementUserIdParam( userId, pin, offeringCode ) );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Looks up the license core/ancilliary offering mapping in the Entitlement Manifest.
        /// </summary>
        /// <param name="offeringCode">The offering code.</param>
        /// <returns>
        /// Returns the PropertySetId of the offering. Returns null if the argument is an
        /// ancilliary offering.
        /// </returns>
        public string GetCoreOfferingPropertySetId( string offeringCode )
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), 
                    offeringCode );
                ErrorUtilities.ValidateStringArguments( "offeringCode", offeringCode );
                if( !InternalCheckOfferingCode( offeringCode ) )
                {
                    throw new ArgumentException( "Invalid offering code", "offeringCode" );
                }
                // Returns null for an ancillary offering, according to the summary. The result is
                // logged either way.
                string result = Manifest.GetManifest( mManifestFileInfo ).
                    GetCoreOfferingPropertySetId( offeringCode );
                mLog.Info( String.Format( "Core offering for {0} = {1}", offeringCode, result ) );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the admin manager.
        /// </summary>
        public IAdminManager GetAdminManager()
        {
            IAdminManager result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                // Unlike the other factories, this gets no manifest, so it works before
                // EntitlementManifestFileName is set.
                result = new AdminManager();
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the problem reporter.
        /// </summary>
        public IProblemReporter GetProblemReporter()
        {
            IProblemReporter result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                result = new ProblemReporter();
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the entitlement server connection helper.
        /// </summary>
        public IEntitlementServerConnectionHelper GetEntitlementServerConnectionHelper()
        {
            IEntitlementServerConnectionHelper result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                result = new EntitlementServerConnectionHelper( mManifestFileInfo );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Creates the string list.
        /// </summary>
        public IStringList CreateStringList()
        {
            IStringList result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                result = new StringList(); 
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Creates the key value list.
        /// </summary>
        public IKeyValueList CreateKeyValueList()
        {
            IKeyValueList result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                result = new KeyValueList();
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Similiar to GetOfferingEntitlement, but gets an entitlement using the UserId PIN pair
        /// rather than the license number.
        /// </summary>
        /// <param name="userId">The UserId</param>
        /// <param name="pin">The pin.</param>
        /// <param name="offeringCode">The offering code.</param>
        public Custom.IUserEntitlement1 GetUserEntitlement( string userId, string pin, 
            string offeringCode )
        {
            Custom.IUserEntitlement1 result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), userId, "****", offeringCode );
                ErrorUtilities.ValidateStringArguments( "userId", userId,
                    "pin", pin, "offeringCode", offeringCode );
                if( !InternalCheckUserId( userId ) )
                {
                    throw new ArgumentException( "Invalid user Id", "userId" );
                }
                if( !InternalCheckPin( pin ) )
                {
                    throw new ArgumentException( "Invalid pin", "pin" );
                }
                if( !InternalCheckOfferingCode( offeringCode ) )
                {
                    throw new ArgumentException( "Invalid offering code", "offeringCode" );
                }

                result = new Custom.UserEntitlement1( mManifestFileInfo, 
                    new EntitlementUserIdParam( userId, pin, offeringCode ) );
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the gateway manager.
        /// </summary>
        public IGatewayManager GetGatewayManager()
        {
            IGatewayManager result;
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                result = new GatewayManager();
                return result;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }
    }
}
