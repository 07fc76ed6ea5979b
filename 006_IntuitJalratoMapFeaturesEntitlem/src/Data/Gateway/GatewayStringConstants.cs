namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway
{
	/// <summary>
	/// This class is used to contain string constants for the MOBI gateway.
	/// </summary>
	public sealed class GatewayStringConstants
	{
		#region Public Fields

		/// <summary>
		/// The MOBI interaction transaction ID string.
		/// </summary>
		public static readonly string InteractionTransactionId = "InteractionTransactionId";

		#endregion

		#region constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public GatewayStringConstants()
		{
		}

		#endregion
		#region Public Constants

		/// <summary>
		/// The MOBI interaction transaction ID label string.
		/// </summary>
		public static readonly string InteractionTransactionIdLabel = "InteractionTransactionId";

		/// <summary>
		/// The MOBI interaction property label string.
		/// </summary>
		public static readonly string InteractionPropertyLabel = "InteractionProperty";

		/// <summary>
		/// The MOBI enabled product label string.
		/// </summary>
		public static readonly string EnabledProductLabel = "ActivatedProduct";

		/// <summary>
		/// The default MOBI gateway resource name.
		/// </summary>
		public static readonly string DefaultResourceName = "IdentifiedResourceValue";

		/// <summary>
		/// The MOBI namepsace string.
		/// </summary>
		public static readonly string GatewayNamespace = "http://www.intuit.com/2004/03/EntitlementGateway";
		#endregion
	}
}
