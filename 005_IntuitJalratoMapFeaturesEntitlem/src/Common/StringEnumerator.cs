/*
 * Walks a string array with an index cursor that starts before the first element. MoveNext moves
 * the cursor forward and reports whether it is still inside the array, Current reads the element
 * at the cursor, and Reset moves the cursor back before the start. Each member logs its call, and
 * logs then rethrows any exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common
{
    /// <summary>
    /// Enumerator class that enumerates through a list of strings.
    /// </summary>
    [ClassInterface( ClassInterfaceType.None )]
    [ComVisible( false )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public class StringEnumerator
            : IStringEnumerator
    {
        private static readonly ILog mLog = LogManager.GetLogger( MethodInfo.GetCurrentMethod().DeclaringType );
    
    
        private string[] mStrings;
        /// <summary>
        /// A value of -1 means the cursor is before the first element, and the first MoveNext
        /// brings it to 0. Example: for a two-element array, MoveNext returns true, true, then
        /// false with the index at 2.
        /// </summary>
        private int mIndex = -1;
        
        
        internal StringEnumerator( string[] strings )
        {
            // Only the array reference is stored, so changes the caller makes to that array later
            // show up in the enumeration.
            mStrings = strings;
        }
        
        
        public string Current
        {
            get
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                    // Before the first MoveNext, or after MoveNext has returned false, the index
                    // is outside the array, so this read throws IndexOutOfRangeException.
                    return mStrings[ mIndex ];
                }
                catch(Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        
        
        public bool MoveNext()
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                // Each call past the end keeps increasing the index, and every such call keeps
                // returning false.
                mIndex++;
                return mIndex < mStrings.Length;
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
        
        
        public void Reset()
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                mIndex = -1;
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
    }
}
