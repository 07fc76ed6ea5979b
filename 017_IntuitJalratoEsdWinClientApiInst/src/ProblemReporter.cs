using System;
using System.Configuration;

using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Utilities;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    /// <summary>
    /// Implementation of <see cref="IReportAppender"/> that defines how a WinClient Install based process records the
    /// status of a running application before it exits unexpectedly. The status reported is typically
    /// inherited from an <c>Expected exception</c> from the installation or update procedure, and captures information
    /// that relates to the activities of the calling application in addition to information that is relevant to
    /// WinClient.
    /// </summary>
    public class ProblemReporter : IReportAppender
    {
        #region Private Fields

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Construction

        /// <summary>
        /// Create <c>IReportAppender</c>.
        /// </summary>
        /// <returns>This WinClient Install specific <c>IReportAppender</c>.</returns>
        public static IReportAppender CreateReportAppender()
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());
                return new ProblemReporter();
            }
            catch (Exception e)
            {
                throw sLogger.LogError(e);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        private ProblemReporter()
        {
        }

        #endregion

        #region Public API

        /// <summary>
        /// Implementation of <see cref="IReportAppender.AppendToReport"/>. Appends WinClient Install related
        /// attachments including the appConfig, recently downloaded delivery package xml files, and installation summary
        /// (plan summary or update activity summary).
        /// </summary>
        /// <param name="report">The <see cref="Report"/> instance we wish to augment with information.</param>
        public void AppendToReport(Report report)
        {
            try
            {
                // Failures are only logged, not rethrown, so building a problem report never fails
                // because of this appender.
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), report);

                // WinClient storage directory containing delivery package xml files and installation summaries.
                report.AddAttachments(InstallDirectoryUtilities.GetRootStorageDirectory(), true);

                // App config file.
                AppendAppConfigFile(report);
            }
            catch (Exception e)
            {
                sLogger.Error(e);
            }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Appends appConfig file.
        /// </summary>
        /// <param name="report">The <see cref="Report"/> instance we wish to augment with information.</param>
        private static void AppendAppConfigFile(Report report)
        {
            // ConfigurationUserLevel.None opens the running executable's own config; it is
            // attached only if it exists on disk.
            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (configuration != null && configuration.HasFile)
            {
                report.AddAttachment(configuration.FilePath);
            }
        }

        #endregion
    }

}
