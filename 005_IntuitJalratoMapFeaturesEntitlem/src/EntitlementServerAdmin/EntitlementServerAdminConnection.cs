/*
 * Opens and closes a connection to a primary Entitlement server, based on a connection specifier
 * that the caller supplies. Callers construct it with a specifier, call Open, use the
 * EntitlementServerAdmin proxy, then call Close, usually in a finally block. Open picks a server
 * address from the specifier, creates the remote proxy and then checks version compatibility
 * before returning. The proxy field is the only per-connection state, and Close clears it.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin
{
    internal class EntitlementServerAdminConnection
    {
        #region Constructors
        internal EntitlementServerAdminConnection(IEntitlementServerConnectionSpecifier EntitlementServerConnectionSpecifier)
        {
            mEntitlementServerConnectionSpecifier = EntitlementServerConnectionSpecifier;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns null before Open creates the proxy and after Close clears it, so callers should
        /// read it only between those two calls.
        /// </summary>
        internal IEntitlementServerAdmin EntitlementServerAdmin
        {
            get
            {
                return mEntitlementServerAdminProxy;
            }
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
        #endregion

        #region Public Methods
        internal void Open()
        {
            // The specifier is read when Open runs, not when the object is constructed, so a
            // specifier assigned through the property setter takes effect on the next Open.
            if (null == mEntitlementServerConnectionSpecifier) throw new NullReferenceException("Entitlement Server Connection Specifier is not specified.");

            string primaryServerAddress = null;
            // ComputerName takes precedence: if both ComputerName and IPAddress are set, only
            // ComputerName is used, and IPAddress is used only when ComputerName is null.
            if (null != mEntitlementServerConnectionSpecifier.ComputerName)
            {
                primaryServerAddress = mEntitlementServerConnectionSpecifier.ComputerName;

            }
            else if (null != mEntitlementServerConnectionSpecifier.IPAddress)
            {
                primaryServerAddress = mEntitlementServerConnectionSpecifier.IPAddress;
            }
            else
            {
                throw new NullReferenceException("both ComputerName and IPAddress cannot be null");
            }
            // The proxy is stored before the compatibility check, so if CheckCompatibility throws,
            // the field still references the proxy until Close runs.
            mEntitlementServerAdminProxy = new Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting.EntitlementServerAdminProxy(primaryServerAddress);

            CheckCompatibility();
        }
        internal void Close()
        {
            // Close only drops the local reference and makes no call to the server.
            mEntitlementServerAdminProxy = null;
        }
        internal void CheckCompatibility()
        {
            // The local version comes from the file version of the executing assembly, and it is
            // sent to the primary server for comparison.
            Version secondaryServerVersion = new Version(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);

            Version primaryServerVersion;
            bool primaryCompatible
                = mEntitlementServerAdminProxy.IsCompatible(secondaryServerVersion, out primaryServerVersion);
            bool primaryMajorMinorVerisonSame
                = General.IsMajorMinorVersionSame(secondaryServerVersion, primaryServerVersion);

            // Both tests must pass: a true answer from IsCompatible is still rejected when
            // General.IsMajorMinorVersionSame returns false.
            if (!primaryCompatible || !primaryMajorMinorVerisonSame)
            {
                throw new PrimaryServerNotCompatibleException
                    ("The primary version is: "
                    + primaryServerVersion.ToString()
                    + ", the secondary version is: "
                    + secondaryServerVersion.ToString());
            }
        }
        #endregion

        #region Private methods and fields
        private IEntitlementServerConnectionSpecifier mEntitlementServerConnectionSpecifier;
        private int mConnectionTimeout;
        private EntitlementServerAdminProxy mEntitlementServerAdminProxy;
        #endregion
    }
}
