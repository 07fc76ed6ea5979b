/*
 * Exception whose Message reports the Content-Length the server advertised beside the number of
 * bytes actually received; the text is kept in its own field and survives serialization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Core.Net
{
    /// <summary>
    /// Exception thrown if content length header doesn't match downloaded content length.
    /// </summary>
	[Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
	public class ContentLengthMismatchException : HttpException
	{
		private string mMessage;

		/// <summary>
		/// Restores mMessage from the value GetObjectData wrote, so a deserialized instance keeps
		/// its Message.
		/// </summary>
		protected ContentLengthMismatchException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
			mMessage = (String)info.GetValue("mMessage", typeof(String));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("mMessage", mMessage);
			base.GetObjectData (info, context);
		}

		/// <summary>
		/// Example: advertised 1000 and received 600 yields a message naming 1000 expected and 600
		/// received; the URL goes to the base constructor.
		/// </summary>
		public ContentLengthMismatchException(Uri url, long advertisedContentLength, long actualContentLength)
			: base("Content-Length mismatch", null, url, null)
		{
			mMessage = String.Format(CultureInfo.InvariantCulture, 
                "Unexpected HTTP response received. Expected {0} bytes as advertised by 'Content-Length' header, but received {1} bytes.", 
                advertisedContentLength, actualContentLength);
		}

		/// <summary>
		/// Leaves mMessage null, so Message returns null for instances built this way.
		/// </summary>
		public ContentLengthMismatchException()
		{
		}
		
		public override string Message
		{
			get { return mMessage; }
		}
	}
}
