using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway
{
    /// <summary>
    /// The XML-signature (xmldsig) element that signs a gateway message. The signature itself is
    /// checked on the XML document (see Common.Utilities.Signature); these types carry it through
    /// the message classes.
    /// </summary>
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [XmlRoot("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = false)]
    [ComVisible(false)]
    public class SignatureType
    {
        public SignedInfoType SignedInfo;

        public SignatureValueType SignatureValue;

        public KeyInfoType KeyInfo;

        [XmlElement("Object")]
        public ObjectType[] Object;

        [XmlAttribute(DataType = "ID")]
        public string Id;
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class SignedInfoType
    {
        public CanonicalizationMethodType CanonicalizationMethod;

        public SignatureMethodType SignatureMethod;

        [XmlElement("Reference")]
        public ReferenceType[] Reference;

        [XmlAttribute(DataType = "ID")]
        public string Id;
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class CanonicalizationMethodType
    {
        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "anyURI")]
        public string Algorithm;
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class SignatureMethodType
    {
        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "anyURI")]
        public string Algorithm;
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class SignatureValueType
    {
        [XmlAttribute(DataType = "ID")]
        public string Id;

        [XmlText(DataType = "base64Binary")]
        public byte[] Value;
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class KeyInfoType
    {
        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "ID")]
        public string Id;
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class ObjectType
    {
        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "ID")]
        public string Id;

        [XmlAttribute]
        public string MimeType;

        [XmlAttribute(DataType = "anyURI")]
        public string Encoding;
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class TransformType
    {
        [XmlElement("XPath", typeof(string))]
        [XmlAnyElement]
        public object[] Items;

        [XmlAttribute(DataType = "anyURI")]
        public string Algorithm;
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class DigestMethodType
    {
        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "anyURI")]
        public string Algorithm;
    }
}
