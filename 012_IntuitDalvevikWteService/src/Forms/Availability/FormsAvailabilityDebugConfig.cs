using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace Intuit.Dalvevik.Wte.Service.Forms.Availability
{
	/// <remarks/>
	[GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(AnonymousType=true, Namespace="http://Intuit.Dalvevik.Wte.Service.Forms.Availability/NonFinalFormsDebugConfigurat" +
		"ion.xsd")]
	[XmlRootAttribute(Namespace="http://Intuit.Dalvevik.Wte.Service.Forms.Availability/NonFinalFormsDebugConfigurat" +
		"ion.xsd", IsNullable=false)]
	public partial class NonFinalFormsDebugConfiguration
    {
		
		private NonFinalFormItem[] formsField;

        /// <remarks/>
		[XmlElementAttribute("forms")]
		public NonFinalFormItem[] forms
        {
			get
            {
				return this.formsField;
			}
			set
            {
				this.formsField = value;
			}
		}
	}

	/// <remarks/>
	[GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(Namespace="http://Intuit.Dalvevik.Wte.Service.Forms.Availability/NonFinalFormsDebugConfigurat" +
		"ion.xsd")]
	public partial class NonFinalFormItem
    {
		
		private string formsetidField;
		
		private string typeField;
		
		private string formidField;

        /// <remarks/>
		[XmlAttributeAttribute()]
		public string formsetid
        {
			get
            {
				return this.formsetidField;
			}
			set
            {
				this.formsetidField = value;
			}
		}
		
		/// <remarks/>
		[XmlAttributeAttribute()]
		public string type
        {
			get
            {
				return this.typeField;
			}
			set
            {
				this.typeField = value;
			}
		}
		
		/// <remarks/>
		[XmlAttributeAttribute()]
		public string formid
        {
			get
            {
				return this.formidField;
			}
			set
            {
				this.formidField = value;
			}
		}
	}
}
