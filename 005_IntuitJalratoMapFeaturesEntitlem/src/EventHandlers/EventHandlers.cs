/*
 * Event argument and handler contracts for a revoked key and a received message; having no access
 * modifier, they are internal to the assembly.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EventHandlers
{
	interface IKeyRevokedEventArgs
	{
		string MessageText
		{
			get;
		}
	}

	interface IKeyRevokedHandler
	{
		void KeyRevoked( object sender, IKeyRevokedEventArgs e );
	}

	interface IMessageReceivedEventArgs
	{
		string MessageText
		{
			get;
		}
	}

	interface IMessageReceivedHandler
	{
		void MessageReceived( object sender, IMessageReceivedEventArgs e );
	}
}
