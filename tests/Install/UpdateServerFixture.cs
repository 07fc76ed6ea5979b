/*
 * Makes an RSA key pair, installs the public half in the client's key store by reflection, and
 * runs a local update server that signs with the private half. Publish writes a signed target
 * document listing the packages and a signed document holding that document's SHA-256 hash. For
 * each package it also writes a signed package document and the gzipped file under content/.
 * Signatures and hashes describe the Signed bytes while the file served is built from Served, so
 * passing different arrays publishes content that fails verification. Later calls write to the
 * same paths again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using LocalUpdateServer;

namespace Tests.Install
{
	/// <summary>
	/// A local update server publishing delivery targets, at first one (QB Pro 2024) with one hot fix package holding
	/// app.dll (gzipped); the key it signs with is made here and its public half handed to the client's key store.
	/// </summary>
	public sealed class UpdateServerFixture : IDisposable
	{
		/// <summary>
		/// Incremented before use, so the first fixture signs under id 101.
		/// </summary>
		private static int sLastKeyId = 100;

		/// <summary>Each fixture signs with its own key under its own id, as test classes run side by side.</summary>
		public readonly int KeyId = System.Threading.Interlocked.Increment(ref sLastKeyId);
		public const string TargetPath = "requestadapter/qb/app/2024/pro/windows/";

		public UpdateServerFixture()
		{
			var key = new RSACryptoServiceProvider(2048);
			var publicKey = new RSACryptoServiceProvider();
			// Exporting with false copies only the public parameters, so the client key can verify
			// but not sign.
			publicKey.ImportParameters(key.ExportParameters(false));
			// mKeyList is a private dictionary inside the PublicKeyAccess singleton. Adding the
			// public key under KeyId lets signatures carrying that id verify. Renaming that field
			// breaks this lookup.
			var keys = (Dictionary<int, AsymmetricAlgorithm>)typeof(PublicKeyAccess)
				.GetField("mKeyList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PublicKeyAccess.GetInstance());
			keys[KeyId] = publicKey;

			Server = new UpdateServer(key, KeyId);
			AppDll = new byte[3000];
			new Random(1).NextBytes(AppDll);
			// Publishes an unmodified file at once, so the server has content before any test
			// republishes.
			Publish(AppDll, AppDll);
		}

		public UpdateServer Server { get; private set; }

		public byte[] AppDll { get; private set; }

		/// <summary>Publishes the package; the served app.dll is 'served', signed and hashed as 'signed'.</summary>
		public void Publish(byte[] signed, byte[] served)
		{
			// Publishes the single package hot1 for QB, Pro, 2024, Windows, with ParentName left
			// empty.
			Publish(TargetPath, new DeliveryTargetData { Domain = "QB", ParentName = "", Name = "Pro", Version = "2024", Platform = "Windows" }, ("hot1", "Hot fix 1", "app.dll", signed, served));
		}

		/// <summary>Publishes the target's packages, one file each: the file served is 'Served', signed and hashed as 'Signed'.</summary>
		public void Publish(string targetPath, DeliveryTargetData deliveryTarget, params (string Name, string Title, string File, byte[] Signed, byte[] Served)[] packages)
		{
			var target = new CoreDeliveryTargetInfo
			{
				State = DeliveryTargetState.Active,
				DeliveryPackages = packages.Select(p => new CoreDeliveryPackageInfo { State = DeliveryPackageState.Available, InternalName = p.Name, MajorVersion = 1 }).ToArray()
			};
			// The text returned by PutSignedXml is what gets hashed into the companion hash
			// document below.
			var targetXml = Server.PutSignedXml(targetPath + "deliverytarget_live.xml", XmlSerializer.ToXml(target));
			using (var sha256 = SHA256.Create())
			{
				var targetHash = new TargetHash { Hash = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(targetXml)) };
				Server.PutSignedXml(targetPath + "deliverytarget_live_hash.xml", XmlSerializer.ToXml(targetHash));
			}

			foreach (var p in packages)
			{
				string hash;
				using (var sha256 = SHA256.Create())
				{
					// Base64 SHA-256 of the uncompressed Signed bytes. The same value serves as
					// the signature's hash and as the basic file's hash.
					hash = Convert.ToBase64String(sha256.ComputeHash(p.Signed));
				}

				var package = new DeliveryPackageData
				{
					Domain = deliveryTarget.Domain,
					InternalName = p.Name,
					MajorVersion = 1,
					DeliveryPackageType = "CustomUpdatePackage",
					MinimumSupportedClientVersion = "0.0",
					PublishingPhase = "Live",
					PublishDateTime = "2024-05-01T10:00:00+00:00",
					DeliveryTarget = deliveryTarget,
					DisplayTitle = new[] { new LocalizedText { Locale = "en-US", Text = p.Title } },
					UpdateInfo = new UpdateInfoData { Type = "HotFix", Importance = "Critical" },
					FileContent = new FileContentData
					{
						ContentNetworkBaseUri = Server.BaseUri + "content",
						FileReferences = new[]
						{
							new FileReferenceData
							{
								// The size and signature cover the gzipped Signed bytes. The .gz
								// suffix on the content path marks the file as compressed.
								LocalPath = p.File, ContentNetworkPath = p.Name + "/" + p.File + ".gz", FileSize = Gzip(p.Signed).Length,
								Signature = new SignatureData { Algorithm = "rsa", KeyId = KeyId, Value = Server.SignFile(Gzip(p.Signed)), Hash = hash }
							}
						}
					},
					CustomFileSet = new CustomFileSetData
					{
						BasicFiles = new[] { new BasicFileData { FileName = p.File, FileVersion = "2.0.0.0", Hash = new HashData { Algorithm = "SHA256", Value = hash } } }
					}
				};
				// The path puts the package name and then v1/0 under the target path, in line with
				// MajorVersion 1.
				Server.PutSignedXml(targetPath + p.Name + "/v1/0/deliverypackage.xml", XmlSerializer.ToXml(package));
				// Served under content/name/file.gz, which matches ContentNetworkBaseUri plus
				// ContentNetworkPath.
				Server.PutFile("content/" + p.Name + "/" + p.File + ".gz", Gzip(p.Served));
			}
		}

		private static byte[] Gzip(byte[] content)
		{
			using (var output = new MemoryStream())
			{
				// The GZipStream must be disposed before ToArray so that its final block and
				// footer are written to the memory stream.
				using (var gzip = new GZipStream(output, CompressionMode.Compress))
				{
					gzip.Write(content, 0, content.Length);
				}

				return output.ToArray();
			}
		}

		public void Dispose()
		{
			Server.Dispose();
		}
	}
}
