// Stand-in for the OIP messaging client: download jobs are built here, but the broker that would queue them with the OIP server cannot start, as no such server is reachable.
using System;
using System.Collections.Generic;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Transfer;

namespace Intuit.Jalrato.Oip.Messaging.Client.Externalapi
{
	public interface IChannelRequestContext
	{
	}

	public interface IOipBroker
	{
		ITransferBroker TransferBroker { get; }

		void Initialize(object configuration);

		void DeInitialize(int timeoutMillis);
	}
}

namespace Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Transfer
{
	public enum DownloadPriorityEnum
	{
		Foreground,
		High,
		Normal,
		Low
	}

	public enum DownloadJobStateEnum
	{
		Queued,
		Transferring,
		Paused,
		Completed,
		Failed
	}

	public enum DownloadFileStateEnum
	{
		Pending,
		Transferring,
		Completed,
		Failed
	}

	public interface IDownloadFile
	{
		string LocalName { get; }
		string RemoteName { get; }
		DownloadFileStateEnum Status { get; }
		long BytesTotal { get; }
		long BytesTransferred { get; }
		int ErrorCode { get; }
		string ErrorDescription { get; }
	}

	public interface IDownloadJob
	{
		string DisplayName { get; set; }
		DownloadPriorityEnum Priority { get; set; }
		int NoProgressTimeout { get; set; }
		void AddFile(string localName, string remoteName);
	}

	public interface IQueuedDownloadJob
	{
		string ID { get; }
		DownloadJobStateEnum Status { get; }
		IList<IDownloadFile> Files { get; }
		bool IsCompleted();
		bool HasErrors();
	}

	public interface ITransferBroker
	{
		IQueuedDownloadJob AddJob(IDownloadJob job);
		IQueuedDownloadJob GetJobByID(string jobId);
		void ResumeJob(string jobId);
		void SuspendJob(string jobId);
		void CancelJob(string jobId);
		void FinalizeJob(string jobId);
		void AdjustJobPriority(string jobId, DownloadPriorityEnum priority);
		void AdjustJobNoProgressTimeout(string jobId, int timeoutInSeconds);
		bool UsingDownloadService();
	}
}

namespace Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Exception
{
	/// <summary>The broker's configuration or persisted state cannot be used.</summary>
	public class InvalidParameterException : System.Exception
	{
		public InvalidParameterException(string message)
			: base(message)
		{
		}
	}
}

namespace Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Factory
{
	public static class OipFactory
	{
		public static IDownloadJob CreateDownloadJob()
		{
			return new DownloadJob();
		}

		public static IOipBroker CreateOipBroker()
		{
			return new UnreachableBroker();
		}

		private class DownloadJob : IDownloadJob
		{
			private readonly List<KeyValuePair<string, string>> mFiles = new List<KeyValuePair<string, string>>();

			public string DisplayName { get; set; }
			public DownloadPriorityEnum Priority { get; set; }
			public int NoProgressTimeout { get; set; }

			public void AddFile(string localName, string remoteName)
			{
				mFiles.Add(new KeyValuePair<string, string>(localName, remoteName));
			}
		}

		/// <summary>Fails to initialize: the OIP server it would register with is not here.</summary>
		private class UnreachableBroker : IOipBroker
		{
			public ITransferBroker TransferBroker
			{
				get { throw new InvalidOperationException("The OIP broker is not initialized."); }
			}

			public void Initialize(object configuration)
			{
				throw new NotSupportedException("No OIP server is reachable from this machine.");
			}

			public void DeInitialize(int timeoutMillis)
			{
			}
		}
	}
}

namespace Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Impl
{
	/// <summary>Request context values sent with a channel request: name, value and value type.</summary>
	public class SimpleClientContext
	{
		private readonly Dictionary<string, KeyValuePair<string, string>> mValues = new Dictionary<string, KeyValuePair<string, string>>();

		public void Set(string key, string value, string type)
		{
			mValues[key] = new KeyValuePair<string, string>(value, type);
		}
	}

	/// <summary>The broker's settings by name.</summary>
	public class DefaultOipSpcfConfiguration
	{
		private readonly Dictionary<string, string> mValues = new Dictionary<string, string>();

		public void SetString(string name, string value)
		{
			mValues[name] = value;
		}

		public void SetBoolean(string name, bool value)
		{
			mValues[name] = value.ToString();
		}

		public string GetString(string name)
		{
			string value;
			return mValues.TryGetValue(name, out value) ? value : null;
		}
	}
}
