/*
 * Renders a tree of Cav nodes as an HTML string while a traversal calls these Enter and Exit
 * overrides. Hyper nodes become anchors, paragraphs become p elements, text nodes add their text,
 * and style nodes add font, i, b and span markup. Each Exit method walks its style categories and
 * font attributes in reverse, so closing tags come out in the opposite order to the opening tags
 * and the elements nest correctly. All output goes into one StringBuilder that HtmlStyledText
 * reads. Nothing here clears the buffer, so one instance collects the output of every traversal
 * that uses it.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    public class HtmlCavNodeVisitor : AbstractCavNodeVisitor
    {
        /// <summary>
        /// Every Enter and Exit method appends to this one buffer, so the result depends on the
        /// order in which the traversal makes its calls.
        /// </summary>
        private StringBuilder myHtmlStyledText;
        public string HtmlStyledText
        {
            // Builds a new string from the buffer on each read, so it shows everything appended up
            // to that point.
            get { return myHtmlStyledText.ToString(); }
        }

        private List<string> myFontFamilies = new List<string>();

        /// <summary>
        /// Starts with an empty buffer and then asks System.Drawing for the font families installed
        /// on the machine.
        /// </summary>
        public HtmlCavNodeVisitor()
        {
            myHtmlStyledText = new StringBuilder("");

            // Collect the names of the installed font families
            System.Drawing.Text.InstalledFontCollection installedFonts = new System.Drawing.Text.InstalledFontCollection();

            System.Drawing.FontFamily[] families = installedFonts.Families;
            foreach (System.Drawing.FontFamily f in families)
            {
                myFontFamilies.Add(f.Name);
            }
            // The names are sorted with the default string comparer.
            myFontFamilies.Sort();
        }

        #region CavNodeVisitor Members

        /// <summary>
        /// The destination goes between the quotes exactly as given. Child content follows the
        /// opening tag, and ExitHyper adds the closing tag.
        /// </summary>
        public override void EnterHyper(CavHyperNode hyperNode)
        {
            if (hyperNode != null)
            {
                myHtmlStyledText.Append("<a href=\"");
                myHtmlStyledText.Append(hyperNode.Destination);
                myHtmlStyledText.Append("\">");
            }
        }

        public override void ExitHyper(CavHyperNode hyperNode)
        {
            if (hyperNode != null)
            {
                myHtmlStyledText.Append("</a>");
            }
        }

        public override void EnterParagraph(CavParagraphNode paragraphNode)
        {
            if (paragraphNode != null)
            {
                myHtmlStyledText.Append("<p>");
            }
        }

        public override void ExitParagraph(CavParagraphNode paragraphNode)
        {
            if (paragraphNode != null)
            {
                myHtmlStyledText.Append("</p>");
            }
        }

        /// <summary>
        /// Opens markup for each style category in list order. Only FONT and BACKGROUND produce
        /// output, and other categories are skipped. The cast assumes that a category's Category
        /// value matches its concrete type. For example, the list [FONT, BACKGROUND] produces the
        /// font markup followed by the span.
        /// </summary>
        public override void EnterStyle(CavStyledNode styleNode)
        {
            if (styleNode != null && styleNode.HasStyle && styleNode.Style != null && styleNode.Style.CategoryList != null)
            {
                foreach (CavStyleCategory style in styleNode.Style.CategoryList)
                {
                    switch (style.Category)
                    {
                        case CavStyleCategoryType.FONT:
#pragma warning disable 612,618
                            EnterCavFontProperties((CavFontProperties) style);
#pragma warning restore 612,618
                            break;
                        case CavStyleCategoryType.BACKGROUND:
#pragma warning disable 612,618
                            EnterCavBackgroundProperties((CavBackgroundProperties) style);
#pragma warning restore 612,618
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The guard matches EnterStyle, so a style node that opened markup also closes it. The
        /// reverse walk turns [FONT, BACKGROUND] into &lt;/span&gt; followed by the font closing
        /// tags, which mirrors the opening order.
        /// </summary>
        public override void ExitStyle(CavStyledNode styleNode)
        {
            if (styleNode != null && styleNode.HasStyle && styleNode.Style != null && styleNode.Style.CategoryList != null)
            {
                for (int i = styleNode.Style.CategoryList.Length - 1; i >= 0; i--)
                {
                    CavStyleCategory style = styleNode.Style.CategoryList[i];
                    switch (style.Category)
                    {
                        case CavStyleCategoryType.FONT:
#pragma warning disable 612,618
                            ExitCavFontProperties((CavFontProperties)style);
#pragma warning restore 612,618
                            break;
                        case CavStyleCategoryType.BACKGROUND:
#pragma warning disable 612,618
                            ExitCavBackgroundProperties((CavBackgroundProperties)style);
#pragma warning restore 612,618
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The text is appended as is, with nothing inserted around it.
        /// </summary>
        public override void EnterTextNode(CavTextNode textNode)
        {
            if(textNode != null)
            {
                myHtmlStyledText.Append(textNode.Text);
            }
        }

        /// <summary>
        /// Text nodes open no markup, so there is nothing to close here.
        /// </summary>
        public override void ExitTextNode(CavTextNode textNode) 
        {
        }

        #endregion

        #region CavStyleVisitor Members

        /// <summary>
        /// Writes " &lt;font ", then one attribute for each COLOR, FAMILY or SIZE pair, then "&gt;
        /// ". Any i and b tags are collected separately and appended after the font tag, so they
        /// sit inside it. For example, the pairs COLOR=red, WEIGHT=Bold, STYLE=Italic produce `
        /// &lt;font color="red" &gt; &lt;b&gt;&lt;i&gt;`.
        /// </summary>
        private void EnterCavFontProperties(CavFontProperties font)
        {
            if (font != null)
            {
                // Collecting the tags here keeps them out of the attribute list of the font tag
                // that is still open.
                StringBuilder italicBoldStyles = new StringBuilder("");
                myHtmlStyledText.Append(" <font ");
                foreach (CavFontAttributeValuePair item in font.FontAttributeValues)
                {
                    switch(item.Attribute)
                    {
                        case CavFontAttribute.COLOR:
                            myHtmlStyledText.AppendFormat("color=\"{0}\" ", item.Value);
                            break;

                        case CavFontAttribute.FAMILY:
                            myHtmlStyledText.AppendFormat("face=\"{0}\" ", GetSingleFontFamily(item));
                            break;

                        case CavFontAttribute.SIZE:
                            myHtmlStyledText.AppendFormat("size=\"{0}\" ", item.Value);
                            break;

                        case CavFontAttribute.STYLE:
                            // The comparison ignores case, so "Italic" matches while "oblique" and
                            // other values add nothing.
                            if (string.Compare(item.Value, "italic", true) == 0)
                            {
                                italicBoldStyles.Append("<i>");
                            }
                            break;
                        case CavFontAttribute.WEIGHT:
                            if (string.Compare(item.Value, "bold", true) == 0)
                            {
                                italicBoldStyles.Append("<b>");
                            }
                            break;
                        default:
                            break;
                    }
                }
                myHtmlStyledText.Append("> ");

                myHtmlStyledText.Append(italicBoldStyles);
            }
        }

        /// <summary>
        /// Walks the pairs from last to first, so the earlier example closes as
        /// &lt;/i&gt;&lt;/b&gt;&lt;/font&gt;, in mirror order of the opening tags.
        /// </summary>
        private void ExitCavFontProperties(CavFontProperties font)
        {
            if (font != null)
            {
                for (int i = font.FontAttributeValues.Length - 1; i >= 0; i--)
                {
                    CavFontAttributeValuePair item = font.FontAttributeValues[i];
                    switch (item.Attribute)
                    {
                        case CavFontAttribute.STYLE:
                            if (string.Compare(item.Value, "italic", true) == 0)
                            {
                                myHtmlStyledText.Append("</i>");
                            }
                            break;
                        case CavFontAttribute.WEIGHT:
                            if (string.Compare(item.Value, "bold", true) == 0)
                            {
                                myHtmlStyledText.Append("</b>");
                            }
                            break;
                        default:
                            break;
                    }
                }                

                // The font tag is always closed, because EnterCavFontProperties always opens one
                // for a non-null font, even when it has no attributes.
                myHtmlStyledText.Append("</font>");
            }
        }

        /// <summary>
        /// A span is written only when HasColor is true and Color is not null.
        /// ExitCavBackgroundProperties uses the same test, so each span that is opened is also
        /// closed.
        /// </summary>
        private void EnterCavBackgroundProperties(CavBackgroundProperties background)
        {
            if (background.HasColor && background.Color != null)
            { 
                myHtmlStyledText.AppendFormat("<span style=\"Background-color:{0};\">", background.Color);
            }
        }

        private void ExitCavBackgroundProperties(CavBackgroundProperties background)
        {
            if (background.HasColor && background.Color != null)
            {
                myHtmlStyledText.AppendFormat("</span>");
            }
        }

        #endregion

        /// <summary>
        /// Returns the first comma-separated entry of the value as it stands, without trimming. For
        /// example, "Verdana, sans-serif" gives "Verdana". A null pair gives "Arial", and a pair
        /// for any attribute other than FAMILY throws ArgumentException.
        /// </summary>
        private static string GetSingleFontFamily(CavFontAttributeValuePair pair)
        {
            string family = "Arial";
            if (pair != null)
            {
                if (pair.Attribute != CavFontAttribute.FAMILY)
                {
                    throw new ArgumentException("argument must be a 'FAMILY' attribute-value pair", nameof(pair));
                }

                // Split always returns at least one element, so an empty value gives an empty
                // family name rather than the "Arial" default.
                string[] fonts = pair.Value.Split(new char[] { ',' });
                if (fonts.Length > 0)
                {
                    family = fonts[0];
                }
            }
            return family;
        }
    }
}
