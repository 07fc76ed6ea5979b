/*
 * Main makes an RSA key pair, writes the public half straight into the private key list of the
 * PublicKeyAccess singleton and gives the private half to a local UpdateServer. Publish then
 * stores a signed delivery target, a signed delivery package and a gzipped content file on that
 * server. The client is then pointed at the server and an UpdateRetriever runs its asynchronous
 * check and then its download. One AutoResetEvent, set by both Completed handlers, turns each
 * asynchronous call into a wait of up to 60 seconds. The exit code is 1 if either phase times out
 * or reports an error, and 0 once every downloaded package's notes.txt has been printed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.WinClient.Api.Install;
using LocalUpdateServer;

namespace UpdateRetrieverExample
{
	/// <summary>
	/// Publishes one signed hot fix on the local update server, then checks for updates and downloads it the way a
	/// host program does. The signing key is made here; its public half goes to the client's key store.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// The public key in the client's key store, the server's signing key and the KeyId written
		/// into the file signature all use this one number, so they stay in step.
		/// </summary>
		private const int KeyId = 1001;

		private class AllApplicable : CustomUpdatePackageApplicabilityHandler
		{
			public override Collection<CustomUpdatePackage> DetermineApplicableUpdates(ReadOnlyCollection<CustomUpdatePackage> packages)
			{
				// Accepts every package offered by copying the read-only collection into a new
				// Collection.
				return new Collection<CustomUpdatePackage>(packages.ToList());
			}
		}

		private static int Main()
		{
			var key = new RSACryptoServiceProvider(2048);
			var publicKey = new RSACryptoServiceProvider();
			// ExportParameters(false) exports only the modulus and exponent, so publicKey can
			// verify signatures but cannot sign.
			publicKey.ImportParameters(key.ExportParameters(false));
			// GetField reads the private instance field mKeyList by name, and the cast expects a
			// Dictionary<int, AsymmetricAlgorithm>.
			var keyStore = (Dictionary<int, AsymmetricAlgorithm>)typeof(PublicKeyAccess)
				.GetField("mKeyList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PublicKeyAccess.GetInstance());
			// The indexer replaces any key already stored under KeyId, where Add would throw.
			keyStore[KeyId] = publicKey;

			using (var server = new UpdateServer(key, KeyId))
			{
				// Publishing comes before the retriever exists, so the content is already there
				// when the check runs.
				Publish(server, Encoding.UTF8.GetBytes("notes for hot fix 1"));
				// Set before the retriever is made and the check starts.
				EsdConfiguration.MessageServer = server.BaseUri.ToString();
				Console.WriteLine("Update server: " + server.BaseUri);

				// In lower case, its domain, name and version are the segments of the path that
				// Publish writes the delivery target under.
				var retriever = new Intuit.Jalrato.Esd.WinClient.Api.Install.UpdateRetriever(new ApplicationDescriptor { Domain = "QB", Name = "Pro", Version = "2024" });
				retriever.RegisterApplicabilityHandler(new AllApplicable());
				// Both phases share this event: each Completed handler stores its args and sets
				// it, and each WaitOne consumes the signal, so the second wait does not return on
				// the first phase's signal.
				var done = new AutoResetEvent(false);
				// These stay null until the matching handler runs, so null after a wait means the
				// 60-second timeout passed.
				CheckForUpdatesCompletedEventArgs checkedArgs = null;
				DownloadUpdatesCompletedEventArgs downloadedArgs = null;
				retriever.CheckForUpdatesProgressChanged += (s, e) => Console.WriteLine("Checking: " + e.ProgressPercentage + "%");
				retriever.CheckForUpdatesCompleted += (s, e) => { checkedArgs = e; done.Set(); };
				retriever.DownloadUpdatesProgressChanged += (s, e) => Console.WriteLine("Downloading: " + e.ProgressPercentage + "%");
				retriever.DownloadUpdatesCompleted += (s, e) => { downloadedArgs = e; done.Set(); };

				retriever.CheckForUpdatesAsync();
				// The return value of WaitOne is ignored; a timeout shows up only as checkedArgs
				// still being null.
				done.WaitOne(TimeSpan.FromSeconds(60));
				if (checkedArgs == null || checkedArgs.Error != null)
				{
					Console.WriteLine("Check failed: " + (checkedArgs == null ? "timed out" : checkedArgs.Error.Message));
					return 1;
				}

				foreach (var package in checkedArgs.UpdatePackages)
				{
					// UpdatePackageCollectionDisplayableSize describes the whole collection, so
					// every line prints the same size.
					Console.WriteLine("Update: " + package.DisplayTitle + " (" + package.UniqueId + ", " + checkedArgs.UpdatePackageCollectionDisplayableSize + ")");
				}

				retriever.DownloadUpdatesAsync(checkedArgs.UpdatePackages);
				done.WaitOne(TimeSpan.FromSeconds(60));
				if (downloadedArgs == null || downloadedArgs.Error != null)
				{
					Console.WriteLine("Download failed: " + (downloadedArgs == null ? "timed out" : downloadedArgs.Error.Message));
					return 1;
				}

				foreach (var package in downloadedArgs.UpdatePackages)
				{
					// notes.txt is the LocalPath given to the file reference in Publish.
					var file = Path.Combine(package.DownloadDirectory, "notes.txt");
					Console.WriteLine("Downloaded " + file + ": " + File.ReadAllText(file));
				}
			}

			return 0;
		}

		/// <summary>
		/// Stores the delivery target, then the package XML, then the compressed file, all under
		/// paths relative to the server's base.
		/// </summary>
		private static void Publish(UpdateServer server, byte[] notes)
		{
			const string targetPath = "requestadapter/qb/app/2024/pro/windows/";
			var target = new CoreDeliveryTargetInfo
			{
				State = DeliveryTargetState.Active,
				DeliveryPackages = new[] { new CoreDeliveryPackageInfo { State = DeliveryPackageState.Available, InternalName = "hot1", MajorVersion = 1 } }
			};
			// The target lists one available package, internal name "hot1" with major version 1,
			// which the package XML at hot1/v1/0 describes.
			server.PutSignedXml(targetPath + "deliverytarget_live.xml", XmlSerializer.ToXml(target));

			byte[] compressed;
			using (var output = new MemoryStream())
			{
				// The GZipStream must be disposed before ToArray so that its final block is
				// flushed; ToArray still works after the MemoryStream has been closed.
				using (var gzip = new GZipStream(output, CompressionMode.Compress))
				{
					gzip.Write(notes, 0, notes.Length);
				}

				compressed = output.ToArray();
			}

			var package = new DeliveryPackageData
			{
				Domain = "QB", InternalName = "hot1", MajorVersion = 1, DeliveryPackageType = "CustomUpdatePackage", MinimumSupportedClientVersion = "0.0",
				DeliveryTarget = new DeliveryTargetData { Domain = "QB", ParentName = "", Name = "Pro", Version = "2024", Platform = "Windows" },
				DisplayTitle = new[] { new LocalizedText { Locale = "en-US", Text = "Hot fix 1" } },
				UpdateInfo = new UpdateInfoData { Type = "HotFix", Importance = "Recommended" },
				FileContent = new FileContentData
				{
					ContentNetworkBaseUri = server.BaseUri + "content",
					FileReferences = new[]
					{
						new FileReferenceData
						{
							// FileSize and Signature describe the compressed bytes that the server
							// serves, while the SHA-256 hash in CustomFileSet is taken over the
							// uncompressed notes and Base64-encoded.
							LocalPath = "notes.txt", ContentNetworkPath = "hot1/notes.txt.gz", FileSize = compressed.Length,
							Signature = new SignatureData { Algorithm = "rsa", KeyId = KeyId, Value = server.SignFile(compressed) }
						}
					}
				},
				CustomFileSet = new CustomFileSetData { BasicFiles = new[] { new BasicFileData { FileName = "notes.txt", Hash = new HashData { Algorithm = "SHA256", Value = Convert.ToBase64String(SHA256.Create().ComputeHash(notes)) } } } }
			};
			server.PutSignedXml(targetPath + "hot1/v1/0/deliverypackage.xml", XmlSerializer.ToXml(package));
			// This path is the "content" segment of ContentNetworkBaseUri followed by the
			// ContentNetworkPath of the file reference.
			server.PutFile("content/hot1/notes.txt.gz", compressed);
		}
	}
}
