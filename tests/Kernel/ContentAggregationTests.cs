/*
 * Builds a small content tree and renders it with two visitors, one producing HTML and one plain
 * text, and checks the exact output of each. The tree is built anew for each visitor, and each
 * visitor collects its output in a property that is read after Accept returns.
 */
using Intuit.Dalvevik.Wte.Kernel.ContentAggregation;
using Xunit;

namespace Tests.Kernel
{
    public class ContentAggregationTests
    {
        // Bold red root, one paragraph holding text and a link.
        private static CavNode Tree()
        {
            // One font category holding colour and weight. The HTML output shows colour as a font
            // tag outside the bold tag.
            var font = new CavFontProperties
            {
                Category = CavStyleCategoryType.FONT,
                FontAttributeValues = new[]
                {
                    new CavFontAttributeValuePair { Attribute = CavFontAttribute.COLOR, Value = "red" },
                    new CavFontAttributeValuePair { Attribute = CavFontAttribute.WEIGHT, Value = "bold" },
                },
            };
            var link = new CavHyperNode { Destination = "help.htm", ChildNodes = new CavNode[] { new CavTextNode { Text = "help" } } };
            var paragraph = new CavParagraphNode { ChildNodes = new CavNode[] { new CavTextNode { Text = "See " }, link } };
            // The styled root carries the font category as its only style and wraps the paragraph.
            return new CavStyledNode { HasStyle = true, Style = new CavStyle { CategoryList = new CavStyleCategory[] { font } }, ChildNodes = new CavNode[] { paragraph } };
        }

        [Fact]
        public void ContentTreeRendersToHtmlAndPlainText()
        {
            var html = new HtmlCavNodeVisitor();
            Tree().Accept(html);
            // The font tag opens with a leading space and a space before its closing bracket, then
            // b wraps the paragraph. Tags close in reverse order.
            Assert.Equal(" <font color=\"red\" > <b><p>See <a href=\"help.htm\">help</a></p></b></font>", html.HtmlStyledText);

            var plain = new PlainTextNodeVisitor();
            Tree().Accept(plain);
            // The paragraph begins with a newline, and the link's destination is written before
            // its text: "See " + "help.htm" + "help".
            Assert.Equal("\nSee help.htmhelp", plain.Text);
        }
    }
}
