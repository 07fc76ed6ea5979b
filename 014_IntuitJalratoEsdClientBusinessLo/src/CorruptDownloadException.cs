using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	/// <summary>
	/// A custom exception indicating a file download failure due to a "corrupt" file (i.e. it is 0 bytes long or some other problem we've found with it)
	/// </summary>
	[Serializable]
    public class CorruptDownloadException : DownloadException
	{
		/// <summary>
		/// This is passed to the base as the message text as it stands.
		/// </summary>
		private static string sMessage = "FilesFailedDownload_Prefix";

		public CorruptDownloadException(SerializationInfo info, StreamingContext context) : base(info, context) 
		{ 
			
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info,context);
		}


		public CorruptDownloadException() : base(sMessage) 
        {
            // Fixed code 100 makes ErrorCode report 100 for every corrupt download.
            mBitsErrorCode = 100;
        }
	}
}
