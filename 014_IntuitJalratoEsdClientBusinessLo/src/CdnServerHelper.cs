/*
 * Finds which delivery packages are newly available for a set of channels by reading signed XML
 * files from a content server. For each channel and supported phase, it downloads a signed hash
 * file and compares that hash with the one last stored locally. It downloads the target and
 * package files only when the hash differs. The nested converter turns a channel name into the
 * server URLs. New or changed hashes are collected during the pass and written to the local store
 * only after all targets have been processed. Existing packages are re-enabled rather than
 * returned, so only packages not yet stored locally come back to the caller.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Map.Core.Net;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.Common.Logging;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	class CdnServerHelper : IMessageServerHelper
	{
		private static readonly ClientLogger sLogger = ClientLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

		private Uri mServerUrl;
		private String mDirectory;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="serverUrl">The ESD server URL</param>
		/// <param name="directory">The application directory path</param>
		internal CdnServerHelper(String serverUrl, String directory)
		{
			mServerUrl = new Uri(serverUrl);
			mDirectory = directory;
		}

		/// <summary>
		/// Same work as GetDeliveryPackages; both go through the same phase filtering.
		/// </summary>
		DeliveryPackageData[] IMessageServerHelper.GetAllDeliveryPackages(List<DeliveryTargetSettings> deliveryTargets)
		{
			return ((IMessageServerHelper) this).GetDeliveryPackages(deliveryTargets);
		}

		/// <summary>
		/// Returns all available delivery packages for specified delivery targets
		/// </summary>
		/// <param name="deliveryTargets">The list of delivery target settings</param>
		/// <returns>All available delivery packages</returns>
		/// <remarks>
		/// 1. Ignores any delivery target phases
		/// 2. Should only be called when the workstation is able to communicate with the server and is ready to download 
		/// delivery package changes
		/// 3. Sets the last server hash value for the delivery targets specified
		/// </remarks>
		DeliveryPackageData[] IMessageServerHelper.GetDeliveryPackages(List<DeliveryTargetSettings> deliveryTargets)
		{
			if (sLogger.IsTraceEnabled) sLogger.Trace("GetDeliveryPackages deliveryTargets=" + deliveryTargets);

			ParamValidator.CheckIsNotNull(deliveryTargets, "deliveryTargets");
			// A null list, an empty list or any null element is rejected before any download
			// starts.
			if (deliveryTargets.Count == 0) throw new ArgumentOutOfRangeException("deliveryTargets");

			for (Int32 i = 0; i < deliveryTargets.Count; i++)
			{
				ParamValidator.CheckIsNotNull(deliveryTargets[i], "deliveryTargets");
			}

			// Both accessors work on the local store under the application directory; the target
			// accessor holds the per-channel, per-phase last hashes.
			DeliveryTargetBaseDataAccessor deliveryTargetDataAccessor = new DeliveryTargetBaseDataAccessor(mDirectory);
			DeliveryPackageBaseDataAccessor deliveryPackageDataAccessor = new DeliveryPackageBaseDataAccessor(mDirectory);

			// The list of available packages to be returned
			List<DeliveryPackageData> deliveryPackages = new List<DeliveryPackageData>();

			// contains a list of channel names and hash values, where the hash values should be inserted in the DeliveryTargetInfo at the end
			List<String[]> nameValuePairs = new List<String[]>();

			Stopwatch stopwatch = Stopwatch.StartNew();

			for (int i = 0; i < deliveryTargets.Count; i++)
			{
				DeliveryTargetSettings deliveryTargetSettings = deliveryTargets[i];
				ChannelNameToCdnUrlConverter converter = new ChannelNameToCdnUrlConverter(mServerUrl.ToString(),
																						  deliveryTargetSettings.ChannelName);

				// Phases are visited in the order Live, Verified, Test, and each one is checked
				// independently with its own stored hash.
				foreach (ChannelNameToCdnUrlConverter.Phase phase in GetSupportedPhases(deliveryTargetSettings))
				{
					sLogger.Debug("Checking channel '" + deliveryTargetSettings.ChannelName + "', phase " + phase);

					String deliveryTargetHashXml = null;

					// download the hash xml file
					String deliveryTargetHashXmlUrl = converter.GetDeliveryTargetHashXmlUrl(phase);

					try
					{
						// An HttpException is logged specially for 404 and then rethrown, which
						// ends the whole call, so no hash collected so far is saved.
						deliveryTargetHashXml = DownloadXmlFile(deliveryTargetHashXmlUrl);
					}
					catch (HttpException ex)
					{
						// Akamai will respond with HTTP 404 if the channel name is not found. We want to log
						// this independently since we are dealing with application descriptor data rather than
						// we do manual publishes.
						if (ex.HttpStatusCode != null)
						{
							if (ex.HttpStatusCode.Value == System.Net.HttpStatusCode.NotFound)
							{
								sLogger.Error(
									"Application Descriptor Delivery Target: " +
									"'" + converter.Domain + "' (Domain) " +
									"'" + converter.ParentName + "' (Parent Name) " +
									"'" + converter.Name + "' (Name) " +
									"'" + converter.Version + "' (Version) " +
									"'" + converter.Platform + "' (Platform) " +
									"may not correspond to a published Delivery Target. " +
									"Please make sure the Application Descriptor Delivery Targets correspond to " +
									"Delivery Targets in the ESD Publishing Environment: '" + mServerUrl.Host + "'.");
							}
						}
						throw;
					}

					// A null download is treated as a missing file. The phase is skipped without
					// recording a hash, so the next call checks it again.
					if (deliveryTargetHashXml == null)
					{
						sLogger.Error("Hash file '" + converter.GetDeliveryTargetHashXmlUrl(phase) + "' not found.");
						continue;
					}

					// verify its digital signature
					try
					{
						// A signature failure on the hash file aborts the whole call with
						// UnexpectedContentException, not just this phase.
						CheckXmlSignature(deliveryTargetHashXml);
					}
					catch (Exception e)
					{
						sLogger.Error("Failed to verify signature of hash file: '" + deliveryTargetHashXml + "'.", e);
						throw new UnexpectedContentException(new Uri(deliveryTargetHashXmlUrl));
					}

					// check the hash in the hash xml
					String currentHash;

					try
					{
						TargetHash targetHash = (TargetHash)XmlSerializer.FromXml(new TargetHash(), deliveryTargetHashXml);

						// The stored last hash is kept as a Base64 string per channel name and
						// phase name, so the comparison is a plain string equality.
						currentHash = Convert.ToBase64String(targetHash.Hash);
						String lastHash = deliveryTargetDataAccessor.GetLastServerHash(deliveryTargetSettings.ChannelName, phase.ToString());

						// When the hash is unchanged, the target file is not downloaded and
						// nothing is recorded for this phase.
						if (currentHash == lastHash)
						{
							sLogger.Debug("Check complete: hash '" + lastHash + "' is the same");
							continue;
						}
						sLogger.Debug("Hash changed: last='" + lastHash + "', current='" + currentHash + "'");
					}
					catch (Exception e)
					{
						sLogger.Error("Failed to process hash file: '" + deliveryTargetHashXml + "'.", e);
						continue;
					}

					// download the target xml file
					String deliveryTargetXml = DownloadXmlFile(converter.GetDeliveryTargetXmlUrl(phase));

					if (deliveryTargetXml == null)
					{
						sLogger.Error("Target file '" + converter.GetDeliveryTargetXmlUrl(phase) + "' not found.");
						continue;
					}

					// verify its digital signature and check the contents of the target xml
					try
					{
						CheckXmlSignature(deliveryTargetXml);

						CoreDeliveryTargetInfo targetInfo = (CoreDeliveryTargetInfo)XmlSerializer.FromXml(new CoreDeliveryTargetInfo(), deliveryTargetXml);

						if (targetInfo.MetricsSettings != null)
						{
							// Process the metric settings and update database, making metrics data available
							MetricsServerHelper.ProcessMetricSettings(deliveryTargetSettings.ApplicationId, mDirectory, targetInfo.MetricsSettings);
						}

						//disable all of the delivery packages for this delivery target
						deliveryTargetDataAccessor.DisableAllDeliveryPackages(deliveryTargetSettings.ChannelName, phase.ToString());

						// An inactive or offline target leaves all its packages disabled but still
						// records the new hash, so it is not rechecked until the hash changes
						// again.
						if (targetInfo.State == DeliveryTargetState.Inactive || targetInfo.State == DeliveryTargetState.Offline)
						{
							sLogger.Debug("Check complete: target is " + targetInfo.State);
							nameValuePairs.Add(new String[] { deliveryTargetSettings.ChannelName, phase.ToString(), currentHash });
							continue;
						}

						bool packageDataWasCorrectForAllPackages = true;

						foreach (CoreDeliveryPackageInfo packageInfo in targetInfo.DeliveryPackages)
						{
							// check the availability of the delivery package, which is packageInfo.State
							if (packageInfo.State != DeliveryPackageState.Available)
							{
								sLogger.Debug("Package '" + ToString(packageInfo) + "' is " + packageInfo.State);
								continue;
							}

							string deliveryPackageId = converter.GetDeliveryPackageUniqueId(packageInfo.InternalName, packageInfo.MajorVersion, packageInfo.MinorVersion);

							// A package that already exists locally is re-enabled and not added to
							// the result.
							if (deliveryPackageDataAccessor.DeliveryPackageExists(deliveryPackageId))
							{
								sLogger.Debug("Package '" + ToString(packageInfo) + "' already exists");
								deliveryPackageDataAccessor.SetDeliveryPackageEnabled(deliveryPackageId, true);
								continue;
							}

							sLogger.Debug("Downloading package '" + ToString(packageInfo) + "'");

							// A package-specific BaseUri, when present, replaces the URL built
							// from the channel.
							string packageXmlUrl = converter.GetDeliveryPackageXmlUrl(packageInfo.BaseUri, packageInfo.InternalName, packageInfo.MajorVersion, packageInfo.MinorVersion);
							String packageXml = DownloadXmlFile(packageXmlUrl);

							if (packageXml == null)
							{
								sLogger.Error("Package file '" + packageXmlUrl + "' not found.");
								// Clearing the flag keeps the hash from being recorded, so the
								// next call retries this target.
								packageDataWasCorrectForAllPackages = false;
								continue;
							}

							// verify its signature and check the contents of the package data xml
							try
							{
								CheckXmlSignature(packageXml);
								DeliveryPackageData packageData = (DeliveryPackageData)XmlSerializer.FromXml(new DeliveryPackageData(), packageXml);
								// A package that fails the signature, parse or version check is
								// logged and skipped, and the flag is left unchanged.
								CheckVersionSupported(packageData);
								deliveryPackages.Add(packageData);
								continue;
							}
							catch (Exception e)
							{
								sLogger.Error("Failed to process package file: '" + packageXml + "'.", e);
								continue;
							}
						}

						if (packageDataWasCorrectForAllPackages)
						{
							nameValuePairs.Add(new String[] { deliveryTargetSettings.ChannelName, phase.ToString(), currentHash });
						}
					}
					catch (HttpException)
					{
						throw;
					}
					catch (Exception e)
					{
						sLogger.Error("Failed to process target file: '" + deliveryTargetXml + "'.", e);
						continue;
					}

					sLogger.Debug("Check complete");
				}
			}

			// The hashes are written only after every target has been processed. A failure on one
			// write is logged, and the remaining writes still happen.
			for (int i = 0; i < nameValuePairs.Count; i++)
			{
				try
				{
					deliveryTargetDataAccessor.SetLastServerHash(nameValuePairs[i][0], nameValuePairs[i][1], nameValuePairs[i][2]);
				}
				catch (Exception e)
				{
					sLogger.Error("Failed to set the last server hash.", e);
				}
			}

			if (sLogger.IsTraceEnabled) sLogger.Trace("GetDeliveryPackages=" + deliveryPackages + ", elapsed=" + stopwatch.ElapsedMilliseconds.ToString(NumberFormatInfo.InvariantInfo) + "ms");

			return deliveryPackages.ToArray();
		}

		// IMessageServerHelper management functions
		#region IMessageServerHelper Members

		// doesn't use TargetGuid but uses the targetName instead
		void IMessageServerHelper.ResetChannel(String channelName)
		{
			if (sLogger.IsTraceEnabled) sLogger.Trace("Resetting channel named: '" + channelName + "'");

			try
			{
				// try to clear the hash from the data access database.
				DeliveryTargetBaseDataAccessor deliveryTargetDataAccessor = new DeliveryTargetBaseDataAccessor(mDirectory);
				// Passes null for both phase and hash. An ArgumentException from the accessor is
				// only logged at debug level, not rethrown.
				deliveryTargetDataAccessor.SetLastServerHash(channelName, null, null);
			}
			catch (ArgumentException ae)
			{
				sLogger.Debug("Failed to reset channel '" + channelName + "'", ae);
			}
		}

		#endregion

		#region Static Methods
		/// <summary>
		/// Throws on any failure and returns normally on success. The verifier is chosen from the
		/// last KeyName element, whose text is split on ':' into an algorithm name (parsed
		/// case-insensitively) and a key number; for example, text of the form "Name:3" selects key
		/// 3.
		/// </summary>
		private static void CheckXmlSignature(String signedXml)
		{
			bool result = false;

			Stopwatch stopwatch = Stopwatch.StartNew();

			try
			{
				// get the key name from the signed xml
				Int32 keyNameStart = signedXml.LastIndexOf("<KeyName>");
				if (keyNameStart == -1)
				{
					throw new ArgumentException("XML document does not contain a <KeyName> element.", "signedXml");
				}
				Int32 keyNameEnd = keyNameStart + "<KeyName>".Length;
				String keyName = signedXml.Substring(keyNameEnd, (signedXml.IndexOf("</KeyName>", keyNameEnd) - keyNameEnd));
				String[] keyNameParts = keyName.Split(':');

				SignatureAlgorithmEnum signatureAlgorithm = SignatureAlgorithmEnum.Parse(keyNameParts[0], true);
				Int32 keyNumber = Int32.Parse(keyNameParts[1]);

				// create and initalize the signature verifier
				IAsymmetricSignatureVerifier signatureVerifier = AsymmetricSignatureVerifierFactory.CreateAsymmetricSignatureVerifier(signatureAlgorithm, keyNumber);

				if (!signatureVerifier.VerifyXmlSignature(signedXml))
				{
					throw new ArgumentException("XML document does not contain a valid digital signature.", "signedXml");
				}

				result = true;
			}
			finally
			{
				// Runs even when verification throws, so the trace shows false together with the
				// elapsed time.
				if (sLogger.IsTraceEnabled) sLogger.Trace("CheckXmlSignature=" + result + ", elapsed=" + stopwatch.ElapsedMilliseconds.ToString(NumberFormatInfo.InvariantInfo) + "ms");
			}
		}

		private static void CheckVersionSupported(DeliveryPackageData deliveryPackageData)
		{
			Version minimumSupportedClientVersion = new Version(deliveryPackageData.MinimumSupportedClientVersion);
			Version version = Assembly.GetExecutingAssembly().GetName().Version;

			if (version < minimumSupportedClientVersion)
			{
				throw new ApplicationException("Delivery package version not supported. Package indicates " +
					"that the 'MinimumSupportedClientVersion' is: '" + minimumSupportedClientVersion + "', but the " +
					"ESD client version is: '" + version + "'.");
			}
		}

		/// <summary>
		/// AuthorPhaseSupported is not consulted, so only Live, Verified and Test can be returned.
		/// A target with none of these enabled produces an empty list and is not checked at all.
		/// </summary>
		private static List<ChannelNameToCdnUrlConverter.Phase> GetSupportedPhases(DeliveryTargetSettings deliveryTarget)
		{
			List<ChannelNameToCdnUrlConverter.Phase> supportedPhases = new List<ChannelNameToCdnUrlConverter.Phase>();

			if (deliveryTarget.LivePhaseSupported)
			{
				supportedPhases.Add(ChannelNameToCdnUrlConverter.Phase.Live);
			}
			if (deliveryTarget.VerifiedPhaseSupported)
			{
				supportedPhases.Add(ChannelNameToCdnUrlConverter.Phase.Verified);
			}
			if (deliveryTarget.TestPhaseSupported)
			{
				supportedPhases.Add(ChannelNameToCdnUrlConverter.Phase.Test);
			}

			return supportedPhases;
		}

		/// <summary>
		/// Reads the application's ServerLoggingMode for each download. If that lookup fails, the
		/// mode stays Off and the download still proceeds.
		/// </summary>
		String DownloadXmlFile(String url)
		{
			Intuit.Jalrato.Esd.Client.DataAccess.Portable.ServerLoggingMode serverLoggingMode = ServerLoggingMode.Off;

			try
			{
				String applicationId = ClientDirectoryUtilities.GetApplicationIdFromApplicationDirectory(mDirectory);
				Configuration.ApplicationSettings setting = new Configuration.ApplicationSettings(applicationId);
				serverLoggingMode = setting.ServerLoggingMode;
			}
			catch (Exception e)
			{
				sLogger.Warning("Unable to get ServerLoggingMode.", e);
			}

			HttpClient client = new HttpClient(NetworkUtilities.GetIntuitUpdaterUserAgentText());

			// Any mode other than Off turns on the client's debug logging for this request.
			if (serverLoggingMode != ServerLoggingMode.Off)
			{
				client.EnableAkamaiDebugLogging = true;
			}

			bool isCached;
			// Both cache-related out values are discarded; callers only distinguish a null result
			// from XML text.
			return client.DownloadXml(new Uri(url), out isCached, out _);
		}
		#endregion

		/// <summary>
		/// For example, InternalName "pkg", major 3 and minor 7 give "pkg.3.7", formatted with
		/// invariant culture.
		/// </summary>
		private static String ToString(CoreDeliveryPackageInfo packageInfo)
		{
			return packageInfo.InternalName + "." + packageInfo.MajorVersion.ToString(NumberFormatInfo.InvariantInfo) + "." + packageInfo.MinorVersion.ToString(NumberFormatInfo.InvariantInfo);
		}

		#region Nested Types

		/// <summary>
		/// Splits a '~'-separated channel name into Domain, ParentName, Name, Version and Platform.
		/// It then builds the base URL under which the target, hash and package files live.
		/// </summary>
		internal class ChannelNameToCdnUrlConverter
		{
			/// <summary>
			/// As defined in DeliveryTargetData (Management project)
			/// </summary>
			private const Char CHANNEL_NAME_SEPARATOR = '~';


			/// <summary>
			/// As defined in AkaRequestAdapterConstants (Third_Party\AkaRequestAdapter project)
			/// </summary>
			private const String PATH_SEPARATOR = @"/";
			private const String APPLICATION_TARGET_TOKEN = @"app";
			private const String COMPONENT_TARGET_TOKEN = @"comp";
			private const String APPLICATION_ROOT = "requestadapter";
			private const String DELIVERY_TARGET_XML_FILE_NAME_FORMAT = "deliverytarget_{0}.xml";
			private const String DELIVERY_TARGET_HASH_XML_FILE_NAME_FORMAT = "deliverytarget_{0}_hash.xml";
			private const String DELIVERY_PACKAGE_XML_FILE_NAME = "deliverypackage.xml";
			private const String MAJOR_VERSION_PREFIX = "v";

			private String mBaseUrl;

			internal ChannelNameToCdnUrlConverter(String serverUrl, String channelName)
			{
				// The channel name needs at least five parts; fewer make the indexing throw
				// IndexOutOfRangeException, and extra parts are ignored.
				String[] parts = channelName.Split(CHANNEL_NAME_SEPARATOR);
				this.Domain = parts[0];
				this.ParentName = parts[1];
				this.Name = parts[2];
				this.Version = parts[3];
				this.Platform = parts[4];

				UriBuilder builder = new UriBuilder(serverUrl);

				// An empty parent selects the application layout
				// requestadapter/domain/app/version/name/platform; otherwise the component layout
				// inserts the parent after the version under "comp".
				if (this.ParentName.Length == 0)
				{
					builder.Path = APPLICATION_ROOT + PATH_SEPARATOR +
									this.Domain + PATH_SEPARATOR +
									APPLICATION_TARGET_TOKEN + PATH_SEPARATOR +
									this.Version + PATH_SEPARATOR +
									this.Name + PATH_SEPARATOR +
									this.Platform;
				}
				else
				{
					builder.Path = APPLICATION_ROOT + PATH_SEPARATOR +
									this.Domain + PATH_SEPARATOR +
									COMPONENT_TARGET_TOKEN + PATH_SEPARATOR +
									this.Version + PATH_SEPARATOR +
									this.ParentName + PATH_SEPARATOR +
									this.Name + PATH_SEPARATOR +
									this.Platform;
				}

				// The base URL keeps the server's scheme and host, and the path is replaced
				// entirely.
				mBaseUrl = builder.Uri.ToString();
			}

			internal String Domain { get; set; }
			internal String ParentName { get; set; }
			internal String Name { get; set; }
			internal String Version { get; set; }
			internal String Platform { get; set; }

			/// <summary>
			/// Builds throwaway target and package objects only to reuse their unique-id rule, so
			/// the id matches the one the package accessor stores.
			/// </summary>
			internal String GetDeliveryPackageUniqueId(String internalName, Int32 majorVersion, Int32 minorVersion)
			{
				DeliveryTargetData deliveryTarget = new DeliveryTargetData();
				deliveryTarget.Domain = this.Domain;
				deliveryTarget.ParentName = this.ParentName;
				deliveryTarget.Name = this.Name;
				deliveryTarget.Version = this.Version;
				deliveryTarget.Platform = this.Platform;

				DeliveryPackageData deliveryPackage = new DeliveryPackageData();
				deliveryPackage.DeliveryTarget = deliveryTarget;
				deliveryPackage.InternalName = internalName;
				deliveryPackage.MajorVersion = majorVersion;
				deliveryPackage.MinorVersion = minorVersion;

				return deliveryPackage.GetUniqueId();
			}

			internal String GetDeliveryTargetXmlUrl(Phase phase)
			{
				// For phase Live the file name is "deliverytarget_Live.xml". The whole URL,
				// including the base, is then lowercased.
				return (mBaseUrl + PATH_SEPARATOR
					+ String.Format(CultureInfo.InvariantCulture, DELIVERY_TARGET_XML_FILE_NAME_FORMAT, phase)).ToLowerInvariant(); // All Akamai strings must be in lowercase
			}

			internal String GetDeliveryTargetHashXmlUrl(Phase phase)
			{
				return (mBaseUrl + PATH_SEPARATOR
					+ String.Format(CultureInfo.InvariantCulture, DELIVERY_TARGET_HASH_XML_FILE_NAME_FORMAT, phase)).ToLowerInvariant(); // All Akamai strings must be in lowercase
			}

			/// <summary>
			/// A non-null baseUri is returned exactly as given and not lowercased. Otherwise,
			/// "Pkg", 3 and 7 give ".../pkg/v3/7/deliverypackage.xml".
			/// </summary>
			internal String GetDeliveryPackageXmlUrl(String baseUri, String internalName, Int32 majorVersion, Int32 minorVersion)
			{
				if (baseUri != null)
				{
					return baseUri;
				}

				return (mBaseUrl + PATH_SEPARATOR
					+ internalName + PATH_SEPARATOR
					+ MAJOR_VERSION_PREFIX + majorVersion.ToString(NumberFormatInfo.InvariantInfo) + PATH_SEPARATOR
					+ minorVersion.ToString(NumberFormatInfo.InvariantInfo) + PATH_SEPARATOR
					+ DELIVERY_PACKAGE_XML_FILE_NAME).ToLowerInvariant(); // All Akamai strings must be in lowercase
			}

			// these are in PRIORITY ORDER
			internal enum Phase
			{
				/// <summary>
				/// Member names are used through ToString in file names and as stored hash keys, so
				/// renaming one changes both URLs and keys.
				/// </summary>
				Test,
				Verified,
				Live
			}
		}
		#endregion
	}
}
