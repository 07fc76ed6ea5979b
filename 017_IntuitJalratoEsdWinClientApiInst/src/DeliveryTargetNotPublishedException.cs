/*
 * Raised when a delivery target cannot be found as published. It always carries the same fixed
 * message and wraps the underlying failure, and only this assembly can create it.
 */
using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    [Serializable]
    public class DeliveryTargetNotPublishedException : BaseException
    {
        #region Constructor

        [EditorBrowsable( EditorBrowsableState.Never )]
        internal DeliveryTargetNotPublishedException( Exception innerException )
            : base( "Unable to locate published Delivery Target. Please verify the correct environment is being used.", innerException )
        {
        }

        #endregion
    }
}
