using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	[Serializable]
	[XmlInclude(typeof(CavStyledNode))]
	[XmlInclude(typeof(CavHyperNode))]
	[XmlInclude(typeof(CavParagraphNode))]
	[XmlInclude(typeof(CavTextNode))]
	[XmlType(Namespace = "http://cavview.example/Wte/CavView")]
	[XmlRoot(Namespace = "http://cavview.example/Wte/CavView", IsNullable = true)]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class CavNode
	{
		private CavNode[] childNodesField;
		private CavNodeType typeOfNodeField;

		public virtual void Accept(AbstractCavNodeVisitor visitor)
		{
			if(ChildNodes != null)
			{
				foreach(CavNode node in ChildNodes)
				{
					node.Accept(visitor);
				}
			}
		}

		public CavNode[] ChildNodes
		{
			get { return childNodesField; }
			set { childNodesField = value; }
		}

		public CavNodeType TypeOfNode
		{
			get { return typeOfNodeField; }
			set { typeOfNodeField = value; }
		}
	}
}
