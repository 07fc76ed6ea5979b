/*
 * XML message bodies for the cloud return store's list, save and delete calls. Each root element
 * sits in the taxreturn namespace, while every child element is written unqualified.
 * TaxReturnDataStoreRequestBuilder fills a request and serializes it with XmlSerializer into the
 * payload string that goes out. The replies carry back the store's document information.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel.CFPTaxReturnService
{
    /// <summary>
    /// Asks for the returns of the signed-in user.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://cfp.intuit.com/service/taxreturn")]
    [XmlRoot(Namespace = "http://cfp.intuit.com/service/taxreturn", IsNullable = false)]
    public partial class ListReturnsRequest : RequestMessage
    {
        /// <summary>
        /// Written without a namespace prefix, like every child element here. The builder always
        /// sets it to DataStoreConstants.DefaultAppID.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AppId applicationId { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://cfp.intuit.com/service/taxreturn")]
    [XmlRoot(Namespace = "http://cfp.intuit.com/service/taxreturn", IsNullable = false)]
    public partial class ListReturnsResponse : ResponseMessage
    {
        /// <summary>
        /// Each item is written as its own documentInformation element directly under the root,
        /// with no wrapping list element, so a reply listing three returns holds three sibling
        /// elements.
        /// </summary>
        [XmlElement("documentInformation", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public List<DocumentInformation> documentInformationList { get; set; }
    }

    /// <summary>
    /// Saves a return; a version to skip lets the client overwrite a conflicting cloud copy.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://cfp.intuit.com/service/taxreturn")]
    [XmlRoot(Namespace = "http://cfp.intuit.com/service/taxreturn", IsNullable = false)]
    public partial class PutReturnRequest : RequestMessage
    {
        /// <summary>
        /// Built from the document's TaxReturnInfo by DataStoreUtils.ConvertToDocumentInformation.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DocumentInformation documentInformation { get; set; }

        /// <summary>
        /// The return's TaxML as UTF-8 bytes, sent base64-encoded in the XML. A null TaxML becomes
        /// a zero-length array, so the element is still written, only empty.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "base64Binary")]
        public byte[] document { get; set; }

        /// <summary>
        /// The builder turns an empty string into null, and XmlSerializer leaves a null string out
        /// entirely. So no skipVersion element is sent unless a version is given.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string skipVersion { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://cfp.intuit.com/service/taxreturn")]
    [XmlRoot(Namespace = "http://cfp.intuit.com/service/taxreturn", IsNullable = false)]
    public partial class PutReturnResponse : ResponseMessage
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DocumentInformation documentInformation { get; set; }
    }

    /// <summary>
    /// A refused save, with the cloud copy that stood in the way.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://cfp.intuit.com/service/taxreturn")]
    [XmlRoot(Namespace = "http://cfp.intuit.com/service/taxreturn", IsNullable = false)]
    public partial class PutReturnErrorResponse : ErrorResponse
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DocumentInformation documentInformation { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://cfp.intuit.com/service/taxreturn")]
    [XmlRoot(Namespace = "http://cfp.intuit.com/service/taxreturn", IsNullable = false)]
    public partial class DeleteReturnRequest : RequestMessage
    {
        /// <summary>
        /// The return key, which the builder passes through unchanged.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string taxDocumentId { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://cfp.intuit.com/service/taxreturn")]
    [XmlRoot(Namespace = "http://cfp.intuit.com/service/taxreturn", IsNullable = false)]
    public partial class DeleteReturnResponse : ResponseMessage
    {
    }
}
