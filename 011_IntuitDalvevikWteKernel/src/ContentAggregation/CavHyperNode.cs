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
	public class CavHyperNode : CavStyledNode
	{
		private string destinationField;
		private CavHyperDestinationType destinationTypeField;

		public override void Accept(AbstractCavNodeVisitor visitor)
		{
			visitor.EnterHyper(this);
			base.Accept(visitor);
			visitor.ExitHyper(this);
		}

		public string Destination
		{
			get { return destinationField; }
			set { destinationField = value; }
		}

		public CavHyperDestinationType DestinationType
		{
			get { return destinationTypeField; }
			set { destinationTypeField = value; }
		}
	}
}
