/*
 * Checks UDP discovery over loopback. A BroadcastServer on a free port answers a client's
 * DiscoverSharedDownloadsServerRequest through a registered handler. The client then raises
 * ResponseReceived with a response carrying the request's transaction id. Two static switches are
 * set first so that the server accepts a message sent from its own machine.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads;
using Xunit;

namespace Tests.BusinessLogic
{
	public class BroadcastTests
	{
		/// <summary>Answers a shared-downloads server discovery with the url of its file service.</summary>
		private class DiscoveryHandler : IBroadcastMessageHandler
		{
			public bool CanHandle(BroadcastMessage message)
			{
				// Handle casts without a check, relying on the server to call it only for messages
				// that pass CanHandle.
				return message is DiscoverSharedDownloadsServerRequest;
			}

			public BroadcastMessage Handle(BroadcastMessage message)
			{
				var request = (DiscoverSharedDownloadsServerRequest)message;
				// The reply copies the transaction id, which is how the client's response is
				// matched to its request. The url is the application id appended to a fixed
				// prefix.
				return new DiscoverSharedDownloadsServerResponse(request.TransactionId, "tcp://server/" + request.ApplicationId);
			}
		}

		private static int FreeUdpPort()
		{
			// Binding to port 0 makes the system pick a free port, which is read and then released
			// when the socket is disposed.
			using (var socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				return ((IPEndPoint)socket.Client.LocalEndPoint).Port;
			}
		}

		[Fact]
		public void ClientDiscoversAServerOnLoopback()
		{
			var serverPort = FreeUdpPort();
			// Both static settings stay changed after the test ends.
			BroadcastServer.IgnoreSameMachineMessages = false;
			Intuit.Jalrato.Esd.Client.Common.Utilities.NetworkUtilities.HostIPAddress = IPAddress.Loopback;
			using (var server = new BroadcastServer(null, serverPort))
			using (var client = new BroadcastClient(new IPEndPoint(IPAddress.Loopback, serverPort), FreeUdpPort()))
			{
				server.AddHandler(new DiscoveryHandler());
				server.Start();
				client.Start();
				BroadcastMessage response = null;
				var received = new ManualResetEvent(false);
				client.ResponseReceived += (s, e) => { response = e.ResponseMessage; received.Set(); };

				var request = new DiscoverSharedDownloadsServerRequest("QB~~Pro~2024~Windows");
				client.Send(request);

				// Waits at most 10 seconds for the handler to set the event, so a lost datagram
				// fails the test instead of hanging it.
				Assert.True(received.WaitOne(TimeSpan.FromSeconds(10)));
				var discovered = Assert.IsType<DiscoverSharedDownloadsServerResponse>(response);
				Assert.Equal(request.TransactionId, discovered.TransactionId);
				Assert.Equal("tcp://server/QB~~Pro~2024~Windows", discovered.ObjectUrl);
			}
		}
	}
}
