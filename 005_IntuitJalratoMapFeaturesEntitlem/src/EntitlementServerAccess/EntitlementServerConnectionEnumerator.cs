/*
 * Runs Entitlement Server discovery inside the constructor and blocks until it finishes or times
 * out, then enumerates the connection specifiers that were collected. The discovery object gets a
 * reference to this instance, and AddSpecifier is the internal entry point that stores a
 * specifier. Specifiers are accepted only until the constructor sets the done flag under the
 * list's lock. The enumerator over the list is created only after that point, and callers then
 * walk it with MoveNext, Current and Reset.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess
{
    /// <summary>
    /// Enumerator to enumerate through EntitlementServerConnectionSpecifier objects.  Use
    /// IEntitlementServerConnectionHelper.GetEntitlementServerConnectionEnumerator to
    /// create an instance of this class.
    /// </summary>
    [ClassInterface( ClassInterfaceType.None )]
    [ComVisible( false )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public class EntitlementServerConnectionEnumerator
            : IEntitlementServerConnectionEnumerator
    {
        private static readonly ILog mLog = LogManager.GetLogger( MethodInfo.GetCurrentMethod().DeclaringType );
    
        private FileInfo mManifestFileInfo;
        /// <summary>
        /// Shared between discovery and the constructor; writes go through the list's SyncRoot lock
        /// in AddSpecifier and when the done flag is set.
        /// </summary>
        private ArrayList mSpecifierList;
        private IEnumerator mSpecifierListEnumerator;
        /// <summary>
        /// Once true, AddSpecifier refuses every further specifier, which keeps the list fixed for
        /// the enumerator.
        /// </summary>
        private bool mIsDiscoveryDone;
    
        internal EntitlementServerConnectionEnumerator( FileInfo manifestFileInfo,
                string corePropertySetId, int timeoutInSeconds,
                int maxServerCount, string host )
        {
            mManifestFileInfo = manifestFileInfo;
    
            // -1 selects the default of 10 seconds, so Join waits 10 * 1000 = 10000 ms. Any other
            // value is used unchanged; the public helper limits it to 1 through 90.
            if ( timeoutInSeconds == -1 )
            {
                timeoutInSeconds = 10;
            }
            
            mSpecifierList = new ArrayList();
            
            LicenseServerDiscovery lsd = new LicenseServerDiscovery(
                    mManifestFileInfo, this, corePropertySetId, maxServerCount );
            
            Thread thread;
    
            // With no host, discovery runs StartServiceDiscovery on a new thread. With a host,
            // FindInstalledEntitlements supplies the thread instead, and both kinds are waited on
            // in the same way.
            if ( host == null )
            {
                thread = new Thread( new ThreadStart( lsd.StartServiceDiscovery ) );
                mLog.Info( "Starting server discovery thread." );
                thread.Start();
            }
            else
            {
                thread = lsd.FindInstalledEntitlements( host, null );
            }
    
            // Join returns false when the thread is still running after the timeout. The thread is
            // then aborted, and any specifiers already added stay in the list.
            if ( false == thread.Join( timeoutInSeconds * 1000 ) )
            {
                mLog.Info( "Server discovery time exceeded. Aborting." );
                thread.Abort();
            }
            
            // The flag is set under the same lock that AddSpecifier uses, so each add either
            // finishes before this point or is refused. An ArrayList enumerator throws
            // InvalidOperationException if the list changes after the enumerator is made, so a
            // late add would break enumeration.
            lock ( mSpecifierList.SyncRoot )
            {
                mIsDiscoveryDone = true;
            }
            
            mSpecifierListEnumerator = mSpecifierList.GetEnumerator();
        }
    
    
        /// <summary>
        /// Follows the same discovery, timeout and close-off sequence, but filters by offering
        /// codes and receives no manifest file, so mManifestFileInfo stays null.
        /// </summary>
        internal EntitlementServerConnectionEnumerator( string[] offerings,
                int timeoutInSeconds, int maxServerCount, string host )
        {
            if ( timeoutInSeconds == -1 )
            {
                timeoutInSeconds = 10;
            }
            
            mSpecifierList = new ArrayList();
            
            LicenseServerDiscovery lsd = new LicenseServerDiscovery(
                    this, offerings, maxServerCount );
            
            Thread thread;
    
            if ( host == null )
            {
                thread = new Thread( new ThreadStart( lsd.StartServiceDiscovery ) );
                mLog.Info( "Starting server discovery thread." );
                thread.Start();
            }
            else
            {
                thread = lsd.FindInstalledEntitlements( host, null );
            }
    
            if ( false == thread.Join( timeoutInSeconds * 1000 ) )
            {
                mLog.Info( "Server discovery time exceeded. Aborting." );
                thread.Abort();
            }
            
            lock ( mSpecifierList.SyncRoot )
            {
                mIsDiscoveryDone = true;
            }
            
            mSpecifierListEnumerator = mSpecifierList.GetEnumerator();
        }
    
    
        /// <summary>
        /// Returns true when the specifier was stored, and false once the constructor has closed
        /// discovery.
        /// </summary>
        internal bool AddSpecifier( EntitlementServerConnectionSpecifier specifier )
        {
            lock ( mSpecifierList.SyncRoot )
            {
                if ( mIsDiscoveryDone )
                {
                    return false;
                }
                
                mSpecifierList.Add( specifier );
                
                return true;
            }
        }
    
    
        /// <summary>
        /// Advances the enumerator to the next server connection specifier.  
        /// 
        /// Return value:  true if the enumerator was successfully advanced to the next element; 
        /// false if the enumerator has advanced past the end of the enumeration.
        /// </summary> 
        public bool MoveNext()
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                // Returns false right away when discovery found no servers and the list is empty.
                return mSpecifierListEnumerator.MoveNext();
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
    
    
        /// <summary>
        /// Gets the current EntitlementServerConnectionSpecifier in the enumeration.
        /// </summary>
        public IEntitlementServerConnectionSpecifier Current
        {
            get
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                    // Reading Current before the first MoveNext, or after MoveNext has returned
                    // false, throws InvalidOperationException from the underlying ArrayList
                    // enumerator.
                    return ( IEntitlementServerConnectionSpecifier )
                            mSpecifierListEnumerator.Current;
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
    
    
        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element 
        /// in the collection.
        /// </summary>
        public void Reset()
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                mSpecifierListEnumerator.Reset();
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
    }
}
