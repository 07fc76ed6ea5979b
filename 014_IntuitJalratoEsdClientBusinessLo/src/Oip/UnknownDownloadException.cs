using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
	/// <summary>
	/// A download job failed without any of its files giving the reason.
	/// </summary>
	[Serializable]
	public class UnknownDownloadException : DownloadException
	{
		public UnknownDownloadException(string message)
			: base(message)
		{
		}

		public UnknownDownloadException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
