using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EventHandlers
{
    /// <summary>
    /// This is the main event arg on KeyRevoked event.
    /// </summary>
    // COM+ Documenation begin
    [
    ClassInterface( ClassInterfaceType.None )
    ]

    // COM+ Documentation end

    internal class KeyRevokedEventArgs : System.EventArgs, Intuit.Jalrato.Map.Features.EntitlementClient.Api.EventHandlers.IKeyRevokedEventArgs
    {
        /// <summary>
        /// Reason the key was revoked
        /// </summary>
        private readonly string _MessageText;
        /// <summary>
        /// Constructor, sets the revocation reason message string
        /// </summary>
        /// <param name="messageText">Reason the key was revoked</param>
        public KeyRevokedEventArgs( string messageText )
        {
            // The message is stored as given, null included. The field is readonly and MessageText
            // has no setter, so the reason cannot change after construction.
            _MessageText = messageText;
        }

        /// <summary>
        /// This string will contain the revocation reason to the user 
        /// application.
        /// </summary>
        public string MessageText
        {
            get 
            {
                return _MessageText;
            }
        }
    }
}
