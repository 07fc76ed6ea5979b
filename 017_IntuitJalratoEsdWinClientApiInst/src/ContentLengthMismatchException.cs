/*
 * Network error raised when an HTTP body's byte count differs from its Content-Length header. The
 * formatted text is kept in its own field, which Message returns and serialization saves and
 * restores.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    [Serializable]
    public class ContentLengthMismatchException : NetworkCommunicationException
    {
        #region Constructor

        [EditorBrowsable( EditorBrowsableState.Never )]
        public ContentLengthMismatchException( SerializationInfo info,
                                               StreamingContext context )
            : base( info, context )
        {
            // The key must match the one written in GetObjectData, or deserialization fails.
            mMessage = ( string )info.GetValue( "mMessage", typeof( string ) );
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        public override void GetObjectData( SerializationInfo info,
                                            StreamingContext context )
        {
            info.AddValue( "mMessage", mMessage );
            base.GetObjectData( info, context );
        }

        [EditorBrowsable( EditorBrowsableState.Never )]
        public ContentLengthMismatchException( long advertisedContentLength,
                                               long actualContentLength )
        {
            // For example, 1024 advertised and 512 received gives "Expected 1024 bytes ... but
            // received 512 bytes." The numbers are formatted with the invariant culture.
            mMessage = string.Format( CultureInfo.InvariantCulture,
                                      @"Unexpected HTTP response received. Expected {0} bytes as advertised by 'Content-Length' header, but received {1} bytes.",
                                      advertisedContentLength,
                                      actualContentLength );
        }

        /// <summary>
        /// Leaves the message field unset, so Message returns null.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public ContentLengthMismatchException()
        {
        }

        #endregion

        #region Public Properties

        public override string Message
        {
            get { return mMessage; }
        }

        #endregion

        #region Member Variables

        private string mMessage;

        #endregion
    }
}
