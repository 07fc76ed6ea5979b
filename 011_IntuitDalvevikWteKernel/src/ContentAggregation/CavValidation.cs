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
	public class CavValidation
	{
		private string maskField;
		private string regexField;
		private int? maxLengthField;
		private bool maxLengthFieldSpecified;
		private string invalidValueMessageField;

		[XmlElement(IsNullable = true)]
		public string Mask
		{
			get { return maskField; }
			set { maskField = value; }
		}

		[XmlElement(IsNullable = true)]
		public string Regex
		{
			get { return regexField; }
			set { regexField = value; }
		}

		[XmlElement(IsNullable = true)]
		public int? MaxLength
		{
			get { return maxLengthField; }
			set { maxLengthField = value; }
		}

		[XmlIgnore]
		public bool MaxLengthSpecified
		{
			get { return maxLengthFieldSpecified; }
			set { maxLengthFieldSpecified = value; }
		}

		[XmlElement(IsNullable = true)]
		public string InvalidValueMessage
		{
			get { return invalidValueMessageField; }
			set { invalidValueMessageField = value; }
		}
	}
}
