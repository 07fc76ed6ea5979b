/*
 * Checks MessageManager against the local update server. Fetching a channel's packages returns
 * them on the first call and none on a repeat, once the server hash has been stored. Sending
 * events posts them to the metrics address. NewStore makes a fresh persistent store in the temp
 * folder holding one delivery target row that the channel name matches.
 */
using System;
using System.IO;
using System.Linq;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics;
using Tests.Install;
using Xunit;

namespace Tests.BusinessLogic
{
	public class MessageManagerTests : IClassFixture<UpdateServerFixture>
	{
		/// <summary>
		/// Domain~ParentName~Name~Version~Platform with an empty parent name, hence the double
		/// tilde, matching the row NewStore inserts.
		/// </summary>
		private const string Channel = "QB~~Pro~2024~Windows";
		private readonly UpdateServerFixture mServer;

		public MessageManagerTests(UpdateServerFixture server)
		{
			mServer = server;
		}

		private static string NewStore()
		{
			var directory = Path.Combine(Path.GetTempPath(), "hesd-app-" + Guid.NewGuid().ToString("N"));
			// Each call gets a new GUID folder, so no hash from an earlier test is present.
			ApplicationPersistenceManager.Instance.InstallOrUpgradePersistentStore(directory);
			ApplicationPersistenceManager.Instance.GetPersistenceHelper(directory).ExecuteNonQuery(
				"INSERT INTO DeliveryTarget (Domain, ParentName, Name, Version, RegistrationDateTime) VALUES ('QB', '', 'Pro', '2024', '2024-05-01 10:00:00');");
			return directory;
		}

		[Fact]
		public void GetsThePackagesOfAChannelOnceUntilItsHashChanges()
		{
			mServer.Publish(mServer.AppDll, mServer.AppDll);
			var store = NewStore();
			var manager = new MessageManager();
			var settings = new[] { new DeliveryTargetSettings(Channel) };

			var first = manager.GetDeliveryPackagesFromServer(store, mServer.Server.BaseUri.ToString(), settings);
			// The second call uses the same store, where the first call stored the channel's
			// server hash, so nothing is returned.
			var second = manager.GetDeliveryPackagesFromServer(store, mServer.Server.BaseUri.ToString(), settings);

			Assert.Equal("hot1", Assert.Single(first).InternalName);
			Assert.Empty(second);
			// The hash is kept under the channel and the Live key.
			Assert.NotNull(new DeliveryTargetBaseDataAccessor(store).GetLastServerHash(Channel, "Live"));
		}

		[Fact]
		public void SendsEventsToTheMetricsServer()
		{
			var events = new Events { Items = new[] { new Event { Name = "UpdateInstalled", Time = new DateTime(2024, 5, 1), Value = "hot1" } } };

			// Events go to the server's base address with metrics appended. The server records
			// each post body for the check below.
			new MessageManager().SendEventsToServer(null, mServer.Server.BaseUri + "metrics", events, Channel);

			Assert.Contains(mServer.Server.Posts, post => post.Contains("UpdateInstalled") && post.Contains("hot1"));
		}
	}
}
