/*
 * Drives UpdateRetriever end to end against the shared local update server: a check for updates
 * followed by a download, plus two cases where published content no longer matches its signature.
 * The fixture is shared by every test in the class, and each test publishes what it needs before
 * checking, because the server keeps the last publication. Check and Download turn the retriever's
 * event-based async calls into blocking ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Intuit.Jalrato.Esd.WinClient.Api.Install;
using Xunit;

namespace Tests.Install
{
	public class UpdateRetrieverTests : IClassFixture<UpdateServerFixture>
	{
		private readonly UpdateServerFixture mServer;

		public UpdateRetrieverTests(UpdateServerFixture server)
		{
			mServer = server;
			// MessageServer is a static setting, so every retriever created afterwards contacts
			// the fixture's server.
			EsdConfiguration.MessageServer = server.Server.BaseUri.ToString();
		}

		private class AllApplicable : CustomUpdatePackageApplicabilityHandler
		{
			public override Collection<CustomUpdatePackage> DetermineApplicableUpdates(ReadOnlyCollection<CustomUpdatePackage> customUpdatePackages)
			{
				// Accepts every offered package, so the tests see exactly what the server
				// published.
				return new Collection<CustomUpdatePackage>(customUpdatePackages.ToList());
			}
		}

		private static UpdateRetriever CreateRetriever()
		{
			var retriever = new UpdateRetriever(new ApplicationDescriptor { Domain = "QB", Name = "Pro", Version = "2024" });
			retriever.RegisterApplicabilityHandler(new AllApplicable());
			return retriever;
		}

		private static CheckForUpdatesCompletedEventArgs Check(UpdateRetriever retriever, List<int> progress)
		{
			CheckForUpdatesCompletedEventArgs completed = null;
			var done = new ManualResetEvent(false);
			// The progress event may be raised on another thread, hence the lock around the shared
			// list.
			retriever.CheckForUpdatesProgressChanged += (s, e) => { lock (progress) progress.Add(e.ProgressPercentage); };
			retriever.CheckForUpdatesCompleted += (s, e) => { completed = e; done.Set(); };
			retriever.CheckForUpdatesAsync();
			// The test fails if completion is not signalled within 60 seconds. The completed args
			// are read only after the event is set.
			Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
			return completed;
		}

		private static DownloadUpdatesCompletedEventArgs Download(UpdateRetriever retriever, ICollection<UpdatePackage> packages)
		{
			DownloadUpdatesCompletedEventArgs completed = null;
			var done = new ManualResetEvent(false);
			retriever.DownloadUpdatesCompleted += (s, e) => { completed = e; done.Set(); };
			retriever.DownloadUpdatesAsync(packages);
			Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
			return completed;
		}

		[Fact]
		public void ChecksForAndDownloadsTheSignedPackage()
		{
			mServer.Publish(mServer.AppDll, mServer.AppDll);
			var retriever = CreateRetriever();
			var progress = new List<int>();

			var checkedArgs = Check(retriever, progress);

			Assert.Null(checkedArgs.Error);
			var package = Assert.Single(checkedArgs.UpdatePackages);
			// The id joins Domain, the empty ParentName, Name, Version, Platform and the package
			// name hot1 with ~, which gives the double ~ after QB.
			Assert.Equal("QB~~Pro~2024~Windows~hot1", package.VersionIndependentId);
			Assert.Equal("Hot fix 1", package.DisplayTitle);
			Assert.Contains(100, progress);

			var downloaded = Download(retriever, checkedArgs.UpdatePackages);

			Assert.Null(downloaded.Error);
			// The downloaded file lands in the package's download directory under its LocalPath.
			var file = Path.Combine(package.DownloadDirectory, "app.dll");
			Assert.Equal(mServer.AppDll, File.ReadAllBytes(file));
			// The file on disk matches the published hash, so it is not reported as different.
			Assert.False(((CustomUpdatePackage)package).GetBasicFileInfo("app.dll").IsDifferentThanFile(file));
		}

		[Fact]
		public void RefusesATamperedFile()
		{
			var tampered = (byte[])mServer.AppDll.Clone();
			// Flips every bit of one byte in the served copy. The signature and hash are still
			// computed from the original bytes.
			tampered[10] ^= 0xFF;
			mServer.Publish(mServer.AppDll, tampered);
			var retriever = CreateRetriever();

			var checkedArgs = Check(retriever, new List<int>());
			var downloaded = Download(retriever, checkedArgs.UpdatePackages);

			Assert.NotNull(downloaded.Error);
			Assert.Contains("Signature check failed", downloaded.Error.Message);
		}

		[Fact]
		public void RefusesATamperedPackageDocument()
		{
			mServer.Publish(mServer.AppDll, mServer.AppDll);
			var path = UpdateServerFixture.TargetPath + "hot1/v1/0/deliverypackage.xml";
			var signed = new System.Net.WebClient().DownloadString(mServer.Server.BaseUri + path);
			// Writes the document back with its title changed and its old signature left in place,
			// so it no longer verifies.
			mServer.Server.PutFile(path, System.Text.Encoding.UTF8.GetBytes(signed.Replace("Hot fix 1", "Hot fix 2")));

			var checkedArgs = Check(CreateRetriever(), new List<int>());

			Assert.NotNull(checkedArgs.Error);
			// The document check reports its failure in lower case, unlike the file check in the
			// test above.
			Assert.Contains("signature check failed", checkedArgs.Error.Message);
		}
	}
}
