/*
 * Defines the XML message shapes exchanged with the entitlement gateway as public-field classes
 * that System.Xml.Serialization.XmlSerializer reads and writes, each hidden from COM. A request
 * wraps one operation element in GatewayRequestBOBRequest or GatewayRequestRegistrationRequest,
 * where the element name alone selects the operation. A GatewayResponse carries an ErrorInfo
 * and/or one of four response bodies. Signed parts such as the manifest, offering terms, license
 * terms and the response pair a content object with a SignatureType, and a few types map elements
 * of the W3C XML Signature namespace. The classes hold no logic, so all meaning rests on element
 * names and serializer attributes.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway
{
	/// <summary>
	/// Content half of a signed Manifest; Id is written as an xsd:ID attribute, a name unique
	/// within the document.
	/// </summary>
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class ManifestContent {
    	
        public ManifestContentInfo Info;
    	
        public ManifestContentCertifiedModel CertifiedModel;
    	
        /// <summary>
        /// Written as a Terms wrapper element with one CertifiedOfferingTerms child per entry;
        /// IsNullable=false drops null entries instead of writing them with xsi:nil.
        /// </summary>
        [XmlArrayItem("CertifiedOfferingTerms", IsNullable=false)]
        public CertifiedOfferingTermsType[] Terms;
    	
        [XmlAttribute(DataType="ID")]
        public string Id;
	}
	
	/// <summary>
	/// One set of offering terms paired with its signature; XmlRoot also lets it be read or written
	/// as a standalone CertifiedOfferingTerms document.
	/// </summary>
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot("CertifiedOfferingTerms", Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class CertifiedOfferingTermsType {
    	
        public CertifiedOfferingTermsTypeOfferingTerms OfferingTerms;
    	
        public SignatureType Signature;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class CertifiedOfferingTermsTypeOfferingTerms {
    	
        public string OfferingCode;
    	
        /// <summary>
        /// nonNegativeInteger has no fixed-size CLR type, so XmlSerializer maps it to string; the
        /// digits pass through as text and callers must parse them, for example "42" to 42.
        /// </summary>
        [XmlElement(DataType="nonNegativeInteger")]
        public string CorePropertySetId;
    	
        [XmlElement(DataType="nonNegativeInteger")]
        public string ExtendedPropertySetId;
    	
        public PropertySet Properties;
    	
        [XmlAttribute(DataType="ID")]
        public string Id;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot("Properties", Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class PropertySet {
    	
        /// <summary>
        /// All four element names map to the same Property class, so the type cannot tell which
        /// name applies. XmlChoiceIdentifier ties each Items[i] to ItemsElementName[i]. Reading a
        /// StringProperty element yields a Property in Items and the matching ItemsChoiceType value
        /// at the same index.
        /// </summary>
        [XmlElement("IntegerProperty", typeof(Property))]
        [XmlElement("StringProperty", typeof(Property))]
        [XmlElement("DateTimeProperty", typeof(Property))]
        [XmlElement("BooleanProperty", typeof(Property))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public Property[] Items;
    	
        /// <summary>
        /// XmlIgnore keeps this array from being written as its own element; it is filled and read
        /// only through the choice identifier. When a PropertySet is built by hand, it must line up
        /// index by index with Items.
        /// </summary>
        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType[] ItemsElementName;
	}
	
	/// <summary>
	/// One property of any kind; Value is text whatever the element name says, so an
	/// IntegerProperty and a StringProperty differ only in their ItemsElementName entry.
	/// </summary>
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class Property {
    	
        public string Name;
    	
        public string Value;
    	
        [XmlElement(DataType="nonNegativeInteger")]
        public string ModelTypeId;
    	
        [XmlElement(DataType="nonNegativeInteger")]
        public string PropertyId;
    	
        /// <summary>
        /// Written as an attribute on the property element rather than as a child.
        /// </summary>
        [XmlAttribute]
        public string DescriptorId;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class Manifest {
    	
        public ManifestContent Content;
    	
        public SignatureType Signature;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class BOBResponse {
    	
        public string ValidationCode;
    	
        public string OfferingCode;
    	
        /// <summary>
        /// Repeated LicenseNumber elements sit directly under BOBResponse with no wrapper element,
        /// unlike the XmlArrayItem arrays in this file.
        /// </summary>
        [XmlElement("LicenseNumber")]
        public LicenseNumber[] LicenseNumber;
    	
        public Manifest Manifest;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class ProcurementResponse {
    	
        /// <summary>
        /// A single license number, where BOBResponse allows several.
        /// </summary>
        public LicenseNumber LicenseNumber;
    	
        public string OfferingCode;
    	
        public string SourceOrderNumber;

        public string SKU;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class RegistrationResponse {
		
        public LicenseNumber LicenseNumber;
		
        public string PartyIdentifier;
		
		/// <summary>
		/// Product and registration state returned with a registration response.
		/// </summary>
		public LicenseInfoType LicenseInfo;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class LicenseInfoType {
    	
        public string ProductName;
    	
        public string ProductVersion;
    	
        public string EnablementState;
    	
        /// <summary>
        /// bool fields are written as xsd:boolean true or false; reading also accepts 1 and 0, and
        /// a missing element leaves false.
        /// </summary>
        public bool RegisteredFlag;
    	
        public bool HasParty;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class EntitlementStatePair {
    	
        public string OfferingCode;
    	
        /// <summary>
        /// State kept as text, paired with the offering it belongs to.
        /// </summary>
        public string EntitlementState;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class EnablementResponseActivationInfo {
    	
        public bool IsReactivation;
    	
        public bool WasPreviouslyActivated;
    	
        public bool IsGranted;
    	
        /// <summary>
        /// Unit counts stay as strings; compare them only after parsing, since "10" sorts before
        /// "9" as text.
        /// </summary>
        [XmlElement(DataType="nonNegativeInteger")]
        public string ActivatedUnits;
    	
        [XmlElement(DataType="nonNegativeInteger")]
        public string ActivatableUnits;
    	
        [XmlElement(DataType="nonNegativeInteger")]
        public string BoughtUnits;
    	
        public string EntitlementState;
    	
        public string ReasonForNotGranted;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class CertifiedLicenseTermsLicenseTerms {
    	
        public string OfferingCode;
    	
        public string LicenseNumber;
    	
        public PropertySet Properties;
    	
        /// <summary>
        /// Written as a ResourceBindings wrapper with one NameValuePair child per entry; the item
        /// name defaults to the type name.
        /// </summary>
        [XmlArrayItem(IsNullable=false)]
        public NameValuePair[] ResourceBindings;
    	
        [XmlAttribute(DataType="ID")]
        public string Id;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class CertifiedLicenseTerms {
    	
        /// <summary>
        /// License terms and the signature over them, kept side by side.
        /// </summary>
        public CertifiedLicenseTermsLicenseTerms LicenseTerms;
    	
        public SignatureType Signature;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class EnablementResponse {
    	
        public CertifiedLicenseTerms CertifiedLicenseTerms;
    	
        public string ClientTransactionId;
    	
        public string InteractionTransactionId;
    	
        public EnablementResponseActivationInfo ActivationInfo;

        /// <summary>
        /// Written as an EntitlementStates wrapper with one EntitlementStatePair child per entry.
        /// </summary>
        [XmlArrayItem(IsNullable = false)]
        public EntitlementStatePair[] EntitlementStates;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class ErrorInfo {
    	
        /// <summary>
        /// ErrorCode, SupplementalErrorCode and Message are attributes on the ErrorInfo element,
        /// not child elements; both codes remain digit strings.
        /// </summary>
        [XmlAttribute(DataType="nonNegativeInteger")]
        public string ErrorCode;
    	
        [XmlAttribute(DataType="nonNegativeInteger")]
        public string SupplementalErrorCode;
    	
        [XmlAttribute]
        public string Message;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayResponseResponseContent {
    	
        /// <summary>
        /// ErrorInfo and Item are separate fields, so this class itself does not force a response
        /// to carry only one of them.
        /// </summary>
        public ErrorInfo ErrorInfo;
    	
        /// <summary>
        /// The element name read picks the CLR type stored in Item, so callers test Item with is or
        /// as. On writing, the runtime type of Item picks the element name, and an object of any
        /// unlisted type cannot be serialized.
        /// </summary>
        [XmlElement("EnablementResponse", typeof(EnablementResponse))]
        [XmlElement("ProcurementResponse", typeof(ProcurementResponse))]
        [XmlElement("RegistrationResponse", typeof(RegistrationResponse))]
        [XmlElement("BOBResponse", typeof(BOBResponse))]
        public object Item;
    	
        /// <summary>
        /// With DefaultValue, the serializer omits the Id attribute when it equals MainContent, and
        /// a missing attribute reads back as the initializer's MainContent, so a round trip keeps
        /// the value.
        /// </summary>
        [XmlAttribute(DataType="ID")]
        [DefaultValue("MainContent")]
        public string Id = "MainContent";
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class GatewayResponse {
    	
        /// <summary>
        /// The signed body; Signature sits beside it as a sibling element.
        /// </summary>
        public GatewayResponseResponseContent ResponseContent;
    	
        public SignatureType Signature;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestQAResignManifest {
    	
        /// <summary>
        /// Nests a complete GatewayResponse inside a request element, so a response document can be
        /// sent back within a request.
        /// </summary>
        public GatewayResponse GatewayResponse;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGeneratePropertySyncCodeSyncPropertyInfoValuePayload {
    	
		/// <summary>
		/// XmlText makes Value the element's own text, so this wrapper serializes as ValuePayload
		/// containing 123 rather than as a child element; integer, unlike nonNegativeInteger,
		/// allows a minus sign.
		/// </summary>
		[XmlText(DataType="integer")]
		public string Value;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGeneratePropertySyncCodeSyncPropertyInfoOfferingTypeId {
    	
		[XmlText(DataType="integer")]
		public string Value;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGeneratePropertySyncCodeSyncPropertyInfo {
		
        public string DomainName;
		
        /// <summary>
        /// Both numbers are wrapper objects rather than strings, so each becomes an element whose
        /// text is the number.
        /// </summary>
        public GatewayRequestBOBRequestGeneratePropertySyncCodeSyncPropertyInfoOfferingTypeId OfferingTypeId;
		
        public GatewayRequestBOBRequestGeneratePropertySyncCodeSyncPropertyInfoValuePayload ValuePayload;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGeneratePropertySyncCode {
    	
        public LicenseNumber LicenseNumber;
    	
        public string OfferingCode;
    	
        public GatewayRequestBOBRequestGeneratePropertySyncCodeSyncPropertyInfo SyncPropertyInfo;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGenerateActivationCode {
    	
        /// <summary>
        /// Inputs for an activation code: the license, the offering and a resource value, all as
        /// plain elements.
        /// </summary>
        public LicenseNumber LicenseNumber;
    	
        public string OfferingCode;
    	
        public string ResourceValue;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGenerateManifestContentVersion {
		
		/// <summary>
		/// Version number carried as the element's text, kept as an unparsed digit string.
		/// </summary>
		[XmlText(DataType="nonNegativeInteger")]
		public string Value;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGenerateManifestOfferingGroupId {
		
		[XmlText(DataType="nonNegativeInteger")]
		public string Value;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGenerateManifest {
    	
		/// <summary>
		/// IsNullable=true writes a null OfferingGroupId as an empty element marked xsi:nil rather
		/// than leaving it out; set, it carries its number as text.
		/// </summary>
		[XmlElement(IsNullable=true)]
		public GatewayRequestBOBRequestGenerateManifestOfferingGroupId OfferingGroupId;
    	
        /// <summary>
        /// Without IsNullable, a null ContentVersion is left out of the XML entirely.
        /// </summary>
        public GatewayRequestBOBRequestGenerateManifestContentVersion ContentVersion;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestValidateLicense {
    	
        public LicenseNumber LicenseNumber;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGenerateLicensesBatchSize {
		
		/// <summary>
		/// Number of licenses requested, as element text holding digits.
		/// </summary>
		[XmlText(DataType="nonNegativeInteger")]
		public string Value;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestGenerateLicenses {
		
		public GatewayRequestBOBRequestGenerateLicensesBatchSize BatchSize;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequestValidateOfferingCode {
    	
        public string OfferingCode;
	}
	
	[XmlType(Namespace="http://www.w3.org/2000/09/xmldsig#")]
	[XmlRoot("SignatureProperty", Namespace="http://www.w3.org/2000/09/xmldsig#", IsNullable=false)]
	[ComVisible(false)]
	public class SignaturePropertyType {
    	
        /// <summary>
        /// XmlAnyElement collects every child element of any name or namespace, and XmlText
        /// collects the text between them. Mixed content therefore lands in two separate arrays,
        /// and neither records the order of text relative to elements.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Items;
    	
        [XmlText]
        public string[] Text;
    	
        /// <summary>
        /// Target and Id are attributes; anyURI stays a plain string here.
        /// </summary>
        [XmlAttribute(DataType="anyURI")]
        public string Target;
    	
        [XmlAttribute(DataType="ID")]
        public string Id;
	}
	
	[XmlType(Namespace="http://www.w3.org/2000/09/xmldsig#")]
	[XmlRoot("SignatureProperties", Namespace="http://www.w3.org/2000/09/xmldsig#", IsNullable=false)]
	[ComVisible(false)]
	public class SignaturePropertiesType {
    	
        /// <summary>
        /// Repeated SignatureProperty elements sit directly under the root, with no extra wrapper.
        /// </summary>
        [XmlElement("SignatureProperty")]
        public SignaturePropertyType[] SignatureProperty;
    	
        [XmlAttribute(DataType="ID")]
        public string Id;
	}
	
	[XmlType(Namespace="http://www.w3.org/2000/09/xmldsig#")]
	[XmlRoot("Manifest", Namespace="http://www.w3.org/2000/09/xmldsig#", IsNullable=false)]
	[ComVisible(false)]
	public class ManifestType {
    	
        /// <summary>
        /// One Reference element per entry, again with no wrapper.
        /// </summary>
        [XmlElement("Reference")]
        public ReferenceType[] Reference;
    	
        [XmlAttribute(DataType="ID")]
        public string Id;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestBOBRequest {
    	
        /// <summary>
        /// Item holds exactly one operation; the element name read decides which class is created,
        /// and the class assigned decides the name written. GenerateOfferingCode uses
        /// GatewayRequestGenerateOfferingCode, whose name lacks the BOBRequest part but is listed
        /// here the same way.
        /// </summary>
        [XmlElement("GeneratePropertySyncCode", typeof(GatewayRequestBOBRequestGeneratePropertySyncCode))]
        [XmlElement("GenerateManifest", typeof(GatewayRequestBOBRequestGenerateManifest))]
        [XmlElement("GenerateOfferingCode", typeof(GatewayRequestGenerateOfferingCode))]
        [XmlElement("GenerateLicenses", typeof(GatewayRequestBOBRequestGenerateLicenses))]
        [XmlElement("QAResignManifest", typeof(GatewayRequestBOBRequestQAResignManifest))]
        [XmlElement("ValidateOfferingCode", typeof(GatewayRequestBOBRequestValidateOfferingCode))]
        [XmlElement("GenerateActivationCode", typeof(GatewayRequestBOBRequestGenerateActivationCode))]
        [XmlElement("ValidateLicense", typeof(GatewayRequestBOBRequestValidateLicense))]
        public object Item;
	}
	
	/// <summary>
	/// Has no fields, so it is written as an empty element; its presence in Item alone selects the
	/// operation.
	/// </summary>
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestGenerateOfferingCode {
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestRegistrationRequestGetLicenseInfo {
    	
        public LicenseNumber LicenseNumber;
		
        public string OfferingCode;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class SwizzleLicense {
    	
        /// <summary>
        /// The incoming license number is a plain string here, not a LicenseNumber object.
        /// </summary>
        public string InboundLicenseNumber;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class SetParty {
    	
        public LicenseNumber LicenseNumber;
		
        public string AccountPartyId;
		
        public string ContactPartyId;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[ComVisible(false)]
	public class GatewayRequestRegistrationRequest {
    	
        /// <summary>
        /// Same choice pattern as GatewayRequestBOBRequest: the element name selects among the
        /// three registration operations.
        /// </summary>
        [XmlElement("SwizzleLicense", typeof(SwizzleLicense))]
        [XmlElement("GetLicenseInfo", typeof(GatewayRequestRegistrationRequestGetLicenseInfo))]
        [XmlElement("SetParty", typeof(SetParty))]
        public object Item;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class GetParty {
    	
        public LicenseNumber LicenseNumber;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class LocalProperties {
    	
        /// <summary>
        /// License number as a plain string, as in CertifiedLicenseTermsLicenseTerms, rather than a
        /// LicenseNumber object.
        /// </summary>
        public string OfferingCode;
    	
        public string LicenseNumber;
    	
        public PropertySet Properties;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class OverriddenLicenseTerms {
    	
        /// <summary>
        /// Fields match CertifiedLicenseTermsLicenseTerms but without an Id attribute or signature,
        /// and XmlRoot lets it stand alone as a document.
        /// </summary>
        public string OfferingCode;
    	
        public string LicenseNumber;
    	
        public PropertySet Properties;
    	
        [XmlArrayItem(IsNullable=false)]
        public NameValuePair[] ResourceBindings;
	}
	
	[XmlType(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway")]
	[XmlRoot(Namespace="http://www.entitlementgateway.example/2004/03/EntitlementGateway", IsNullable=false)]
	[ComVisible(false)]
	public class ResourceBindings {
    	
        /// <summary>
        /// NameValuePair children sit directly under this root, which yields the same XML as the
        /// ResourceBindings arrays elsewhere, whose wrapper element has the same name.
        /// </summary>
        [XmlElement("NameValuePair")]
        public NameValuePair[] NameValuePair;
	}
	
	[XmlType(Namespace="http://www.w3.org/2000/09/xmldsig#")]
	[XmlRoot("Transforms", Namespace="http://www.w3.org/2000/09/xmldsig#", IsNullable=false)]
	[ComVisible(false)]
	public class TransformsType {
    	
        /// <summary>
        /// One Transform element per entry directly under Transforms.
        /// </summary>
        [XmlElement("Transform")]
        public TransformType[] Transform;
	}
}
