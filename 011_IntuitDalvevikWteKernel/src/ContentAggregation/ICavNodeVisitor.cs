/*
 * Visitor contract for a tree of content-aggregation nodes. Each of the four node kinds has a
 * paired Enter and Exit callback, so an implementation can keep per-node state between the two
 * calls.
 */
namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    public interface ICavNodeVisitor
    {
        void EnterHyper(CavHyperNode hyperNode);

        void EnterParagraph(CavParagraphNode paragraphNode);

        void EnterStyle(CavStyledNode styleNode);

        void EnterTextNode(CavTextNode textNode);

        void ExitHyper(CavHyperNode hyperNode);

        void ExitParagraph(CavParagraphNode paragraphNode);

        void ExitStyle(CavStyledNode styleNode);

        void ExitTextNode(CavTextNode textNode);
    }
}
