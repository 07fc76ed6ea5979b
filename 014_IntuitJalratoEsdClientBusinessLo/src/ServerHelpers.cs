using System.Collections.Generic;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	/// <summary>
	/// Gets the delivery packages published for delivery targets (channels).
	/// </summary>
	public interface IMessageServerHelper
	{
		DeliveryPackageData[] GetAllDeliveryPackages(List<DeliveryTargetSettings> deliveryTargets);

		DeliveryPackageData[] GetDeliveryPackages(List<DeliveryTargetSettings> deliveryTargets);

		void ResetChannel(string channelName);
	}

	/// <summary>
	/// Sends metrics events to the metrics server.
	/// </summary>
	public interface IMetricsServerHelper
	{
		void SendEvents(Events events, string channelName);
	}

	/// <summary>
	/// Gives the file transferors of download jobs.
	/// </summary>
	public interface IDownloadServerHelper
	{
		FileTransferor GetFileTransferorForNewJob();

		FileTransferor GetFileTransferorForExistingJob(string jobId);

		bool Exists(string jobId);
	}

	/// <summary>
	/// One helper standing in for all three servers, set through ServerHelperManager.UseMockServerHelper.
	/// </summary>
	public interface IMockServerHelper : IMessageServerHelper, IMetricsServerHelper, IDownloadServerHelper
	{
	}

	/// <summary>
	/// What a foreground download does when it is canceled: suspend the job, or cancel it.
	/// </summary>
	public enum CancelMode
	{
		Suspend,
		Cancel
	}
}
