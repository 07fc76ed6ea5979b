using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable()]
	[XmlType(Namespace = "http://cavview.example/Wte/CavView")]
	[XmlRoot(Namespace = "http://cavview.example/Wte/CavView", IsNullable = true)]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class CavFontProperties : CavFont
	{
		private CavFontAttributeValuePair[] fontAttributeValuesField;

		public CavFontAttributeValuePair[] FontAttributeValues
		{
			get { return fontAttributeValuesField; }
			set { fontAttributeValuesField = value; }
		}
	}
}
