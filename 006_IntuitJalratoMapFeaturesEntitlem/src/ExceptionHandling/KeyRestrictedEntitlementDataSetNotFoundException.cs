using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	/// <summary>
	/// Key restricted entitlement data set not found exception
	/// </summary>
	[Serializable]
	public class KeyRestrictedEntitlementDataSetNotFoundException : CustomException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public KeyRestrictedEntitlementDataSetNotFoundException() 
			: base(CustomErrors.Code.KeyRestrictedEntitlementDataSetNotFound)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		public KeyRestrictedEntitlementDataSetNotFoundException(string message) 
			: base(CustomErrors.Code.KeyRestrictedEntitlementDataSetNotFound, message )
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner exception that resulted in this exception being thrown</param>
		public KeyRestrictedEntitlementDataSetNotFoundException(string message, System.Exception innerException) 
			: base(CustomErrors.Code.KeyRestrictedEntitlementDataSetNotFound, message, innerException)
		{
		}

		/// <summary>
		/// This constructor is used for deserialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected KeyRestrictedEntitlementDataSetNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
