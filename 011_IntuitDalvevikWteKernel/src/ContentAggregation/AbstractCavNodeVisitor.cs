using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
	/// <summary>
	/// The abstract CAV Node visitor is the root of the visitor pattern for the CAV tree.  This visitor has methods
	/// to be called for each type of node: Hyper link node, paragraph node, style node and text node.
	/// </summary>
	public abstract class AbstractCavNodeVisitor : ICavNodeVisitor
	{
		/// <summary>
		/// Every method is empty, so a subclass overrides only the nodes it cares about. Enter is
		/// called before a node's children are visited and Exit after them, so state pushed in
		/// Enter can be popped in Exit.
		/// </summary>
		public virtual void EnterHyper(CavHyperNode hyperNode)
		{
		}

		public virtual void EnterParagraph(CavParagraphNode paragraphNode)
		{
		}

		public virtual void EnterStyle(CavStyledNode styleNode)
		{
		}

		public virtual void EnterTextNode(CavTextNode textNode)
		{
		}

		public virtual void ExitHyper(CavHyperNode hyperNode)
		{
		}

		public virtual void ExitParagraph(CavParagraphNode paragraphNode)
		{
		}

		public virtual void ExitStyle(CavStyledNode styleNode)
		{
		}

		public virtual void ExitTextNode(CavTextNode textNode)
		{
		}
	}
}
