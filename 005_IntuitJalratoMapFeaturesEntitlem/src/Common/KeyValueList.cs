using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common
{
    /// <summary>
    /// Provides a list of key-value pairs. 
    /// 
    /// Obtain the list of a IKeyValueList object when executing a Get*() method, or create it
    /// by using the method IEntitlementManager.CreateKeyValueList.
    /// </summary>
    [Serializable]
    [ClassInterface( ClassInterfaceType.None )]
    [ComVisible( false )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public class KeyValueList
             : IKeyValueList
    {
        private static readonly ILog mLog = LogManager.GetLogger( MethodInfo.GetCurrentMethod().DeclaringType );
    
    
        /// <summary>
        /// Keys are compared case-sensitively. Add stores the name unchanged, and GetStringValue
        /// looks up the key as given, then lowercased.
        /// </summary>
        internal SortedList mSortedList = new SortedList();
        
        
        internal KeyValueList()
        {
        }
        
        
        /// <summary>
        /// Uses the given SortedList directly rather than copying it, so later changes show up in
        /// both.
        /// </summary>
        internal KeyValueList( SortedList sortedList )
        {
            mSortedList = sortedList;
        }
    
    
        internal KeyValueList( KeyValueArrayList inList )
        {
            mSortedList = inList.GetSortedList();
        }
        
        
        /// <summary>
        /// Gets the specified key from the list.
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Value</returns>
        public string GetStringValue ( string key )
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), key );
                ErrorUtilities.ValidateStringArguments( "key", key );
            
                string stringKey = key.ToLower( System.Globalization.CultureInfo.InvariantCulture );

                // A missing key returns null.
                return ( string ) ( mSortedList[ key ] ?? mSortedList[ stringKey ] );
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }


        public void Add ( string name, string value )
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), name, value );
                ErrorUtilities.ValidateStringArguments(
                        "name", name, "value", value );

                // SortedList.Add throws ArgumentException when the key already exists.
                mSortedList.Add( name, value );
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
    }
}
