/*
 * Signs caller-built gateway request XML and checks gateway replies, outside the
 * GatewayTransaction flow. GenerateInternetRequest parses the request, signs one named child of
 * the root element in the gateway namespace and returns UTF-8 bytes. ValidateInternetResponse
 * decodes a reply, turns a non-zero error code into a GatewayException and otherwise checks the
 * gateway signature. The class keeps no state, so one instance can serve both calls.
 */
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
	/// <remarks>
	/// This transaction class is used for un-installation transactions like Deactivation and Uninstall.
	/// </remarks>
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class GenericTransaction
	{
		public GenericTransaction()
		{
		}

		/// <summary>
		/// Generates a signed request with content
		/// <paramref name="requestXml"/>.
		/// </summary>
		/// <param name="requestXml"></param>
		/// <param name="xmlRequestElementName"></param>
		/// <param name="idToSign"></param>
		/// <returns></returns>
		public byte[] GenerateInternetRequest(string requestXml, string xmlRequestElementName, string idToSign)
		{
			StringBuilder generator = new StringBuilder(requestXml);
			XmlDocument document = new XmlDocument();
			// Whitespace nodes are kept, so the whitespace in the returned bytes matches the
			// whitespace in requestXml.
			document.PreserveWhitespace = true;
			document.LoadXml(generator.ToString());
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
			namespaceManager.AddNamespace("o", GatewayStringConstants.GatewayNamespace);

			// The o prefix is bound to the gateway namespace, so xmlRequestElementName is a local
			// name of a direct child of the root; passing EnablementRequest finds the
			// o:EnablementRequest child.
			XmlElement element = (XmlElement)document.DocumentElement.SelectSingleNode("o:" + xmlRequestElementName, namespaceManager);
			// GatewayTransaction passes the Id it wrote on the inner element,
			// EnablementRequestContents_ followed by the offering code, so callers here pass the
			// matching Id from their own XML.
			Signature.SignContainer(element, idToSign);

			return System.Text.Encoding.UTF8.GetBytes(document.InnerXml);
		}

		/// <summary>
		/// Validates the 
		/// <paramref name="byteResponse"/>
		/// received from the Server.
		/// </summary>
		/// <param name="byteResponse"></param>
		/// <param name="xmlResponseElementName"></param>
		/// <returns>The response XML.</returns>
		public string ValidateInternetResponse(byte[] byteResponse, string xmlResponseElementName)
		{
			ErrorUtilities.ValidateArgumentsNotNull("byteResponse", byteResponse);

			string responseXml = System.Text.Encoding.UTF8.GetString(byteResponse);

			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.LoadXml(responseXml);

			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
			namespaceManager.AddNamespace("o", GatewayStringConstants.GatewayNamespace);
			XmlElement errorInfo = (XmlElement)document.DocumentElement.SelectSingleNode("o:ResponseContent/o:ErrorInfo", namespaceManager);
			String errorCode = errorInfo.GetAttribute("ErrorCode");

			// Any error code other than the string "0" throws before the signature is looked at,
			// carrying the supplemental code and message from the ErrorInfo attributes.
			if (errorCode != "0")
			{
				throw new GatewayException(errorCode, errorInfo.GetAttribute("SupplementalErrorCode"), errorInfo.GetAttribute("Message"));
			}
			else // Success from gateway: Validate the signature of response
			{
				// Only a reply whose error code is 0 gets its signature checked against the
				// gateway signer.
				Signature.CheckDocumentSignature(document, Signature.Signer.Gateway);
			}

			// The decoded string is returned as received rather than re-serialized, so callers
			// parse the same text that was loaded and verified.
			return responseXml;
		}
	}
}
