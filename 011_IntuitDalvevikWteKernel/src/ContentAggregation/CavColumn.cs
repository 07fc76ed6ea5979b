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
	public class CavColumn
	{
		private WidthType sizeTypeField;
		private int widthField;

		public WidthType SizeType
		{
			get { return sizeTypeField; }
			set { sizeTypeField = value; }
		}

		public int Width
		{
			get { return widthField; }
			set { widthField = value; }
		}
	}
}
