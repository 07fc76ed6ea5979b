using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable()]
	[XmlType(Namespace = "http://cavview.example/Wte/CavView")]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class CavOption
	{
		private CavStyledNode styledDisplayTextField;
		private CavStyledNode styledLongDisplayTextField;
		private string valueField;
		private string addressField;

		[XmlElement(IsNullable = true)]
		public CavStyledNode StyledDisplayText
		{
			get { return styledDisplayTextField; }
			set { styledDisplayTextField = value; }
		}

		[XmlElement(IsNullable = true)]
		public CavStyledNode StyledLongDisplayText
		{
			get { return styledLongDisplayTextField; }
			set { styledLongDisplayTextField = value; }
		}

		public string Value
		{
			get { return valueField; }
			set { valueField = value; }
		}

		[XmlElement(IsNullable = true)]
		public string Address
		{
			get { return addressField; }
			set { addressField = value; }
		}
	}
}
