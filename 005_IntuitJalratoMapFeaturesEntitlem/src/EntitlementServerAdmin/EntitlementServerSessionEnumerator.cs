using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin
{
    /// <summary>
    /// An enumerator object that contains every Entitlement session known to
    /// an Entitlement Server.
    /// </summary>
    /// <remarks>
    /// An enumerator object that contains every Entitlement session known to
    /// an Entitlement Server.
    /// </remarks>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class EntitlementServerSessionEnumerator : IEntitlementServerSessionEnumerator
    {
        /// <summary>
        /// Default constructor that is kept protected.
        /// </summary>
        protected EntitlementServerSessionEnumerator()
        {
        }
        /// <summary>
        /// Constructs the enumerator to an Entitlement Server.
        /// </summary>
        /// <param name="entitlementServerConnectionSpecifier"></param>
        /// <exception cref="ArgumentNullException">
        /// arguments are null. 
        /// </exception>
        internal EntitlementServerSessionEnumerator(IEntitlementServerConnectionSpecifier entitlementServerConnectionSpecifier)
        {
            ErrorUtilities.ValidateArgumentsNotNull(
                new object[] { "entitlementServerConnectionSpecifier", entitlementServerConnectionSpecifier });
            // The direct cast means an IEntitlementServerConnectionSpecifier that is not the
            // concrete EntitlementServerConnectionSpecifier throws InvalidCastException.
            mEntitlementServerConnectionSpecifier = (EntitlementServerConnectionSpecifier)entitlementServerConnectionSpecifier;

            mSessionList = new ArrayList();
            // An empty enumerator is set up first, so mEnumerator is never null, even before the
            // server fetch replaces it.
            mEnumerator = mSessionList.GetEnumerator();

            // The constructor contacts the primary server synchronously. Connection, compatibility
            // and remoting failures therefore come out of construction itself.
            IntitializeEnumerator();
        }

        #region Private
        //*****************************************
        // Private instance variables
        //*****************************************
        private static readonly ILog mLog = LogManager.GetLogger (MethodBase.GetCurrentMethod().DeclaringType);
        private EntitlementServerConnectionSpecifier mEntitlementServerConnectionSpecifier;
        private IEnumerator mEnumerator;
        private ArrayList mSessionList;

        /// <summary>
        /// Initialize the enumerator by getting the session list from the server.
        /// </summary>
        private void IntitializeEnumerator()
        {
            EntitlementServerAdminConnection entitlementServerAdminConnection
                = new EntitlementServerAdminConnection(mEntitlementServerConnectionSpecifier);

            entitlementServerAdminConnection.Open();
            try
            {
                ArrayList sessions
                    = entitlementServerAdminConnection.EntitlementServerAdmin.GetSessionInformation(
                    mEntitlementServerConnectionSpecifier.OfferingCode,
                    mEntitlementServerConnectionSpecifier.LicenseNumber);

                // Convert each session to another object that is defined in the API.
                mSessionList.Clear();
                for (int i = 0; i < sessions.Count; i++)
                {
                    // Each element is expected to be an InternalEntitlementServerSession, and any
                    // other type throws InvalidCastException.
                    EntitlementServerSession session = new EntitlementServerSession((InternalEntitlementServerSession)sessions[i]);
                    // Every session carries the same specifier, so that a later Terminate
                    // reconnects to the server this list came from.
                    session.EntitlementServerConnectionSpecifier = mEntitlementServerConnectionSpecifier;
                    mSessionList.Add(session);
                }

                // A fresh enumerator is required after the list is filled, because an ArrayList
                // enumerator taken before Add throws once the list changes.
                mEnumerator = mSessionList.GetEnumerator();
            }
            finally
            {
                // Close the connection no matter what.
                entitlementServerAdminConnection.Close();
            }
        }
        #endregion

        #region IEntitlementServerSessionEnumerator Members
        /// <summary>
        /// Gets the EntitlementServerSession instance to which the 
        /// enumerator is currently pointing.
        /// </summary>
        /// <value>
        /// The value of the Current property indicates the EntitlementServerSession instance
        /// that the enumerator is currently pointing at.
        /// </value>
        /// <remarks>
        /// The Current property of the IEntitlementServerSessionEnumerator instance
        /// allows consecutive access to EntitlementServerSession instances that 
        /// can be enumerated by this instance.   Use the MoveNext() method to advance to
        /// the next instance of EntitlementServerSession.
        /// </remarks>
        /// <seealso cref="IEntitlementServerSessionEnumerator.MoveNext">MoveNext Method</seealso>
        /// <seealso cref="IEntitlementServerSessionEnumerator.Reset">Reset Method</seealso>
        public IEntitlementServerSession Current
        {
            get 
            {
                try 
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    // Follows IEnumerator rules. Reading this before the first MoveNext, or after
                    // MoveNext has returned false, throws InvalidOperationException.
                    return (IEntitlementServerSession)mEnumerator.Current;
                }
                catch(Exception e) 
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Moves the current instance of the enumerator to the next
        /// EntitlementServerSession that can be enumerated by this instance.
        /// </summary>
        /// <returns>
        /// If the current EntitlementServerSession instance isn't the last EntitlementServerSession in the 
        /// collection, the method returns true and the Current property will give access to the 
        /// next EntitlementServerSession.   If the current EntitlementServerSession is the last one in the collection,
        /// this method returns false.
        /// </returns>
        /// <remarks>
        /// The MoveNext() method of an IEntitlementServerSessionEnumerator instance
        /// allows consecutive access to EntitlementServerSession instances that 
        /// can be enumerated by this instance.   Use the Current property to get access to 
        /// the EntitlementServerSession instance to which the enumerator is currently pointing. 
        /// </remarks>
        /// <seealso cref="IEntitlementServerSessionEnumerator.Current">Current Property</seealso>
        /// <seealso cref="IEntitlementServerSessionEnumerator.Reset">Reset Method</seealso>
        public bool MoveNext()
        {
            try 
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                return mEnumerator.MoveNext();
            }
            catch(Exception e) 
            {
                mLog.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Resets the current EntitlementServerSession instance to point at no server session at all.  
        /// </summary>
        /// <remarks>
        /// This method is useful for re-starting enumeration of the
        /// EntitlementServerSession instances.
        /// </remarks>
        /// <seealso cref="IEntitlementServerSessionEnumerator.Current">Current Property</seealso>
        /// <seealso cref="IEntitlementServerSessionEnumerator.MoveNext">MoveNext Method</seealso>
        public void Reset()
        {
            try 
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                // Reset only rewinds over the list fetched at construction. It does not query the
                // server again.
                mEnumerator.Reset();
            }
            catch(Exception e) 
            {
                mLog.Error(e);
                throw;
            }
        }
        #endregion
    }
}
