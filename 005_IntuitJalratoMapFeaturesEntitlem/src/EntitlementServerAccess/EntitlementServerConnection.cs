/*
 * Opens a client connection to an entitlement server and refuses it if the server's version does
 * not match this assembly. The specifier is passed to the constructor or set through the property,
 * and nothing is contacted until Open. Open picks the address, builds an EntitlementServerProxy
 * and then runs CheckCompatibility on it. EntitlementServer hands out that proxy until Close drops
 * the reference.
 */
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces;
using System;
using System.Diagnostics;
using System.Reflection;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess
{
    internal class EntitlementServerConnection
    {
        IEntitlementServerConnectionSpecifier mEntitlementServerConnectionSpecifier;
        private int mConnectionTimeout = 0;
        /// <summary>
        /// Null until Open assigns it and null again after Close, so EntitlementServer returns null
        /// outside an Open/Close pair.
        /// </summary>
        private EntitlementServerProxy mEntitlementServerProxy = null;
        internal IEntitlementServer EntitlementServer
        {
            get
            {
                return mEntitlementServerProxy;
            }
        }

        /// <summary>
        /// Only stores the specifier; no network work happens here.
        /// </summary>
        internal EntitlementServerConnection(IEntitlementServerConnectionSpecifier EntitlementServerConnectionSpecifier)
        {
            mEntitlementServerConnectionSpecifier = EntitlementServerConnectionSpecifier;
        }

        internal IEntitlementServerConnectionSpecifier EntitlementServerConnectionSpecifier
        {
            get
            {
                return mEntitlementServerConnectionSpecifier;
            }
            set
            {
                mEntitlementServerConnectionSpecifier = value;
            }
        }

        internal int ConnectionTimeout
        {
            get
            {
                return mConnectionTimeout;
            }
            set
            {
                mConnectionTimeout = value;
            }
        }

        internal void Open()
        {
            // Open needs a specifier, set here or through the property, before it is called.
            if (mEntitlementServerConnectionSpecifier == null)
            {
                throw new NullReferenceException("Entitlement Server Connection Specifier not specified.");
            }

            string computerName = null;
            // ComputerName wins over IPAddress when both are set; IPAddress is used only when
            // ComputerName is null.
            if (mEntitlementServerConnectionSpecifier.ComputerName != null)
            {
                // The match ignores case, so a specifier naming "myPc" on a machine named "MYPC"
                // connects to "localhost" instead of the external name.
                if (mEntitlementServerConnectionSpecifier.ComputerName.ToUpper().Equals(Environment.MachineName.ToUpper()))
                {
                    computerName = "localhost";
                }
                else
                {
                    computerName = mEntitlementServerConnectionSpecifier.ComputerName;
                }
            }
            else if (mEntitlementServerConnectionSpecifier.IPAddress != null)
            {
                computerName = mEntitlementServerConnectionSpecifier.IPAddress;
            }
            else
            {
                throw new NullReferenceException("both ComputerName and IPAddress cannot be null");
            }

            // The proxy is assigned before the version check, so it stays set even when
            // CheckCompatibility throws.
            mEntitlementServerProxy = new EntitlementServerProxy(computerName);

            CheckCompatibility();
        }

        /// <summary>
        /// Needs a proxy from Open; the server reports its own version through the out parameter
        /// and says whether it accepts this one.
        /// </summary>
        internal void CheckCompatibility()
        {
            // This side's version is the file version of the executing assembly, not its assembly
            // version.
            Version headVersion = new Version(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
            Version primaryVersion;

            bool bIsCompat = mEntitlementServerProxy.IsCompatible(headVersion, out primaryVersion);
            bool bIsMajorMinorSame = General.IsMajorMinorVersionSame(headVersion, primaryVersion);

            // Both the server's IsCompatible answer and General.IsMajorMinorVersionSame must
            // agree, or the connection is rejected with both versions in the message.
            if (!bIsCompat || !bIsMajorMinorSame)
            {
                throw new PrimaryServerNotCompatibleException("The primary version is: " + primaryVersion.ToString() + ", the secondary version is: " + headVersion.ToString());
            }
        }

        internal void Close()
        {
            mEntitlementServerProxy = null;
        }
    }
}
