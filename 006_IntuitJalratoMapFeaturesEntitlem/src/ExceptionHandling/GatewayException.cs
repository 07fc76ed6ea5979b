using System;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	/// <summary>
	/// Summary description for GatewayException.
	/// </summary>
    [Serializable]
	public class GatewayException : Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling.CustomException
	{
		#region constants
		/// <summary>
		/// Gateway error code 18 is the one treated as entitlement disabled; the comparison is an
		/// exact string match.
		/// </summary>
		private const string GATEWAY_ENTITLEMENT_DISABLED = "18";
		#endregion

		#region member variables

		/// <summary>
		/// The MOBI gateway error code.
		/// </summary>
		private string mGatewayErrorCode;

		/// <summary>
		/// Supplemental error code returned by the MOBI gateway.
		/// </summary>
		private string mGatewaySupplementalErrorCode;

		/// <summary>
		/// The MOBI gateway message text.
		/// </summary>
		private string mGatewayMessage;

		#endregion		
		#region constructors

		/// <summary>
		/// 
		/// </summary>
		public GatewayException() : base(CustomErrors.Code.GatewayException)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="message"></param>
		public GatewayException(string message) : base(CustomErrors.Code.GatewayException, message)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public GatewayException(string message, Exception innerException) : base(CustomErrors.Code.GatewayException, message, innerException)
		{
		}

		/// <summary>
		/// Constructor for a MOBI gateway exception.
		/// </summary>
		/// <param name="gatewayErrorCode">The error code returned by the gateway</param>
		/// <param name="gatewaySupplementalErrorCode">The supplemental error code</param>
		/// <param name="gatewayMessage">The error message returned by the gateway.</param>
		public GatewayException(string gatewayErrorCode, string gatewaySupplementalErrorCode, string gatewayMessage) : base(CustomErrors.Code.GatewayException, string.Format(
			System.Globalization.CultureInfo.CurrentUICulture, 
			"Server error {0}:{1}. {2}", 
			gatewayErrorCode, 
			gatewaySupplementalErrorCode, 
			gatewayMessage))
		{
			mGatewayErrorCode = gatewayErrorCode;
			mGatewaySupplementalErrorCode = gatewaySupplementalErrorCode;
			mGatewayMessage = gatewayMessage;
		}
		#endregion
		#region properties

		/// <summary>
		/// The error code returned by the MOBI gateway.
		/// </summary>
		public string GatewayErrorCode
		{
			get	
			{
				return mGatewayErrorCode;
			}
		}

		/// <summary>
		/// The supplemental error codes returned by the MOBI gateway.
		/// </summary>
		public string GatewaySupplementalErrorCode
		{
			get	
			{
				return mGatewaySupplementalErrorCode;
			}
		}

		/// <summary>
		/// The MOBI gateway message.
		/// </summary>
		public string GatewayMessage
		{
			get	
			{
				return mGatewayMessage;
			}
		}

		#endregion
		#region public methods

		/// <summary>
		/// Determine whether the exception is the result of no valid user enitlement.
		/// </summary>
		/// <returns>True if the exception is an invalid user entitlement redirect response.</returns>
		public bool IsEntitlementDisabled()
		{
			// Only exceptions built with the three-code constructor can return true; the other
			// constructors leave the code null.
			return mGatewayErrorCode == GATEWAY_ENTITLEMENT_DISABLED;
		}
		#endregion
		#region protected methods

		/// <summary>
		/// 
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected GatewayException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			mGatewayErrorCode = info.GetString("mGatewayErrorCode");
			mGatewaySupplementalErrorCode = info.GetString("mGatewaySupplementalErrorCode");
			mGatewayMessage = info.GetString("mGatewayMessage");
		}

		/// <summary>
		/// Saves the gateway codes and message along with the base exception data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("mGatewayErrorCode", mGatewayErrorCode);
			info.AddValue("mGatewaySupplementalErrorCode", mGatewaySupplementalErrorCode);
			info.AddValue("mGatewayMessage", mGatewayMessage);
		}

		#endregion
	}
}
