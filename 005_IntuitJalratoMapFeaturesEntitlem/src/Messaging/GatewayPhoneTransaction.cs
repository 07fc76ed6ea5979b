/*
 * Base class for phone activation exchanges, which pass XML as strings rather than bytes. A
 * subclass supplies the request body. GenerateInternetRequest wraps that body in a GatewayRequest,
 * serializes it and returns the XML text. ApplyInternetResponse parses the reply and throws
 * GatewayException when the ErrorInfo code is not "0". Otherwise it copies the ValidationCode
 * found in the BOBResponse into the ValidationCode property. The four string properties start as
 * empty strings rather than null.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
	using System;
	using System.Xml;
    using System.Globalization;
	using System.ComponentModel;
	using System.IO;
	using System.Xml.Serialization;
	using System.Runtime.InteropServices;

	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;

	/// <summary>
	/// Provides automation interfaces for phone activation communication with the entitlement network
	/// </summary>
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
	abstract public class GatewayPhoneTransaction
	{
        
		protected GatewayPhoneTransaction()
			: base()
		{
		}

		private string mLicenseNumber = "";
		private string mOfferingCode = "";
		private string mResourceId = "";
		private string mValidationCode = "";
		private static readonly string mDefaultNamespace = GatewayStringConstants.GatewayNamespace;

        public string LicenseNumber
		{
			get { return mLicenseNumber; }
			set { mLicenseNumber = value; }
		}

        public string OfferingCode
		{
			get { return mOfferingCode; }
			set { mOfferingCode = value; }
		}

        public string ResourceId
		{
			get { return mResourceId; }
			set { mResourceId = value; }
		}

        public string ValidationCode
		{
			get { return mValidationCode; }
			set { mValidationCode = value; }
		}
	
		public string GenerateInternetRequest()
		{
			return GenerateInternetPhoneRequest();
		}


		/// <param name="response"></param>
		public void ApplyInternetResponse(string response)
		{
            ApplyPhoneInternetResponse(response);
		}

		/// <summary>
		/// Subclasses build the request body here, and it becomes the Item of the GatewayRequest.
		/// </summary>
		protected abstract GatewayRequestBOBRequest GenerateGatewayRequestBOBRequest();

		protected string GenerateInternetPhoneRequest()
		{
			GatewayRequest request = new GatewayRequest();
			request.Item = GenerateGatewayRequestBOBRequest();

			string requestXml;
			using (MemoryStream ms = new MemoryStream())
			{
				// With an ASCII writer, the XML declaration names us-ascii, and that name is
				// replaced further down.
				XmlTextWriter xtw = new XmlTextWriter(ms, System.Text.Encoding.ASCII);

				try
				{
					XmlSerializer serializer = new XmlSerializer(typeof(GatewayRequest));
					serializer.Serialize(xtw, request);

					// The buffer is decoded as ASCII, matching the writer's encoding, so each byte
					// becomes one character.
					requestXml = System.Text.Encoding.ASCII.GetString(ms.ToArray());
				}
				finally
				{
					xtw.Close();
				}
			}

			XmlDocument temp = new XmlDocument();
			// Renames the declared encoding to UTF-8 before the text is reloaded. Replace changes
			// every occurrence of that text, not only the one in the declaration.
			requestXml = requestXml.Replace("us-ascii", "UTF-8");
			temp.LoadXml(requestXml);

			// The reloaded document's InnerXml includes the declaration, so the returned string
			// carries the UTF-8 name.
			return temp.InnerXml;
		}
  
		/// <param name="response"></param>
		private void ApplyPhoneInternetResponse(string response)
		{
			XmlDocument responseDoc = new XmlDocument();
			// Whitespace is kept on load, so text nodes sit between the elements; PullMessageInfo
			// skips them.
			responseDoc.PreserveWhitespace = true;
			responseDoc.LoadXml(response);

			XmlNamespaceManager xnm = new XmlNamespaceManager(responseDoc.NameTable);
			// The o prefix maps the gateway namespace so the XPath paths match the namespaced
			// response elements.
			xnm.AddNamespace("o", mDefaultNamespace);

			XmlElement errorInfoElem = (XmlElement)responseDoc.DocumentElement.SelectSingleNode("o:ResponseContent/o:ErrorInfo", xnm);

			// Any code other than the exact string "0" fails, and so does a missing attribute,
			// which reads as an empty string. For example, ErrorCode 12, SupplementalErrorCode 3
			// and Message x give the text "Gateway error 12:3. x".
			if (errorInfoElem.GetAttribute("ErrorCode") != "0")
			{
				throw new GatewayException(string.Format(CultureInfo.CurrentUICulture, "Gateway error {0}:{1}. {2}", errorInfoElem.GetAttribute("ErrorCode"), errorInfoElem.GetAttribute("SupplementalErrorCode"), errorInfoElem.GetAttribute("Message")));
			}

			XmlElement responseElem = (XmlElement)responseDoc.DocumentElement.SelectSingleNode("o:ResponseContent/o:BOBResponse", xnm);

			PullMessageInfo(responseElem);
		}

		private void PullMessageInfo(XmlElement element)
		{
			// Only ValidationCode is read. Other elements and text nodes are skipped, and a later
			// ValidationCode overwrites an earlier one.
			foreach (XmlNode childNode in element.ChildNodes)
			{
				if (childNode is XmlElement)
				{
					XmlElement childElement = (XmlElement)childNode;

					if (childElement.Name == "ValidationCode")
					{
						mValidationCode = childElement.InnerText;
					}
				}
			}
		}

	}
}
