using System;
using System.Runtime.InteropServices;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin
{
    /// <summary>
    /// An EntitlementServerSession instance contains information about an Entitlement session, that
    /// is a single Entitlement check out session.
    /// </summary>
    /// <remarks>
    /// An EntitlementServerSession instance contains information about an Entitlement session,
    /// e.g. the license number and offering code and the start time.
    /// </remarks>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class EntitlementServerSession : IEntitlementServerSession
    {
        private static readonly ILog mLog = LogManager.GetLogger (MethodBase.GetCurrentMethod().DeclaringType);

        private string mLicenseNumber;
        private string mOfferingCode;
        private string mSecondaryLicenseNumber;
        private string mSecondaryOfferingCode;
        private DateTime mStartTime;
        private string mComputerName;
        private string mKeyPartitionName;
        private IKeyValueList mBoundResourceIds;
        private string mTicket;
        /// <summary>
        /// This field is not set by the constructors. The enumerator assigns it after construction,
        /// and Terminate depends on it.
        /// </summary>
        private EntitlementServerConnectionSpecifier mEntitlementServerConnectionSpecifier;

        /// <summary>
        /// Get the primary license number used to check out the entitlement for the session
        /// represented by this instance.
        /// </summary>
        public string LicenseNumber
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mLicenseNumber;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Get the offering code used to check out the entitlement for the session
        /// represented by this instance.
        /// </summary>
        /// <value>
        /// The value of the OfferingCode property indicates the offering code
        /// used to check out the entitlement for the session represented by this instance.
        /// </value>
        /// <remarks>
        /// The value of the OfferingCode property indicates the offering code
        /// used to check out the entitlement for the session represented by this instance.
        /// </remarks>
        public string OfferingCode
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mOfferingCode;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Get the optional secondary license number used to check out the entitlement for the session
        /// represented by this instance.
        /// </summary>
        /// <value>
        /// The value of the SecondaryLicenseNumber property indicates the secondary license number (serial number) 
        /// used to check out the entitlement for the session represented by this instance.
        /// </value>
        /// <remarks>
        /// The value of the SecondaryLicenseNumber property indicates the secondary license number (serial number) 
        /// used to check out the entitlement for the session represented by this instance.
        /// </remarks>
        public string SecondaryLicenseNumber
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mSecondaryLicenseNumber;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Get the optional secondary offering code used to check out the entitlement for the session
        /// represented by this instance.
        /// </summary>
        /// <value>
        /// The value of the SecondaryOfferingCode property indicates the secondary offering code
        /// used to check out the entitlement for the session represented by this instance.
        /// </value>
        /// <remarks>
        /// The value of the SecondaryOfferingCode property indicates the secondary offering code
        /// used to check out the entitlement for the session represented by this instance.
        /// </remarks>
        public string SecondaryOfferingCode
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mSecondaryOfferingCode;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets the date/time that the session represented by this instance was started.
        /// </summary>
        /// <value>
        /// The value of the StartDateTime property indicates the date/time that the session 
        /// represented by this instance was started.
        /// </value>
        /// <remarks>
        /// The value of the StartDateTime property indicates the date/time that the session 
        /// represented by this instance was started.
        /// </remarks>
        public DateTime StartDateTime
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mStartTime;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets the name of the computer at which the session represented by this instance
        /// was started.
        /// </summary>
        /// <value>
        /// The value of the ComputerName property indicates the name of the computer 
        /// at which the session represented by this instance was started.
        /// </value>
        /// <remarks>
        /// The value of the ComputerName property indicates the name of the computer 
        /// at which the session represented by this instance was started.
        /// </remarks>
        public string ComputerName
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mComputerName;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets the name of the key partition for the session represented by this instance.
        /// </summary>
        /// <value>
        /// The value of the KeyPartitionName property indicates the name of the key partition
        /// for the session represented by this instance.
        /// </value>
        /// <remarks>
        /// The value of the KeyPartitionName property indicates the name of the key partition
        /// for the session represented by this instance.
        /// </remarks>
        public string KeyPartitionName
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mKeyPartitionName;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets a collection of key/value pairs that indicate
        /// which resources, if any, are bound to the session represented by this instance.
        /// </summary>
        /// <value>
        /// The value of the BoundResourceIds property indicates the collection of resources 
        /// bound to the session represented by this instance.
        /// </value>
        /// <remarks>
        /// The value of the BoundResourceIds property indicates the collection of resources 
        /// bound to the session represented by this instance.
        /// </remarks>
        public IKeyValueList BoundResourceIds
        {
            get
            {
                try
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return mBoundResourceIds;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets/Sets the EntitlementServerSpecifier that identifies the server that is used to get a
        /// license from the server. 
        /// </summary>
        /// <value>
        /// The value of the EntitlementServerConnectionSpecifier property indicates which server is used
        /// to check out a license.
        /// </value>
        internal EntitlementServerConnectionSpecifier EntitlementServerConnectionSpecifier
        {
            // This is internal so that only the enumerator can attach the server that a session
            // came from.
            get { return mEntitlementServerConnectionSpecifier; }
            set { mEntitlementServerConnectionSpecifier = value; }
        }

        //*************************************************************
        // Methods
        //*************************************************************

        public EntitlementServerSession ()
        {
            // A parameterless instance has null strings, no ticket and no server specifier, so
            // calling Terminate on it cannot reach a server.
            mStartTime = new DateTime();
        }
        internal EntitlementServerSession (InternalEntitlementServerSession inSession)
        {
            // The bound resource ids are copied into a new KeyValueList rather than sharing the
            // internal session's list.
            mBoundResourceIds = new KeyValueList(inSession.BoundResourceIds);
            mComputerName = inSession.ComputerName;
            mKeyPartitionName = inSession.KeyPartitionName;
            mLicenseNumber = inSession.LicenseNumber;
            mOfferingCode = inSession.OfferingCode;
            mSecondaryLicenseNumber = inSession.SecondaryLicenseNumber;
            // The server marks an absent secondary license with
            // EntitlementManager.NullLicenseNumber, and that sentinel is turned into null for API
            // callers. A null SecondaryLicenseNumber from the server would throw here instead.
            if (mSecondaryLicenseNumber.Equals(EntitlementManager.NullLicenseNumber))
            {
                mSecondaryLicenseNumber = null;
            }
            mSecondaryOfferingCode = inSession.SecondaryOfferingCode;
            mStartTime = inSession.StartDateTime;
            mTicket = inSession.Ticket;
        }

        /// <summary>
        /// Causes the session represented by this instance to be terminated,
        /// in other words the Entitlement server will forcibly terminate the
        /// Entitlement object that was checked out to this session.
        /// </summary>
        /// <remarks>
        /// Causes the session represented by this instance to be terminated,
        /// in other words the Entitlement server will forcibly terminate the
        /// Entitlement object that was checked out to this session.
        /// </remarks>
        public void Terminate ()
        {
            try 
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                // Each Terminate opens its own connection to the server stored on this session, so
                // ending many sessions means many separate connect-and-version-check round trips.
                EntitlementServerAdminConnection entitlementServerAdminConnection
                    = new EntitlementServerAdminConnection(mEntitlementServerConnectionSpecifier);

                // Open sits outside the inner try, so a failed Open or version check skips Close.
                // Close only clears the proxy reference anyway.
                entitlementServerAdminConnection.Open();
                try 
                {
                    // The session is identified to the server by offering code, license number and
                    // ticket. The secondary license values are not sent.
                    entitlementServerAdminConnection.EntitlementServerAdmin.ForceCheckin(
                        mOfferingCode,
                        mLicenseNumber,
                        mTicket);
                }
                finally 
                {
                    // Close the connection no matter what.
                    entitlementServerAdminConnection.Close();
                }
            }
            catch(Exception e) 
            {
                mLog.Error(e);
                throw;
            }
        }
    }

}
