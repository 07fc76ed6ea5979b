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
	public class CavTextNode : CavNode
	{
		private string textField;

		public override void Accept(AbstractCavNodeVisitor visitor)
		{
			visitor.EnterTextNode(this);
			base.Accept(visitor);
			visitor.ExitTextNode(this);
		}

		public string Text
		{
			get { return textField; }
			set { textField = value; }
		}
	}
}
