namespace Intuit.Jalrato.Map.Features.Metrix.Transport
{
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://metrix.example/eventmanager/")]
    public class metrixEventSet {
        
        private int appConfigurationIDField;
        
        private bool appConfigurationIDFieldSpecified;
        
        private string eventPayloadField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int appConfigurationID {
            get {
                return this.appConfigurationIDField;
            }
            set {
                this.appConfigurationIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool appConfigurationIDSpecified {
            get {
                return this.appConfigurationIDFieldSpecified;
            }
            set {
                this.appConfigurationIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string eventPayload {
            get {
                return this.eventPayloadField;
            }
            set {
                this.eventPayloadField = value;
            }
        }
    }
}
