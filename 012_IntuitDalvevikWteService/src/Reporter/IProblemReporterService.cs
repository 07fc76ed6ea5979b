using System;
using System.Collections.Generic;


namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Flags, so values can be combined, for example ProductArea | HelpRating is 3. Keep new
    /// members at distinct powers of two.
    /// </summary>
    [Flags]
    public enum ProblemInfo
    {
        None        = 0,
        ProductArea = 1,
        HelpRating  = 2
    }

    public interface IProblemReporterService
    {
        void Initalize();
        void Deinitialize();

        void ReportException(object sender, Exception exception);
        void ReportException(object sender, Exception exception, string message);

        // These methods are added for ESD/Problem Reporter Callback implementation
        void SendProblemReport(object sender, Exception exception);
        /// <summary>
        /// Returns a long to the caller. The custom fields and the problem report window are both
        /// optional and off by default.
        /// </summary>
        long SendReportInBackground(object sender, Exception exception, string productDirectory,
                                                    Dictionary<string, string> customFieldDataDict = null,
                                                    bool showProblemReportUI = false);
        // Allows for causing a problem report to be thrown based on WTE4000 information.
        // Note that this method will only throw a problem report window if this is enabled.
        void SendProblemReport(object sender, Exception exception, string message, Int32 errorCode = 0,
                              bool isESDLogRequired = false);

        /// <summary>
        /// Settable by callers, so the report process state is shared rather than managed inside
        /// one implementation.
        /// </summary>
        bool ProcessingReport
        {
            get;
            set;
        }

        bool AutoSendProblemReport
        {
            get;
            set;
        }
    }
}
