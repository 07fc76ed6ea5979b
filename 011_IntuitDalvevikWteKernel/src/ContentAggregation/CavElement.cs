using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable()]
	[XmlInclude(typeof(Intuit.Dalvevik.Wte.Kernel.ContentAggregation.CavView))]
	[XmlInclude(typeof(Intuit.Dalvevik.Wte.Kernel.ContentAggregation.CavControl))]
	[XmlInclude(typeof(Intuit.Dalvevik.Wte.Kernel.ContentAggregation.CavSubView))]
	[XmlType(Namespace = "http://cavview.example/Wte/CavView")]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public abstract class CavElement
	{
		private string templateNameField;
		private string templateTypeField;
		private string nameField;
		private bool visibleField;
		private string idField;

		public string TemplateName
		{
			get { return templateNameField; }
			set { templateNameField = value; }
		}

		public string TemplateType
		{
			get { return templateTypeField; }
			set { templateTypeField = value; }
		}

		[XmlElement(IsNullable = true)]
		public string Name
		{
			get { return nameField; }
			set { nameField = value; }
		}

		public bool Visible
		{
			get { return visibleField; }
			set { visibleField = value; }
		}

		[XmlAttribute]
		public string Id
		{
			get { return idField; }
			set { idField = value; }
		}
	}
}
