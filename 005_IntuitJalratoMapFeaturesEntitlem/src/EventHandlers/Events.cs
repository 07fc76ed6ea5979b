/*
 * Internal delegate types with the same signatures as the handler interface methods.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EventHandlers
{
	delegate void KeyRevokedEventHandler( object sender, IKeyRevokedEventArgs e );

	delegate void MessageReceivedEventHandler( object sender, IMessageReceivedEventArgs e );
}
