using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Xml;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
	/// <summary>
	/// Base class for all gateway transactions.  This class provides encapsulation of functionality
	/// for validating and generating requests sent to the Gateway, and for parsing and validating
	/// the result.
	/// </summary>
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class GatewayTransaction
	{
		/// <summary>
		/// Default constructor.  This constructor can be used by subclasses of <see cref="GatewayTransaction" />
		/// when they don't need the manifest file or entitlement parameters.
		/// </summary>
		protected internal GatewayTransaction()
			: base()
		{
		}

		/// <summary>
		/// Constructor for creating a transaction with an associated manifest file.
		/// </summary>
		/// <param name="manifestFileInfo">The manifest file associated with this transaction.</param>
		protected internal GatewayTransaction(FileInfo manifestFileInfo)
		{
			mManifestFileInfo = manifestFileInfo;
		}

		/// <summary>
		/// Constructor for creating a transaction with associated entitlement params.
		/// </summary>
		/// <param name="entitlementParam">The entitlement params needed to make the transaction.</param>
		protected internal GatewayTransaction(EntitlementParam entitlementParam)
		{
			mEntitlementParam = entitlementParam;
		}

		/// <summary>
		/// Constructor for creating a transaction with an associated manifest file and entitlement params.
		/// </summary>
		/// <param name="manifestFileInfo">The manifest file associated with this transaction.</param>
		/// <param name="entitlementParam">The entitlement params needed to make the transaction.</param>
		protected internal GatewayTransaction(FileInfo manifestFileInfo, EntitlementParam entitlementParam)
		{
			mManifestFileInfo = manifestFileInfo;
			mEntitlementParam = entitlementParam;
		}

#region Public Methods
        internal PayloadItems Payload
		{
			get { return mPayloadItems; }
		}

		protected internal void SetPayLoadItem(string label, string name, string value)
		{
			EnablementRequestTypePayloadItem payloadItem = new EnablementRequestTypePayloadItem();
			payloadItem.Label = label;
			payloadItem.Name = name;
			payloadItem.Value = value;
			mPayloadItems.SetPayloadItem(payloadItem);
		}

		public virtual string DefaultResourceValue
		{
			get { Resource resource = mBoundResources.GetResource(GatewayStringConstants.DefaultResourceName); return resource == null ? null : resource.Value; }
			set { SetResource(GatewayStringConstants.DefaultResourceName, value); }
		}

		protected void SetResource(string name, string value)
		{
			Resource resource = new Resource(name, value);
			mBoundResources.SetResource(resource);
		}

		public EntitlementParam EntitlementParam
		{
			get { return mEntitlementParam; }
		}

		protected FileInfo ManifestFileInfo
		{
			get { return mManifestFileInfo; }
		}

		public string SwizzledLicenseNumber
		{
			get { return mSwizzledLicenseNumber; }
			set { mSwizzledLicenseNumber = value; }
		}

		public BindingFields BindingFields
		{
			get { return mBindingFields; }
		}

		public EntitlementStatesAtServer EntitlementStatesAtServer
		{
			get { return mEntitlementStatesAtServer; }
		}

		public string InteractionTransactionIdReturned
		{
			get { return mInteractionTransactionIdReturned; }
		}

        /// <summary>
        /// Generates the internet request.
        /// </summary>
        /// <returns></returns>
        public abstract byte[] GenerateInternetRequest();

        public abstract void ApplyInternetResponse(byte[] response);
#endregion

#region Protected methods

		/// <summary>
		/// Builds the GatewayRequest XML, signs the EnablementRequest contents and returns UTF-8
		/// bytes. The Id given to SignContainer must match the Id attribute written by
		/// GetEnablementRequest, both built from the offering code.
		/// </summary>
		protected byte[] GenerateInternetRequest(ItemChoiceType1 choice)
		{
			StringBuilder generator = new StringBuilder();
			generator.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
			generator.Append("<GatewayRequest ");
			generator.AppendFormat(CultureInfo.InvariantCulture, "xmlns=\"{0}\" ", GatewayStringConstants.GatewayNamespace);
			generator.Append(">");
			generator.Append(GetEnablementRequest(choice));
			generator.Append("</GatewayRequest>");

			XmlDocument document = new XmlDocument();
			// Whitespace is preserved so the text that is signed is the same text that is sent.
			document.PreserveWhitespace = true;
			document.LoadXml(generator.ToString());
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
			namespaceManager.AddNamespace("o", GatewayStringConstants.GatewayNamespace);

			// The request element sits in the gateway namespace, so the lookup needs the "o"
			// prefix mapped above; an unprefixed name would find nothing.
			XmlElement element = (XmlElement)document.DocumentElement.SelectSingleNode("o:EnablementRequest", namespaceManager);
			Signature.SignContainer(element, "EnablementRequestContents_" + mEntitlementParam.OfferingCode);
			// InnerXml is serialized after signing, so the signature element added by
			// SignContainer is part of the bytes sent.
			return System.Text.Encoding.UTF8.GetBytes(document.InnerXml);
		}

		/// <summary>
		/// Writes the EnablementRequest body. The inner element is named after the choice, such as
		/// RebindingRequest or ConsolidateLicenses, and carries the Id that is later signed.
		/// </summary>
		private string GetEnablementRequest(ItemChoiceType1 choice)
		{
			StringBuilder generator = new StringBuilder();
			generator.Append("<EnablementRequest>");   // No ID is specified by the spec
			generator.AppendFormat("<{0} Id=\"EnablementRequestContents_{1}\">", choice.ToString(), EscapeXml(mEntitlementParam.OfferingCode));

			// A license param sends its custom value under its own tag name, plus the source
			// license number when one was set for a consolidation. A user id param sends customer
			// info with a PIN. Any other param type fails here before anything is sent.
			if (mEntitlementParam is EntitlementLicenseParam)
			{
				generator.AppendFormat("<{1}>{0}</{1}>", EscapeXml(mEntitlementParam.CustomParam), mEntitlementParam.CustomParamTagName);
				if (mSourceLicenseNumber != null)
				{
					generator.AppendFormat("<SourceLicenseNumber>{0}</SourceLicenseNumber>", EscapeXml(mSourceLicenseNumber));
				}
			}
			else if (mEntitlementParam is EntitlementUserIdParam)
			{
				EntitlementUserIdParam userParam = (EntitlementUserIdParam)mEntitlementParam;
				generator.AppendFormat("<CustomerInfo><{0} schemeName=\"MDM\">{1}</{0}><PIN>{2}</PIN></CustomerInfo>", userParam.CustomParamTagName, EscapeXml(userParam.CustomParam), EscapeXml(userParam.Pin));
			}
			else
			{
				string err = "Unexpected param type: " + mEntitlementParam.GetType().FullName;
				mLog.Error(err);
				throw new ArgumentException(err);
			}

			// Resources and Payload are always written, even when empty, so the element order
			// stays fixed.
			generator.AppendFormat("<OfferingCode>{0}</OfferingCode>", EscapeXml(mEntitlementParam.OfferingCode));

			generator.Append("<Resources>");
			foreach (Resource resource in mBoundResources)
			{
				generator.Append("<NameValuePair>");
				generator.AppendFormat("<Name>{0}</Name>", EscapeXml(resource.Name));
				generator.AppendFormat("<Value>{0}</Value>", EscapeXml(resource.Value));
				generator.Append("</NameValuePair>");
			}
			generator.Append("</Resources>");

			generator.Append("<Payload>");
			// Payload items come out in the sorted order of their lower-cased names, not the order
			// in which they were set.
			foreach (EnablementRequestTypePayloadItem payloadItem in mPayloadItems)
			{
				generator.Append("<PayloadItem>");
				generator.AppendFormat("<Label>{0}</Label>", EscapeXml(payloadItem.Label));
				generator.AppendFormat("<Name>{0}</Name>", EscapeXml(payloadItem.Name));
				generator.AppendFormat("<Value>{0}</Value>", EscapeXml(payloadItem.Value));
				generator.Append("</PayloadItem>");
			}
			generator.Append("</Payload>");

			generator.AppendFormat("<ClientVersion>{0}</ClientVersion>", GetClientVersion());
			generator.AppendFormat("</{0}>", choice.ToString());
			generator.Append("</EnablementRequest>");

			return generator.ToString();
		}

		/// <summary>
		/// Replaces the five XML special characters with entities so values cannot break the
		/// markup.
		/// </summary>
		private static string EscapeXml(string value)
		{
			return System.Security.SecurityElement.Escape(value);
		}

		/// <summary>
		/// Gets the client version as "win_" followed by the file version with dots replaced by underscores.
		/// </summary>
		/// <returns></returns>
		private string GetClientVersion()
		{
            string clientversion = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
			return "win_" + clientversion.Replace('.', '_');
		}

		/// <param name="choice"></param>
		/// <param name="byteResponse"></param>
		protected void ApplyInternetResponse(ItemChoiceType1 choice, byte[] byteResponse)
		{
			// A nonzero ErrorCode is raised as a GatewayException before the signature is checked.
			// Only a success reply has its signature verified and its contents applied.
			ErrorUtilities.ValidateArgumentsNotNull("byteResponse", byteResponse);
			string responseXML = Encoding.UTF8.GetString(byteResponse);

			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.LoadXml(responseXML);
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
			namespaceManager.AddNamespace("o", GatewayStringConstants.GatewayNamespace);

			XmlElement errorInfo = (XmlElement)document.DocumentElement.SelectSingleNode("o:ResponseContent/o:ErrorInfo", namespaceManager);
			String errorCode = errorInfo.GetAttribute("ErrorCode");
			if (errorCode != "0")
			{
				throw new GatewayException(errorCode, errorInfo.GetAttribute("SupplementalErrorCode"), errorInfo.GetAttribute("Message"));
			}
			// The signature is checked before any reply data is read, so nothing is stored from an
			// unverified reply.
			Signature.CheckDocumentSignature(document, Signature.Signer.Gateway);
			XmlElement enablementResponse = (XmlElement)document.DocumentElement.SelectSingleNode("o:ResponseContent/o:EnablementResponse", namespaceManager);
			this.PullMessageInfo(choice, namespaceManager, enablementResponse);
		}

		/// <summary>
		/// Applies each known child of EnablementResponse to this transaction or to the local data
		/// store; unknown children are only logged. The returned ID and binding fields are reset
		/// first so values from an earlier call do not carry over.
		/// </summary>
		private void PullMessageInfo(ItemChoiceType1 choice, XmlNamespaceManager namespaceManager, XmlElement element)
		{
			mInteractionTransactionIdReturned = null;
			mBindingFields = new BindingFields();
			bool customDataReturned = false;	// If false, we'll erase the contents of any custom data that might exist
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement)
				{
					XmlElement child = (XmlElement)node;
					if (child.Name == "InteractionTransactionId")
					{
						mInteractionTransactionIdReturned = child.InnerText;
					}
					else if (child.Name == "ActivationInfo")
					{
						mBindingFields.LoadXml(child);
					}
					else if (child.Name == "CertifiedLicenseTerms")
					{
						// The certified terms are stored under this transaction's custom param and
						// offering code, and the returned license number is written to
						// mLicenseNumberReturned.
						EntitlementDataStore dataStore = EntitlementDataStore.GetEntitlementDataStore(this.mManifestFileInfo);
						dataStore.UpdateCertifiedLicenseTerms(this.mEntitlementParam.CustomParam, this.mEntitlementParam.OfferingCode, child, out mLicenseNumberReturned);
					}
					else if (child.Name == "AdditionalCertifiedLicenseTerms")
					{
						ProcessAdditionalCertifiedLicenseTerms(namespaceManager, child);	// Pull out the entitlement's license number (if different from anything previously reported) and update the entitlement
					}
					else if (child.Name == "EntitlementStates")
					{
						mEntitlementStatesAtServer.LoadXml(child);
					}
					else if (child.Name == "ApplicationData")
					{
						EntitlementDataStore.GetEntitlementDataStore(this.mManifestFileInfo).SetCustomData(this.mEntitlementParam.CustomParam, child.InnerText, null);
						customDataReturned = true;
					}
					else if (child.Name == "LicenseNumber" && choice == ItemChoiceType1.SwizzleLicense)
					{
						// Pull out the license number in the SwizzleLicenseResponse
						mSwizzledLicenseNumber = child.InnerText;
					}
					else
					{
						string err = "Unexpected response node: '" + child.Name + "'";
						mLog.Warning(err);
					}
				}
			}

			// Only do this for binding and sync because the server won't receive any persisted state in rebinding (and so 
			// otherwise does not return it)
			if (choice == ItemChoiceType1.BindingRequest || choice == ItemChoiceType1.Synchronize)
			{
				// If the server did not send us back a customer data blob
				if (!customDataReturned)
				{
					// Delete any custom data we have locally
					EntitlementDataStore.GetEntitlementDataStore(this.mManifestFileInfo).RemoveCustomData(this.mEntitlementParam.CustomParam);
				}
			}
		}

		/// <summary>
		/// Stores each additional offering's certified terms under the same custom param and
		/// records the offering code in mAdditionalEntitlements.
		/// </summary>
		private void ProcessAdditionalCertifiedLicenseTerms(XmlNamespaceManager namespaceManager,  XmlElement element)
		{
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement)
				{
					XmlElement child = (XmlElement)node;

					if (child.Name == "CertifiedLicenseTerms")
					{
						// Determine the offering code for the licensed items
						string offeringCode = child.SelectSingleNode("o:LicenseTerms", namespaceManager).SelectSingleNode("o:OfferingCode", namespaceManager).InnerText;

						// It is assumed that every response for an additional offering returns an entire
						// set of custid info, so in particular, a license number that is appropriate to the offering.
						// Ensure that there's an entry for the offering locally.
						EntitlementDataStore dataStore = EntitlementDataStore.GetEntitlementDataStore(this.mManifestFileInfo);
						// Called for its side effect, so that an entry for the offering exists
						// before it is updated.
						dataStore.GetEntitlementData(this.mEntitlementParam.CustomParam, offeringCode);

						// Now we can update
						dataStore.UpdateCertifiedLicenseTerms(this.mEntitlementParam.CustomParam, offeringCode, child, out this.mLicenseNumberReturned);	// This replaces any entry that might already exist for the entitlement...
						mAdditionalEntitlements.Add(offeringCode);
					}
					else
					{
						mLog.Warning("Unexpected response element : " + child.Name);
					}
				}
			}
		}

#endregion

#region Private Properties and Variables
		private PayloadItems mPayloadItems = new PayloadItems();
		private Resources mBoundResources = new Resources();
		protected List<string> mAdditionalEntitlements = new List<string>();

		private EntitlementParam mEntitlementParam;

		private FileInfo mManifestFileInfo;
        private string mSwizzledLicenseNumber = null;

		private BindingFields mBindingFields = new BindingFields();

		private EntitlementStatesAtServer mEntitlementStatesAtServer = new EntitlementStatesAtServer();        

		/// <summary>
		/// One logger is shared by every transaction type, keyed on the declaring type.
		/// </summary>
		private static readonly ILog mLog = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// The source license number.  This is used in Consolidate Licenses.
		/// </summary>
		protected string mSourceLicenseNumber;

		protected string mLicenseNumberReturned;

		private string mInteractionTransactionIdReturned;
#endregion
	}

}
