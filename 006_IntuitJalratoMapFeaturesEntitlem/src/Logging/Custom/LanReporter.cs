/*
 * Writes license report lines and reads them back. Log formats each action as a LanReportEntry
 * line and sends it to the report logger. GetReportLines collects the raw lines from the report
 * log files. The GetEntries overloads parse those lines and filter them by license number and date
 * range through GetFilteredEntries.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging.Custom
{
	public class LanReporter
	{
		private LanReporter()
		{}

		public static void Log (string licenseNumber, LanAction lanAction, KeyValueArrayList boundResources, int licenseCount, string partition)
		{
			// The timestamp is taken here, at logging time, from the local clock, so the date
			// filters later compare against when Log was called.
			LanReportEntry entry = new LanReportEntry(licenseNumber,lanAction,boundResources,licenseCount,DateTime.Now, partition);
			string line = entry.GetLine();
			mLog.Report (line);
		}
    
		public static string[] GetReportLines()
		{
			ArrayList list = new ArrayList();
      
			string[] logFiles = LogManager.ReportLogFullPaths;

			// Walks the file list from the last path to the first, so lines from later paths come
			// out first; within each file the lines keep their order. Paths that do not exist are
			// skipped.
			for(int i = logFiles.Length - 1; i >= 0; i --)
			{
				string logFile = logFiles[i];
				if(File.Exists(logFile))
				{
					// FileShare.ReadWrite allows the file to be read while the logger still has it
					// open for writing.
					using (
					  FileStream stream = 
					    new FileStream(logFile,FileMode.Open,FileAccess.Read,FileShare.ReadWrite)
					)
					{
						using(StreamReader sr = new StreamReader(stream))
						{
							string line = null;
							while ((line = sr.ReadLine()) !=  null) 
							{
								list.Add(line);
							}
						}
					}
				}
			}

			return (string[])list.ToArray(typeof(string));
		}

		public static ArrayList GetAllEntries (string[] lines)
		{
			return GetFilteredEntries (lines,null,null,null);
		}

		public static ArrayList GetEntries (string[] lines, DateTime startDate, DateTime endDate)
		{
			return GetFilteredEntries (lines,null,startDate,endDate);
		}
    
		public static ArrayList GetEntries(string[] lines, string licenseNumber, DateTime startDate, DateTime endDate)
		{
			return GetFilteredEntries (lines,licenseNumber,startDate,endDate);
		}
    
		public static ArrayList GetEntries(string[] lines, string licenseNumber)
		{
			return GetFilteredEntries (lines,licenseNumber, null, null);
		}

    /// <summary>
    /// The dates are taken as object so that null can mean no bound. A non-null value is compared
    /// with DateTime.CompareTo(object), which throws if the value is not a DateTime. Both bounds
    /// are inclusive.
    /// </summary>
    public static ArrayList GetFilteredEntries(string[] lines, string licenseNumber, object startDate, object endDate)
    {
      ArrayList reportEntries = new ArrayList();

      foreach (string line in lines)
      {
        // Blank and null lines are skipped before parsing. Any other line is handed to ParseLine.
        if (line != "" && line != null)
        {
          LanReportEntry entry = LanReportEntry.ParseLine(line);

          // A null or empty license number turns this filter off.
          if(licenseNumber != null && licenseNumber.Length != 0 && entry.LicenseNumber != licenseNumber)
            continue;

          if (startDate != null)
          {
            DateTime lanDate = entry.TimeStamp;
            if (lanDate.CompareTo(startDate) < 0)
              continue;
          }

          if (endDate != null)
          {
            if (entry.TimeStamp.CompareTo(endDate) > 0)
              continue;
          }

          reportEntries.Add(entry);
        }
      }

      return reportEntries;
    }

		/// <summary>
		/// Logger named after the declaring type, LanReporter.
		/// </summary>
		private static ILog mLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}
}
