/*
 * Sends client metrics to a server and applies server-supplied metrics settings, and hands out
 * server helpers that can be swapped for a mock. MetricsServerHelper posts events as XML over HTTP
 * to one fixed server address. ProcessMetricSettings compares each stored per-application setting
 * in a directory with the incoming one and writes only the changes, updating stored delivery
 * packages where a change affects them. ServerHelperManager is a single shared instance whose
 * getters build a new real helper on each call unless a mock helper has been registered.
 */
using System;
using System.Text;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics;
using Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Map.Core.Net;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	public class MetricsServerHelper : IMetricsServerHelper
	{
		private static readonly ClientLogger sLogger = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private static Random sRandom = new Random();

		private Uri mServerUri;

		internal MetricsServerHelper(string serverUrl)
		{
			mServerUri = new Uri(serverUrl);
		}

		/// <summary>
		/// Serializes the events to XML, encodes them as UTF-8 and posts the bytes to the address
		/// fixed at construction; the response body is decoded as UTF-8 only for the debug log.
		/// </summary>
		void IMetricsServerHelper.SendEvents(Events events, string channelName)
		{
			sLogger.Debug("Sending metrics");

			string stringContent = XmlSerializer.ToXml(events);

			HttpClient httpClient = new HttpClient(NetworkUtilities.GetIntuitUpdaterUserAgentText());
			bool retrial;
			byte[] dataBytes = Encoding.UTF8.GetBytes(stringContent);

			byte[] responseBytes = httpClient.PostData(mServerUri, "application/x-www-form-urlencoded", dataBytes, out retrial, out _);
			sLogger.Debug("Response received was: " + Encoding.UTF8.GetString(responseBytes));
		}

		/// <summary>
		/// Any exception is logged and swallowed, so settings written before a failing step stay
		/// written and the caller never sees the failure.
		/// </summary>
		public static void ProcessMetricSettings(string applicationId, string directory, MetricsSettings metricsSettings)
		{
			try
			{
				DeliveryTargetBaseDataAccessor targetAccessor = new DeliveryTargetBaseDataAccessor(directory);

                bool prevSetting = targetAccessor.GetIsSendingEnabled(applicationId);
				bool prevSendAllFailures = targetAccessor.GetSendAllFailures(applicationId);
				int prevSamplePercent = targetAccessor.GetSamplePercent(applicationId);
				bool? prevIsMetricsSender = targetAccessor.GetIsMetricsSender(applicationId);

				if (prevSetting != metricsSettings.SendingEnabled)
				{
					targetAccessor.SetIsSendingEnabled(applicationId, metricsSettings.SendingEnabled);
				}

				if (prevSendAllFailures != metricsSettings.SendAllFailures)
				{
					targetAccessor.SetSendAllFailures(applicationId, metricsSettings.SendAllFailures);

					// Reset the ignored activities in the new packages
					if (metricsSettings.SendAllFailures)
					{
						DeliveryPackageBaseDataAccessor deliveryPackageBaseDataAccessor = new DeliveryPackageBaseDataAccessor(directory);
						deliveryPackageBaseDataAccessor.ResetIgnoredActivities();
					}
				}

				if (prevSamplePercent != metricsSettings.SamplePercent)
				{
					targetAccessor.SetSamplePercent(applicationId, metricsSettings.SamplePercent);

					// A new sender draw happens only when the sample percent changes, and it is
					// applied to packages whose sender flag is still null, so packages already
					// decided keep their value.
					bool isSenderChosen = DetermineIfMetricsSender(metricsSettings.SamplePercent);
					targetAccessor.SetIsMetricsSender(applicationId, isSenderChosen);

					DeliveryPackageBaseDataAccessor deliveryPackageBaseDataAccessor = new DeliveryPackageBaseDataAccessor(directory);
					deliveryPackageBaseDataAccessor.UpdateNullMetricsSenderActivities(isSenderChosen);
				}
			}
			catch (Exception ex)
			{
				sLogger.Error("Failure handling metrics change", ex);
			}
		}

		/// <summary>
		/// Next(1, 101) draws a whole number from 1 to 100, so with samplePercent 25 the result is
		/// true for draws 1 to 25, about one client in four; 0 gives false and 100 gives true.
		/// </summary>
		internal static bool DetermineIfMetricsSender(int samplePercent)
		{
			return sRandom.Next(1, 101) <= samplePercent;
		}
	}

	public class ServerHelperManager
	{
		private static readonly ServerHelperManager sInstance = new ServerHelperManager();

		private IMockServerHelper mMockServerHelper;

		private ServerHelperManager() { }

		public static ServerHelperManager Instance
		{
			get { return sInstance; }
		}

		public IMessageServerHelper GetMessageServerHelper(string server, string directory)
		{
			ParamValidator.CheckIsNotNullOrEmptyString(server, "server");
			ParamValidator.CheckIsNotNullOrEmptyString(directory, "directory");

			// Once a mock is set, each getter returns it in place of a real helper, so it must
			// serve as message, metrics and download helper; the argument checks above still run
			// first.
			if (IsUsingMockServerHelper)
			{
				return mMockServerHelper;
			}

			return new CdnServerHelper(server, directory);
		}

		public IMetricsServerHelper GetMetricsServerHelper(string server)
		{
			ParamValidator.CheckIsNotNullOrEmptyString(server, "server");

			if (IsUsingMockServerHelper)
			{
				return mMockServerHelper;
			}

			return new MetricsServerHelper(server);
		}

		public IDownloadServerHelper GetDownloadServerHelper()
		{
			if (IsUsingMockServerHelper)
			{
				return mMockServerHelper;
			}

			return new Bits.BitsDownloadServerHelper();
		}

		/// <summary>
		/// The helper of the OIP server at the given address, keeping its job state in the directory.
		/// </summary>
		public IDownloadServerHelper GetDownloadServerHelper(string server, string directory)
		{
			if (IsUsingMockServerHelper)
			{
				return mMockServerHelper;
			}

			return new Oip.ClientOipHelper(new Oip.OipConfiguration(server, directory));
		}

		/// <summary>
		/// Passing null switches back to real helpers, since IsUsingMockServerHelper only tests the
		/// field for null.
		/// </summary>
		public void UseMockServerHelper(IMockServerHelper helper)
		{
			mMockServerHelper = helper;
		}

		public bool IsUsingMockServerHelper
		{
			get { return (mMockServerHelper != null); }
		}
	}
}
