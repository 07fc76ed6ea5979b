/*
 * Wraps any failure of an update check and reuses the inner exception's message. The argument must
 * not be null, because its Message is read before the base constructor runs.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    [Serializable]
    public class CheckForUpdatesException : BaseException
    {
        #region Constructor

        [EditorBrowsable( EditorBrowsableState.Never )]
        public CheckForUpdatesException( Exception innerException )
            : base( innerException.Message, innerException )
        {
        }

        #endregion
    }
}
