using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	/// <summary>
	/// Entitlement not installed exception
	/// </summary>
	[Serializable]
	public class EntitlementNotInstalledException : CustomException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public EntitlementNotInstalledException() 
			: base(CustomErrors.Code.EntitlementNotInstalled)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		public EntitlementNotInstalledException(string message) 
			: base(CustomErrors.Code.EntitlementNotInstalled, message )
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner exception that resulted in this exception being thrown</param>
		public EntitlementNotInstalledException(string message, System.Exception innerException) 
			: base(CustomErrors.Code.EntitlementNotInstalled, message, innerException)
		{
		}

		/// <summary>
		/// This constructor is used for deserialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected EntitlementNotInstalledException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
