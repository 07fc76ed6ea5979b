/*
 * The abstract base for client exceptions, which can be serialized and also act as report
 * appenders. Subclasses chain to one of the protected constructors. When a report is built from
 * such an exception, AppendToReport adds diagnostic data and logs any failure rather than throwing
 * it.
 */
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Map.Features.Reporter;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Intuit.Jalrato.Esd.Client.Common.Exceptions
{
    /// <summary>
    /// All client exceptions inherit from this base clase.
    /// </summary>
    [Serializable]
    public abstract class ClientModuleException : Exception, IReportAppender
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ClientModuleException(SerializationInfo info, StreamingContext context) 
            : base(info, context) 
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds no fields of its own, so only the base Exception data is serialized.
            base.GetObjectData(info, context);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ClientModuleException()
            : base()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ClientModuleException(string message)
            : base(message)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ClientModuleException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The message is empty rather than taken from the inner exception.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ClientModuleException(Exception innerException)
            : base("", innerException)
        {
        }


        /// <summary>
        /// Initialized from a static initializer, so the declaring type is this base class, and
        /// every subclass logs under that one name.
        /// </summary>
        private static ClientLogger mLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AppendToReport(Report report)
        {
            try
            {
                // Only the report is passed, so nothing from this exception instance reaches the
                // appender.
                ReportAppender.AppendEsdDiagnosticInfo(report);
            }
            catch (Exception appendException)
            {
                // Swallowed so that a failing append does not stop the rest of the report from
                // being built.
                mLog.Error("Failed to append data to the report. ", appendException);
            }
        }
    }
}
