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
	public class CavParagraphNode : CavStyledNode
	{
		public override void Accept(AbstractCavNodeVisitor visitor)
		{
			visitor.EnterParagraph(this);
			base.Accept(visitor);
			visitor.ExitParagraph(this);
		}
	}
}
