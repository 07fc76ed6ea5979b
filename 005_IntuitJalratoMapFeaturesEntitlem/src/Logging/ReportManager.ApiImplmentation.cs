/*
 * Reads LAN report lines and turns a filtered set of them into API report entries. GetReportLines
 * returns the raw lines from LanReporter. GetReportEntries parses the optional date bounds and
 * asks LanReporter to filter the lines by license number and dates. It then copies each result
 * into an API LanReportEntry and returns them through a ReportEntryEnumerator.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging.Custom;
using CustomLanReportEntry = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging.Custom.LanReportEntry;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
    [
    ComVisible( false ),
    System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )
    ]
    public class ReportManager
    {
        private ILog mLog = EntitlementClient.Common.Logging.LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
        public ReportManager()
        {
        }

        public string[] GetReportLines()
        {
            return LanReporter.GetReportLines();
        }

        public IReportEntryEnumerator GetReportEntries( string[] reportLines, string licenseNumber, string startDate, string endDate )
        {
            // Null is passed on for a missing or empty date.
            object startDt = null;
            object endDt = null;

            if ( startDate != null && startDate.Length != 0 )
            {
                // Parsed with the invariant culture, so the text must be in a culture-neutral
                // form; text that does not parse throws FormatException.
                startDt = DateTime.Parse( startDate, (IFormatProvider) CultureInfo.InvariantCulture );
            }

            if( endDate != null && endDate.Length != 0)
            {
                endDt = DateTime.Parse( endDate, (IFormatProvider) CultureInfo.InvariantCulture );
            }
            ArrayList arrayList = LanReporter.GetFilteredEntries( reportLines, licenseNumber, startDt, endDt );
            ReportEntry[] reportEntries = new ReportEntry[arrayList.Count];
            for( int i = 0; i < arrayList.Count; i++ )
            {
                // Each filtered item must be a logging-layer LanReportEntry or the cast throws;
                // its bound resource ids are wrapped in a KeyValueList.
                CustomLanReportEntry reportEntry = (CustomLanReportEntry) arrayList[i];
                reportEntries[i] = new LanReportEntry( reportEntry.LicenseNumber, reportEntry.Action,
                    new KeyValueList( reportEntry.BoundResourceIds ), reportEntry.AvailableKeyCount, reportEntry.TimeStamp, reportEntry.Partition );
            }
            return new ReportEntryEnumerator( reportEntries );
        }
    }
}
