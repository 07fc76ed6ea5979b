using System;
using System.Net;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
	/// <summary>
	/// Receives broadcast messages on a port; PortInUse is known once started.
	/// </summary>
	public interface IBroadcastReceiver : IDisposable
	{
		event EventHandler<MessageReceivedEventArgs> MessageReceived;

		int? PortInUse { get; }

		void Start();

		void Stop();
	}

	public interface IBroadcastSender
	{
		void Send(byte[] bytes, IPEndPoint endPoint);
	}

	/// <summary>
	/// Answers the broadcast requests it can handle; a null answer sends no response.
	/// </summary>
	public interface IBroadcastMessageHandler
	{
		bool CanHandle(BroadcastMessage message);

		BroadcastMessage Handle(BroadcastMessage message);
	}
}
