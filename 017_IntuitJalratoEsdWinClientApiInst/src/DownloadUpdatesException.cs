/*
 * Wraps any download failure under the inner exception's own message. The inner exception must not
 * be null, because its Message is read first.
 */
using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    [Serializable]
    public class DownloadUpdatesException : BaseException
    {
        #region Constructors

        [EditorBrowsable( EditorBrowsableState.Never )]
        public DownloadUpdatesException( Exception innerException )
            : base( innerException.Message, innerException )
        {
        }

        #endregion
    }
}
