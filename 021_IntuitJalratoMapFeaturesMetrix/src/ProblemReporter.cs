using System;
using System.IO;
using Intuit.Jalrato.Map.Features.Metrix.Transport;
using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Map.Features.Metrix.Tracing;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    /// <summary>
    /// Used to generate a <see cref="Report"/> for the Metrix feature.
    /// </summary>
    public class ProblemReporter : IReportAppender
    {
        /// <summary>
        /// Create a <see cref="IReportAppender "/>.
        /// </summary>
        /// <returns>A new instance of <see cref="IReportAppender"/>.</returns>
        public static IReportAppender CreateReportAppender()
        {
            // Enter and Exit bracket the factory even when construction throws.
            try
            {
                MetrixTraceSource.Instance.Enter();

                return new ProblemReporter();
            }
            catch (Exception ex)
            {
                MetrixTraceSource.Instance.Error(ex);

                throw;
            }
            finally
            {
                MetrixTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// Private, so instances come only from CreateReportAppender.
        /// </summary>
        private ProblemReporter()
        {
        }

        /// <summary>
        /// Add feature specific information to the given <see cref="Report"/>.
        /// </summary>
        /// <param name="report">The <see cref="Report"/> to append to.</param>
        public void AppendToReport(Report report)
        {
            // Failures are logged and not rethrown, so the report is still produced without these
            // attachments.
            try
            {
                MetrixTraceSource.Instance.Enter();

                //// the Metrix local data folder
                report.AddAttachments(MetrixConfiguration.Current.RootLocalDataFolder, true);

                //// QuickBase Client local data folder
                var commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // Kept relative with no leading separator; a rooted second argument would make
                // Path.Combine drop the CommonApplicationData folder.
                const string quickBaseClientFolderPath = "Intuit\\Common\\QuickBaseClient\\";

                var qbClientDataFolder = Path.Combine(commonApplicationData, quickBaseClientFolderPath);
                // Shares one try with the first attachment, so if that one throws this folder is
                // skipped too.
                report.AddAttachments(qbClientDataFolder, true);
            }
            catch (Exception ex)
            {
                MetrixTraceSource.Instance.Error(ex);
            }
            finally
            {
                MetrixTraceSource.Instance.Exit();
            }

        }
    }
}
