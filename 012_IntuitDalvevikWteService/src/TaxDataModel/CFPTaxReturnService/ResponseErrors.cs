using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel.CFPTaxReturnService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://cfp.intuit.com/base")]
    [XmlRoot(Namespace="http://cfp.intuit.com/base", IsNullable=false)]
    public partial class ErrorResponse : ResponseMessage {
        
        private ErrorStatus errorStatusField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ErrorStatus errorStatus {
            get {
                return this.errorStatusField;
            }
            set {
                this.errorStatusField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://cfp.intuit.com/base")]
    public partial class ErrorStatus {
        
        private string scopeField;
        
        private int codeField;
        
        private string nameField;
        
        private string descriptionField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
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
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [XmlIncludeAttribute(typeof(RequestMessage))]
    [XmlIncludeAttribute(typeof(ResponseMessage))]
    [XmlIncludeAttribute(typeof(ErrorResponse))]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://cfp.intuit.com/base")]
    public abstract partial class Message {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://cfp.intuit.com/base")]
    public abstract partial class RequestMessage : Message {
        
        private string sessionTokenField;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sessionToken {
            get {
                return this.sessionTokenField;
            }
            set {
                this.sessionTokenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [XmlIncludeAttribute(typeof(ErrorResponse))]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://cfp.intuit.com/base")]
    public abstract partial class ResponseMessage : Message {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://cfp.intuit.com/service/taxreturn")]
    [XmlRoot(Namespace="http://cfp.intuit.com/service/taxreturn", IsNullable=false)]
    public partial class GetReturnRequest : RequestMessage {
        
        private string documentOwnerIdField;
        
        private string taxDocumentIdField;
        
        private System.DateTime versionField;
        
        private bool versionFieldSpecified;
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string documentOwnerId {
            get {
                return this.documentOwnerIdField;
            }
            set {
                this.documentOwnerIdField = value;
            }
        }
        
        [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string taxDocumentId {
            get {
                return this.taxDocumentIdField;
            }
            set {
                this.taxDocumentIdField = value;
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
    }
}
