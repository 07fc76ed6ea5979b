/*
 * Holds where an Entitlement Server can be reached (computer name, IP address, port and locator
 * config path) in plain properties with no validation. FromXml and ToXml pass the object to and
 * from XmlSerializerUtilities. LocatorConfigFilePath is marked XmlIgnore, so it is left out of the
 * XML, and an object read back from that XML has a null path.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess
{
    /// <summary>
    ///     Represents information that specifies an Entitlement Server.  An example is an
    ///     IP Address and port number.
    /// </summary>
    [Serializable]
    [ClassInterface( ClassInterfaceType.None )]
    [ProgId( "Intuit.EC.EntitlementServer.8.0" )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public class EntitlementServerSpecifier
            : IEntitlementServerSpecifier
    {
        private string mComputerName;
        private string mIPAddress;
        private int mPort;
        private string mLocatorConfigFilePath;
    
    
        public EntitlementServerSpecifier()
        {
            // The IP address starts as the loopback address, Port starts at 0 and ComputerName
            // starts as null until a caller sets them.
            mIPAddress = "127.0.0.1";
        }


        public string ComputerName
        {
            get
            {
                return mComputerName;
            }
            set
            {
                mComputerName = value;
            }
        }
        
        
        public string IPAddress
        {
            get
            {
                return mIPAddress;
            }
            set
            {
                mIPAddress = value;
            }
        }
        
        
        public int Port
        {
            get
            {
                return mPort;
            }
            set
            {
                mPort = value;
            }
        }


        /// <summary>
        /// Because of XmlIgnore, a ToXml then FromXml round trip loses this value.
        /// </summary>
        [XmlIgnore()]
        public string LocatorConfigFilePath
        {
            get
            {
                return mLocatorConfigFilePath;
            }
            set
            {
                mLocatorConfigFilePath = value;
            }
        }


        [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
        public static EntitlementServerSpecifier FromXml( string xmlString )
        {
            // The returned object is cast to this type, so the XML must describe an
            // EntitlementServerSpecifier; otherwise the cast fails with InvalidCastException.
            return ( EntitlementServerSpecifier ) 
                    XmlSerializerUtilities.FromXml( xmlString, 
                        typeof( EntitlementServerSpecifier ) );
        }


        [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
        public string ToXml()
        {
            return XmlSerializerUtilities.ToXml( this );
        }
    }
}
