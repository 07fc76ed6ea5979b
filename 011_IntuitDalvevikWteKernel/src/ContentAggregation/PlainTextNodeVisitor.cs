/*
 * Flattens a Cav node tree into plain text. Hyper nodes contribute their destination, each
 * paragraph adds a newline before its content, and text nodes add their text. Every other callback
 * keeps the base class behaviour. Output accumulates in one buffer across traversals.
 */
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    public class PlainTextNodeVisitor : AbstractCavNodeVisitor
    {
        private StringBuilder myText = new StringBuilder();
        public string Text
        {
            get { return myText.ToString(); }
        }

        #region CavNodeVisitor Members

        public override void EnterHyper(CavHyperNode hyperNode)
        {
            if (hyperNode != null)
            {
                myText.Append( hyperNode.Destination );
            }
        }

        public override void EnterParagraph(CavParagraphNode paragraphNode)
        {
            if (paragraphNode != null)
            {
                myText.Append("\n");
            }
        }

        public override void EnterTextNode(CavTextNode textNode)
        {
            if (textNode != null)
            {
                myText.Append(textNode.Text);
            }
        }

        #endregion
    }
}
