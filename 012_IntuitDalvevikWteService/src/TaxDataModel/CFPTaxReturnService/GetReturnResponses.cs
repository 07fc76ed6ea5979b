using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel.CFPTaxReturnService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://cfp.intuit.com/service/taxreturn")]
    [XmlRoot(Namespace="http://cfp.intuit.com/service/taxreturn", IsNullable=false)]
    public partial class GetReturnResponse : ResponseMessage {
        
        private DocumentInformation documentInformationField;
        
        private byte[] documentField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DocumentInformation documentInformation {
            get {
                return this.documentInformationField;
            }
            set {
                this.documentInformationField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary")]
        public byte[] document {
            get {
                return this.documentField;
            }
            set {
                this.documentField = value;
            }
        }
    }
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://cfp.intuit.com/service/taxreturn")]
    public partial class DocumentInformation {
        
        private string keyField;
        
        private FormatEnum formatField;
        
        private bool formatFieldSpecified;
        
        private string nameField;
        
        private string taxYearField;
        
        private AppSku appSkuField;
        
        private bool appSkuFieldSpecified;
        
        private AppId applicationIdField;
        
        private bool applicationIdFieldSpecified;
        
        private System.DateTime versionField;
        
        private bool versionFieldSpecified;
        
        private string deviceIdField;
        
        private string deviceNameField;
        
        private System.DateTime baseVersionTimestampField;
        
        private bool baseVersionTimestampFieldSpecified;
        
        private System.DateTime lastUserUpdateField;
        
        private bool lastUserUpdateFieldSpecified;
        
        private string toolIdField;
        
        private FormSetId formSetIdField;
        
        private bool formSetIdFieldSpecified;
        
        private DocumentSaveType saveTypeField;
        
        private bool saveTypeFieldSpecified;
        
        private string sourceDocumentIdField;
        
        private System.DateTime sourceDocumentVersionField;
        
        private bool sourceDocumentVersionFieldSpecified;

        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }

        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FormatEnum format {
            get {
                return this.formatField;
            }
            set {
                this.formatField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool formatSpecified {
            get {
                return this.formatFieldSpecified;
            }
            set {
                this.formatFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string taxYear {
            get {
                return this.taxYearField;
            }
            set {
                this.taxYearField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AppSku appSku {
            get {
                return this.appSkuField;
            }
            set {
                this.appSkuField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool appSkuSpecified {
            get {
                return this.appSkuFieldSpecified;
            }
            set {
                this.appSkuFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AppId applicationId {
            get {
                return this.applicationIdField;
            }
            set {
                this.applicationIdField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool applicationIdSpecified {
            get {
                return this.applicationIdFieldSpecified;
            }
            set {
                this.applicationIdFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool versionSpecified {
            get {
                return this.versionFieldSpecified;
            }
            set {
                this.versionFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string deviceId {
            get {
                return this.deviceIdField;
            }
            set {
                this.deviceIdField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string deviceName {
            get {
                return this.deviceNameField;
            }
            set {
                this.deviceNameField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime baseVersionTimestamp {
            get {
                return this.baseVersionTimestampField;
            }
            set {
                this.baseVersionTimestampField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool baseVersionTimestampSpecified {
            get {
                return this.baseVersionTimestampFieldSpecified;
            }
            set {
                this.baseVersionTimestampFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime lastUserUpdate {
            get {
                return this.lastUserUpdateField;
            }
            set {
                this.lastUserUpdateField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool lastUserUpdateSpecified {
            get {
                return this.lastUserUpdateFieldSpecified;
            }
            set {
                this.lastUserUpdateFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toolId {
            get {
                return this.toolIdField;
            }
            set {
                this.toolIdField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FormSetId formSetId {
            get {
                return this.formSetIdField;
            }
            set {
                this.formSetIdField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool formSetIdSpecified {
            get {
                return this.formSetIdFieldSpecified;
            }
            set {
                this.formSetIdFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DocumentSaveType saveType {
            get {
                return this.saveTypeField;
            }
            set {
                this.saveTypeField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool saveTypeSpecified {
            get {
                return this.saveTypeFieldSpecified;
            }
            set {
                this.saveTypeFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sourceDocumentId {
            get {
                return this.sourceDocumentIdField;
            }
            set {
                this.sourceDocumentIdField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime sourceDocumentVersion {
            get {
                return this.sourceDocumentVersionField;
            }
            set {
                this.sourceDocumentVersionField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool sourceDocumentVersionSpecified {
            get {
                return this.sourceDocumentVersionFieldSpecified;
            }
            set {
                this.sourceDocumentVersionFieldSpecified = value;
            }
        }
    }
}
