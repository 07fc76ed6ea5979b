using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EventHandlers
{
    /// <summary>
    /// This is the main event arg on Message event.
    /// </summary>
    // COM+ Documenation begin
    [
    ClassInterface( ClassInterfaceType.None )
    ]

    // COM+ Documentation end

    internal class MessageReceivedEventArgs : System.EventArgs, Intuit.Jalrato.Map.Features.EntitlementClient.Api.EventHandlers.IMessageReceivedEventArgs
    {
        /// <summary>
        /// String containing the message shown with the message event
        /// </summary>
        private readonly string _MessageText;
        /// <summary>
        /// Constructor, sets the message string
        /// </summary>
        /// <param name="messageText">Text of the message.</param>
        public MessageReceivedEventArgs( string messageText )
        {
            // The message is stored as given, null included. The field is readonly and MessageText
            // has no setter, so the text cannot change after construction.
            _MessageText = messageText;
        }
        
        /// <summary>
		/// This string will contin a message to the user application.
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
