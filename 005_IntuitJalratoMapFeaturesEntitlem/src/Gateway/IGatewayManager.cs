/*
 * Wraps caller-supplied request XML under a named element, along with an id to sign, and extracts
 * response XML by element name, either in two steps or in one ViaInternet call.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Gateway
{
	using System;

	public interface IGatewayManager
	{
		byte[] GenerateGenericGatewayRequest( string requestXml, string xmlRequestElementName, string idToSign, out string contentType );

		string ValidateGenericGatewayResponse( byte[] response, string xmlResponseElementName );

		string SendGenericGatewayRequestViaInternet( string requestXml, string xmlRequestElementName, string idToSign, IntPtr parentWindowHandle, string gatewayUrl, string xmlResponseElementName, out bool userCancelled );
	}
}
