/*
 * Common base for the install API's exceptions. It forwards the standard Exception constructors
 * and serialization, and it lets a problem report collect extra data when one of these exceptions
 * is reported.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    [Serializable]
    public abstract class BaseException : Exception, IReportAppender
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

        #region Constructors

        /// <summary>
        /// This is the deserialization constructor. A derived type with extra fields must read them
        /// back in its own constructor of this form, as ContentLengthMismatchException does.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        protected BaseException(
            SerializationInfo info,
            StreamingContext context )
            : base( info, context )
        {
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        [SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
        public override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context )
        {
            // Stores only the base Exception state. The attribute above demands
            // serialization-formatter permission from callers.
            base.GetObjectData( info, context );
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        protected BaseException()
        {
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        protected BaseException( string message )
            : base( message )
        {
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        protected BaseException( string message, Exception ex )
            : base( message, ex )
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Any failure while appending is logged and swallowed, so building a report never replaces
        /// the exception being reported with a new one.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public void AppendToReport( Report report )
        {
            try
            {
                ProblemReporter.CreateReportAppender()
                               .AppendToReport( report );
            }
            catch( Exception ex )
            {
                sLogger.Error( "Failed to append data to the report. ", ex );
            }
        }

        #endregion
    }
}
