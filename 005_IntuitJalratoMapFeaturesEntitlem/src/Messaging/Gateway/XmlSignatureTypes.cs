using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway
{
    /// <summary>
    /// The XML-signature (xmldsig) element that signs a gateway message. The signature itself is
    /// checked on the XML document (see EntitlementClient.Common.Utilities.Signature); these types carry it through
    /// the message classes.
    /// </summary>
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [XmlRoot("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#", IsNullable = false)]
    [ComVisible(false)]
    public class SignatureType
    {
        /// <summary>
        /// SignedInfo, SignatureValue, KeyInfo and Object, kept as they came.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Items;

        [XmlAttribute(DataType = "ID")]
        public string Id;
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
