using System;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	/// <summary>
	/// Summary description for ContentMismatchException.
	/// </summary>
	[Serializable]
	public class ContentLengthMismatchException : CustomException
	{
		/// <summary>
		/// 
		/// </summary>
		public ContentLengthMismatchException() : base (CustomErrors.Code.ContentLengthMismatch) {}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="message"></param>
		public ContentLengthMismatchException(string message) : base (CustomErrors.Code.ContentLengthMismatch, message) {}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public ContentLengthMismatchException(string message, System.Exception innerException) : base(CustomErrors.Code.ContentLengthMismatch, message, innerException) {}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ContentLengthMismatchException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
	}
}
