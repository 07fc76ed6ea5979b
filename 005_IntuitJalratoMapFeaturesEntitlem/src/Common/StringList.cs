/*
 * Keeps an ordered, growable list of strings behind IStringList, and only code inside the assembly
 * can create one. Add appends any value with no checks. GetString indexes the list directly, so an
 * index outside 0 to count minus 1 throws ArgumentOutOfRangeException. GetStrings gives code
 * inside the assembly a plain array of the contents.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common
{
    /// <summary>
    /// List of strings.
    /// 
    /// Use method IEntitlementManager.CreateStringList to create an instance of 
    /// this class.
    /// </summary>
    [Serializable]
    [ClassInterface( ClassInterfaceType.None )]
    [ComVisible( false )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public class StringList : IStringList
    {
        private static readonly ILog mLog = LogManager.GetLogger( MethodInfo.GetCurrentMethod().DeclaringType );
    
        private List<string> mStrings;

        internal StringList()
        {
            mStrings = new List<string>();
        }


        public void Add( string str )
        {
            mStrings.Add( str );
        }
        
        
        public int GetStringCount()
        {
            return mStrings.Count;
        }
        
        
        public string GetString( int index )
        {
            return mStrings[ index ];
        }
        
        
        internal string[] GetStrings()
        {
            // ToArray returns a new array, so strings added after this call do not change an array
            // that was already returned.
            return mStrings.ToArray();
        }
    }
}
