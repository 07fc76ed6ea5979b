using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway
{
    /// <summary>
    /// GatewayRequest.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlRoot(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway",IsNullable = false)]
    [ComVisible(false)]
    public class GatewayRequest
    {
        /// <summary>
        /// Item.
        /// </summary>
        [XmlElement("ProcurementRequest", typeof(GatewayRequestProcurementRequest))]
        [XmlElement("RegistrationRequest", typeof(GatewayRequestRegistrationRequest))]
        [XmlElement("BOBRequest", typeof(GatewayRequestBOBRequest))]
        [XmlElement("EnablementRequest", typeof(EnablementRequest))]
        public object Item;
    }

    /// <summary>
    /// GatewayRequestProcurementRequest.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class GatewayRequestProcurementRequest
    {
        /// <summary>
        /// Item.
        /// </summary>
        [XmlElement("UpdateLicense", typeof(UpdateLicense))]
        [XmlElement("IssueLicense", typeof(IssueLicense))]
        public object Item;
    }

    /// <summary>
    /// UpdateLicense.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlRoot(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway",IsNullable = false)]
    [ComVisible(false)]
    public class UpdateLicense
    {
        /// <summary>
        /// LicenseNumber.
        /// </summary>
        public LicenseNumber LicenseNumber;

        /// <summary>
        /// OrderInfo.
        /// </summary>
        public OrderInfo OrderInfo;
    }

    /// <summary>
    /// LicenseNumber.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlRoot(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway",IsNullable = false)]
    [ComVisible(false)]
    public class LicenseNumber
    {
        /// <summary>
        /// Value.
        /// </summary>
        [XmlText]
        public string Value;
    }

    /// <summary>
    /// IssueLicense.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlRoot(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway",IsNullable = false)]
    [ComVisible(false)]
    public class IssueLicense
    {
        /// <summary>
        /// OrderInfo.
        /// </summary>
        public OrderInfo OrderInfo;
    }

    /// <summary>
    /// OrderInfo.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlRoot(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway",IsNullable = false)]
    [ComVisible(false)]
    public class OrderInfo : OrderInfoType
    {
    }

    /// <summary>
    /// OrderInfoType.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlInclude(typeof(OrderInfo))]
    [ComVisible(false)]
    public class OrderInfoType
    {
        /// <summary>
        /// OrderSource.
        /// </summary>
        public string OrderSource;

        /// <summary>
        /// SourceOrderNumber.
        /// </summary>
        public string SourceOrderNumber;

        /// <summary>
        /// OrderLineNumber.
        /// </summary>
        public OrderInfoTypeOrderLineNumber OrderLineNumber;

        /// <summary>
        /// OrderLineStatus.
        /// </summary>
        public string OrderLineStatus;

        /// <summary>
        /// SKU.
        /// </summary>
        public string SKU;

        /// <summary>
        /// Quantity.
        /// </summary>
        public OrderInfoTypeQuantity Quantity;
    }

    /// <summary>
    /// OrderInfoTypeOrderLineNumber.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class OrderInfoTypeOrderLineNumber
    {
        /// <summary>
        /// Value.
        /// </summary>
        [XmlText(DataType = "nonNegativeInteger")]
        public string Value;
    }

    /// <summary>
    /// OrderInfoTypeQuantity.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class OrderInfoTypeQuantity
    {
        /// <summary>
        /// Value.
        /// </summary>
        [XmlText(DataType = "nonNegativeInteger")]
        public string Value;
    }

    /// <summary>
    /// EnablementRequest.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlRoot(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway",IsNullable = false)]
    [ComVisible(false)]
    public class EnablementRequest
    {
        /// <summary>
        /// Item.
        /// </summary>
        [XmlElement("CheckOfferingEnablement", typeof(EnablementRequestType))]
        [XmlElement("GetEntitlementStatesForLicense", typeof(EnablementRequestType))]
        [XmlElement("RebindingRequest", typeof(EnablementRequestType))]
        [XmlElement("AddInteractionPropertiesRequest", typeof(EnablementRequestType))]
        [XmlElement("ConsolidateLicenses", typeof(EnablementRequestType))]
        [XmlElement("UnbindingRequest", typeof(EnablementRequestType))]
        [XmlElement("Synchronize", typeof(EnablementRequestType))]
        [XmlElement("BindingRequest", typeof(EnablementRequestType))]
        [XmlChoiceIdentifier("ItemElementName")]
        public EnablementRequestType Item;

        /// <summary>
        /// ItemElementName.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceType1 ItemElementName;

        /// <summary>
        /// Signature.
        /// </summary>
        public SignatureType Signature;
    }

    /// <summary>
    /// EnablementRequestType.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlRoot("BindingRequest", Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway", IsNullable = false)]
    [ComVisible(false)]
    public class EnablementRequestType
    {
        /// <summary>
        /// LicenseNumber.
        /// </summary>
        public LicenseNumber LicenseNumber;

        /// <summary>
        /// SourceLicenseNumber.
        /// </summary>
        public SourceLicenseNumber SourceLicenseNumber;

        /// <summary>
        /// OfferingCode.
        /// </summary>
        public string OfferingCode;

        /// <summary>
        /// Resources.
        /// </summary>
        [XmlArrayItem(IsNullable = false)]
        public NameValuePair[] Resources;

        /// <summary>
        /// Payload.
        /// </summary>
        [XmlArrayItem("PayloadItem", IsNullable = false)]
        public EnablementRequestTypePayloadItem[] Payload;

        /// <summary>
        /// ClientTransactionId.
        /// </summary>
        public string ClientTransactionId;

        /// <summary>
        /// ClientVersion.
        /// </summary>
        public string ClientVersion;

        /// <summary>
        /// Id.
        /// </summary>
        [DefaultValue("SignedContentLabel")]
        [XmlAttribute(DataType = "ID")]
        public string Id = "SignedContentLabel";
    }

    /// <summary>
    /// SourceLicenseNumber.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlRoot(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway",IsNullable = false)]
    [ComVisible(false)]
    public class SourceLicenseNumber
    {
        /// <summary>
        /// Value.
        /// </summary>
        [XmlText]
        public string Value;
    }

    /// <summary>
    /// NameValuePair.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [XmlRoot(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway",IsNullable = false)]
    [ComVisible(false)]
    public class NameValuePair
    {
        /// <summary>
        /// Name.
        /// </summary>
        public string Name;

        /// <summary>
        /// Value.
        /// </summary>
        public string Value;
    }

    /// <summary>
    /// EnablementRequestTypePayloadItem.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class EnablementRequestTypePayloadItem
    {
        /// <summary>
        /// Label.
        /// </summary>
        public string Label;

        /// <summary>
        /// Name.
        /// </summary>
        public string Name;

        /// <summary>
        /// Value.
        /// </summary>
        public string Value;
    }

    /// <summary>
    /// ReferenceType.
    /// </summary>
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [XmlRoot("Reference",  Namespace = "http://www.w3.org/2000/09/xmldsig#",IsNullable = false)]
    [ComVisible(false)]
    public class ReferenceType
    {
        /// <summary>
        /// Transforms.
        /// </summary>
        [XmlArrayItem("Transform", IsNullable = false)]
        public TransformType[] Transforms;

        /// <summary>
        /// DigestMethod.
        /// </summary>
        public DigestMethodType DigestMethod;

        /// <summary>
        /// DigestValue.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] DigestValue;

        /// <summary>
        /// Id.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string Id;

        /// <summary>
        /// URI.
        /// </summary>
        [XmlAttribute(DataType = "anyURI")]
        public string URI;

        /// <summary>
        /// Type.
        /// </summary>
        [XmlAttribute(DataType = "anyURI")]
        public string Type;
    }

    /// <summary>
    /// DSAKeyValueType.
    /// </summary>
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [XmlRoot("DSAKeyValue", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable=false)]
    [ComVisible(false)]
    public class DSAKeyValueType
    {
        /// <summary>
        /// P.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] P;

        /// <summary>
        /// Q.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] Q;

        /// <summary>
        /// G.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] G;

        /// <summary>
        /// Y.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] Y;

        /// <summary>
        /// J.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] J;

        /// <summary>
        /// Seed.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] Seed;

        /// <summary>
        /// PgenCounter.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] PgenCounter;
    }

    /// <summary>
    /// ManifestContentCertifiedModelModel.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class ManifestContentCertifiedModelModel
    {
        /// <summary>
        /// PropertyTypeDescriptor.
        /// </summary>
        [XmlElement("PropertyTypeDescriptor")]
        public PropertyTypeDescriptorType[] PropertyTypeDescriptor;

        /// <summary>
        /// Id.
        /// </summary>
        [DefaultValue("SignedModelLabel")]
        [XmlAttribute(DataType = "ID")]
        public string Id = "SignedModelLabel";
    }

    /// <summary>
    /// PropertyTypeDescriptorType.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class PropertyTypeDescriptorType
    {
        /// <summary>
        /// TypeName.
        /// </summary>
        public string TypeName;

        /// <summary>
        /// DomainName.
        /// </summary>
        public string DomainName;

        /// <summary>
        /// ModelTypeId.
        /// </summary>
        [XmlElement(DataType = "nonNegativeInteger")]
        public string ModelTypeId;

        /// <summary>
        /// DomainValueConstraint.
        /// </summary>
        public PropertyTypeDescriptorTypeDomainValueConstraint DomainValueConstraint;

        /// <summary>
        /// Id.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string Id;
    }

    /// <summary>
    /// PropertyTypeDescriptorTypeDomainValueConstraint.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class PropertyTypeDescriptorTypeDomainValueConstraint
    {
        /// <summary>
        /// Item.
        /// </summary>
        [XmlElement("Enumerated", typeof(PropertyTypeDescriptorTypeDomainValueConstraintEnumeratedIdValuePair[]))]
        [XmlElement("Range", typeof(PropertyTypeDescriptorTypeDomainValueConstraintRange))]
        public object Item;
    }

    /// <summary>
    /// PropertyTypeDescriptorTypeDomainValueConstraintEnumeratedIdValuePair.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class PropertyTypeDescriptorTypeDomainValueConstraintEnumeratedIdValuePair
    {
        /// <summary>
        /// Id.
        /// </summary>
        [XmlElement(DataType = "nonNegativeInteger")]
        public string Id;

        /// <summary>
        /// Value.
        /// </summary>
        public string Value;
    }

    /// <summary>
    /// PropertyTypeDescriptorTypeDomainValueConstraintRange.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class PropertyTypeDescriptorTypeDomainValueConstraintRange
    {
        /// <summary>
        /// MinValue.
        /// </summary>
        public string MinValue;

        /// <summary>
        /// MaxValue.
        /// </summary>
        public string MaxValue;
    }

    /// <summary>
    /// Declaration of the ManifestContentCertifiedModel class.
    /// The starting point for manifest deserialization.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class ManifestContentCertifiedModel
    {
        /// <summary>
        /// Model.
        /// </summary>
        public ManifestContentCertifiedModelModel Model;

        /// <summary>
        /// Signature.
        /// </summary>
        public SignatureType Signature;
    }

    /// <summary>
    /// ManifestContentInfo.
    /// </summary>
    [XmlType(Namespace = "http://www.entitlement.example/2004/03/EntitlementGateway")]
    [ComVisible(false)]
    public class ManifestContentInfo
    {
        /// <summary>
        /// MajorSyntaxVersion.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string MajorSyntaxVersion;

        /// <summary>
        /// MinorSyntaxVersion.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string MinorSyntaxVersion;

        /// <summary>
        /// ContentVersion.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string ContentVersion;

        /// <summary>
        /// DateCreated.
        /// </summary>
        public DateTime DateCreated;
    }
}
