using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable()]
	[XmlInclude(typeof(CavHyperNode))]
	[XmlInclude(typeof(CavParagraphNode))]
	[XmlType(Namespace = "http://cavview.example/Wte/CavView")]
	[XmlRoot(Namespace = "http://cavview.example/Wte/CavView", IsNullable = true)]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class CavStyledNode : CavNode
	{
		private bool hasStyleField;
		private CavStyle styleField;
		private string styleClassField;

		public override void Accept(AbstractCavNodeVisitor visitor)
		{
			visitor.EnterStyle(this);
			base.Accept(visitor);
			visitor.ExitStyle(this);
		}

		public bool HasStyle
		{
			get { return hasStyleField; }
			set { hasStyleField = value; }
		}

		public CavStyle Style
		{
			get { return styleField; }
			set { styleField = value; }
		}

		public string StyleClass
		{
			get { return styleClassField; }
			set { styleClassField = value; }
		}
	}
}
