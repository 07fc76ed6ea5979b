/*
 * Holds the data that names an Entitlement Server connection: computer name, IP address, license
 * number and offering code. Each setter validates its value before storing it. The license number
 * and offering code setters check the value against the entitlement manifest through a new
 * EntitlementManager, so they need the manifest FileInfo given to the first constructor. Equals
 * decides whether two specifiers name the same licensed server. Validate confirms that enough
 * fields are present, and the copy constructors move values across without running the setter
 * checks.
 */
using System;
using System.IO;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

using EntitlementManager = Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.EntitlementManager;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess
{
    /// <summary>
    /// Represents information that specifies an Entitlement Server.  An example is an
    /// IP Address, computer name, and license number.
    ///
    /// Use method IEntitlementServerConnectionHelper.CreateEntitlementServerConnectionSpecifier
    /// to create an instance of this class.
    /// </summary>
    [ClassInterface( ClassInterfaceType.None )]
    [ComVisible( false )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public class EntitlementServerConnectionSpecifier
            : IEntitlementServerConnectionSpecifier
    {
        private static readonly ILog mLog = EntitlementClient.Common.Logging.LogManager.GetLogger( MethodInfo.GetCurrentMethod().DeclaringType );
    
        /// <summary>
        /// These four fields stay null until a setter or a copy constructor assigns them; Equals,
        /// ToString and Validate all treat null as absent.
        /// </summary>
        private string mComputerName;
        private string mIPAddress;
        private string mLicenseNumber;
        private string mOfferingCode;
    
        /// <summary>
        /// Read only by the LicenseNumber and OfferingCode setters, which pass its FullName to
        /// EntitlementManager.
        /// </summary>
        private FileInfo mManifestFileInfo;
    
        internal EntitlementServerConnectionSpecifier( FileInfo manifestFileInfo )
        {
            mManifestFileInfo = manifestFileInfo;
        }
    
    
        internal  EntitlementServerConnectionSpecifier( EntitlementServerConnectionSpecifier 
                specifier )
        {
            // Values are read through the public getters, so each copy logs four getter calls.
            // They are written straight to the fields, so no setter validation or manifest check
            // runs on them.
            mComputerName = specifier.ComputerName;
            mIPAddress = specifier.IPAddress;
            mLicenseNumber = specifier.LicenseNumber;
            mOfferingCode = specifier.OfferingCode;
        }
    
    
        internal EntitlementServerConnectionSpecifier( 
                InternalEntitlementServerConnectionSpecifier specifier )
        {
            // As with the other copy constructor, the values bypass the setters and their manifest
            // checks.
            mComputerName = specifier.ComputerName;
            mIPAddress = specifier.IPAddress;
            mLicenseNumber = specifier.LicenseNumber;
            mOfferingCode = specifier.OfferingCode;
        }
        
        
        /// <summary>
        /// Gets/sets the computer name of the Entitlement Server
        /// </summary>
        [XmlElement( "ComputerName" )]
        public string ComputerName
        {
            get
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                    return mComputerName;
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), value );
                    // The computer name is checked only for emptiness; it is not resolved or
                    // looked up here.
                    ErrorUtilities.ValidateArgumentsNotEmpty( 
                        "ComputerName", value );
                        
                    mComputerName = value;
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        
        
        /// <summary>
        /// Gets/sets the IP Address of the Entitlement Server
        /// </summary>
        [XmlElement( "IPAddress" )]
        public string IPAddress
        {
            get
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                    return mIPAddress;
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), value );
                    ErrorUtilities.ValidateArgumentsNotEmpty( "IPAddress", value );
                    
                    // IPAddress.Parse is used only as a format check, and its result is discarded.
                    // Text such as "server01" raises FormatException, which becomes
                    // ArgumentOutOfRangeException for "IPAddress"; Parse also accepts IPv6 text.
                    if ( value != null )
                    {
                        try
                        {
                            System.Net.IPAddress.Parse( value );
                        }
                        catch(FormatException)
                        {
                            throw new ArgumentOutOfRangeException( 
                                "Invalid IP address", "IPAddress" );
                        }
                    }
                    
                    // Only a value that passed both checks is stored, so a failed set leaves the
                    // earlier address in place.
                    mIPAddress = value;
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        
        
        /// <summary>
        /// Gets/Sets the license number of the entitlment that the desired Entitlement Server has.
        /// </summary>
        [XmlElement( "LicenseNumber" )]
        public string LicenseNumber
        {
            get
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                    return mLicenseNumber;
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), value );
                    ErrorUtilities.ValidateStringArguments( "LicenseNumber", value );
                    
                    // A new EntitlementManager is built on every set and pointed at the manifest's
                    // full path. Reading FullName needs mManifestFileInfo to be non-null.
                    IEntitlementManager entMan = new EntitlementManager();
                    entMan.EntitlementManifestFileName = mManifestFileInfo.FullName;

                    // When the manifest does not contain the license number, the set throws
                    // ArgumentOutOfRangeException and the field keeps its previous value.
                    if ( !entMan.CheckLicenseNumber( value ) )
                    {
                        throw new ArgumentOutOfRangeException( 
                            "Invalid license number", "LicenseNumber" );
                    }
                    
                    mLicenseNumber = value;
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        
        
        /// <summary>
        /// Gets/Sets the offering code of the entitlment that the desired Entitlement Server has.
        /// </summary>
        [XmlElement( "OfferingCode" )]
        public string OfferingCode
        {
            get
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                	return mOfferingCode;
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), value );
                    ErrorUtilities.ValidateStringArguments( "OfferingCode", value );
                    
                    IEntitlementManager entMan = new EntitlementManager();
                    entMan.EntitlementManifestFileName = mManifestFileInfo.FullName;
                    
                    // Uses the same manifest lookup as LicenseNumber; an offering code missing
                    // from the manifest throws, and the field is left unchanged.
                    if ( !entMan.CheckOfferingCode( value ) )
                    {
                        throw new ArgumentOutOfRangeException( 
                            "Invalid offering code", "OfferingCode" );
                    }
                    
                    mOfferingCode = value;
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        
        
        /// <summary>
        /// This overload takes only this type and does not override object.Equals. A missing
        /// license number or offering code on either side makes the result false, and both fields
        /// compare case-sensitively.
        /// </summary>
        internal bool Equals( EntitlementServerConnectionSpecifier inSpecifier )
        {
            //- we need both license number and offering code to be present in both
            //- both specifiers should have the same license number and offering code

            if ( mLicenseNumber == null || inSpecifier.LicenseNumber == null ||
                    mLicenseNumber != inSpecifier.LicenseNumber )
            {
                return false;
            }
            
            if ( mOfferingCode == null || inSpecifier.OfferingCode == null ||
                    mOfferingCode != inSpecifier.OfferingCode )
            {
                return false;
            }
            
            //- ensure that either IPAddress and ComputerName:
            //- a) both exist and they match, or 
            //- b) IPAddress exists in one specifier (the one without ComputerName), 
            //-    and the other specifier has a ComputerName which can be resolved 
            //-    to the same IPAddress
            
            if ( mComputerName != null && inSpecifier.ComputerName != null )
            {
                //- they both have computer names, just check if they're the same
                return mComputerName.ToLower( CultureInfo.InvariantCulture ) == 
                        inSpecifier.ComputerName.ToLower( 
                            CultureInfo.InvariantCulture );
            }
            
            // Reached when at most one side has a computer name; each side is then reduced to an
            // IP string. A side's computer name is resolved through DNS, and a side without one
            // uses its IPAddress field. Example: this side's ComputerName resolves to the same
            // text as the other side's IPAddress, so the two are equal.
            string thisIPAddress;
            string inputIPAddress;
            
            if ( mComputerName != null )
            {
                thisIPAddress = GetIPAddressByComputerName( mComputerName );
            }
            else
            {
                thisIPAddress = mIPAddress;
            }
            
            if ( inSpecifier.ComputerName != null )
            {
                inputIPAddress = GetIPAddressByComputerName( inSpecifier.ComputerName );
            }
            else
            {
                inputIPAddress = inSpecifier.IPAddress;
            }

            // A name that cannot be resolved, or a side with neither name nor address, gives null,
            // and the result is false. The comparison is on text, so one address written in two
            // notations does not match.
            return thisIPAddress != null && inputIPAddress != null && 
                    thisIPAddress == inputIPAddress;
        }
        
        
        /// <summary>
        /// Returns null when resolution raises SocketException, which Equals treats as no match;
        /// any other exception passes to the caller.
        /// </summary>
        private string GetIPAddressByComputerName( string computerName )
        {
            try
            {
                return NetworkUtilities.GetHostIPAddressByName( computerName ).ToString();
            }
            catch(SocketException)
            {
            }

            return null;
        }
        
        
        /// <summary>
        /// Each read goes through the public getters, so every call logs four getter entries. A
        /// null field shows as nothing after its "=", as in "&lt;LicenseNumber=X, OfferingCode=Y,
        /// IPAddress=, ComputerName=Z&gt;".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append( "<LicenseNumber=" + LicenseNumber );
            sb.Append( ", OfferingCode=" + OfferingCode );
            sb.Append( ", IPAddress=" + IPAddress );
            sb.Append( ", ComputerName=" + ComputerName + ">" );
            
            return sb.ToString();
        }
        
        
        /// <summary>
        /// <para>
        /// This method validates the entire EntitlementServerConnectionSpecifier.
        /// It must have both the license number and offering code, and either the
        /// IP Address or the Computer Address.
        /// 
        /// If the object is invalid, it will raise an exception.
        /// </para>
        /// </summary>
        internal void Validate()
        {

              // The checks run in a fixed order (license number, offering code, then host), so the
              // first missing field decides the exception message. The manifest is not consulted
              // again here.
              if ( LicenseNumber == null )
              {
                     throw new NotEnoughEntitlementDataProvidedException(
                "EntitlementServerConnectionSpecifier.LicenseNumber cannot be null." );
              }

              if ( OfferingCode == null )
              {
                     throw new NotEnoughEntitlementDataProvidedException(
                "EntitlementServerConnectionSpecifier.OfferingCode cannot be null." );
              }

              // Either the IP address or the computer name alone is enough to pass.
              if ( IPAddress == null && ComputerName == null )
              {
                     throw new NotEnoughEntitlementDataProvidedException(
                "In EntitlementServerConnectionSpecifier, both IPAddress and ComputerName cannot be null." );
              }
        }        
    }
}
