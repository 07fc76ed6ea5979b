/*
 * Forward cursor over a fixed array of report entries, exposed through IReportEntryEnumerator. The
 * index starts before the first element. MoveNext advances it and Current reads the element at it,
 * so a successful MoveNext must come before any read of Current. Each member logs its call, and
 * logs and rethrows any exception.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging.Custom;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
    [
    ClassInterface( ClassInterfaceType.None ),
    ComVisible( false ),
    System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )
    ]
    public class ReportEntryEnumerator : IReportEntryEnumerator
    {
        private ReportEntry[] mReportEntries;
        private readonly ILog mLog = EntitlementClient.Common.Logging.LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
        /// <summary>
        /// -1 means before the first entry; Reset returns the index here.
        /// </summary>
        private int mIndex = -1;

        internal ReportEntryEnumerator( ReportEntry[] entries )
        {
            mReportEntries = entries;
        }

        public IReportEntry Current
        {
            get
            {
                try
                {
                    mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), new object[0] );
                    // Before the first MoveNext, or after the end, the index is out of range and
                    // the array access throws.
                    return mReportEntries[mIndex];
                }
                catch ( Exception ex )
                {
                    mLog.Error( ex );
                    throw;
                }
            }
        }

        public bool MoveNext()
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), new object[0] );
                mIndex++;
                // The index keeps growing past the end, so Current stays invalid until Reset is
                // called.
                return mIndex < mReportEntries.Length;
            }
            catch ( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        public void Reset()
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), new object[0] );
                mIndex = -1;
            }
            catch ( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }
    }
}
