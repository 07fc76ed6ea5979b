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
	public class CavBounds
	{
		private int leftField;
		private int topField;
		private int heightField;
		private int widthField;

		public int Left
		{
			get { return leftField; }
			set { leftField = value; }
		}

		public int Top
		{
			get { return topField; }
			set { topField = value; }
		}

		public int Height
		{
			get { return heightField; }
			set { heightField = value; }
		}

		public int Width
		{
			get { return widthField; }
			set { widthField = value; }
		}
	}
}
