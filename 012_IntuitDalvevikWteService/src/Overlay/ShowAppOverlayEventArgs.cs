using System;
using System.Windows;
namespace Intuit.Dalvevik.Wte.Service.Overlay
{
    /// <summary>
    /// Event args to publish to show app overlay event.
    /// </summary>
    public class ShowAppOverlayEventArgs : EventArgs
    {
        /// <summary>
        /// For the pub/sub, simply pass this parameter in as command params when publishing the event.
        /// </summary>
        public UIElement OverlayContent
        {
            // The element shown as the overlay. OSRetireMessageHandler sets it to a new
            // OSRetireMessageUC on each publish.
            get;
            set;
        }
    }
}
