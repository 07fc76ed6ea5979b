using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    public class HtmlCavNodeVisitor : AbstractCavNodeVisitor
    {
        private StringBuilder myHtmlStyledText;
        public string HtmlStyledText
        {
            get { return myHtmlStyledText.ToString(); }
        }

        private List<string> myFontFamilies = new List<string>();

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
            myFontFamilies.Sort();
        }

        #region CavNodeVisitor Members

        public override void EnterHyper(Data.CavHyperNode hyperNode)
        {
            if (hyperNode != null)
            {
                myHtmlStyledText.Append("<a href=\"");
                myHtmlStyledText.Append(hyperNode.Destination);
                myHtmlStyledText.Append("\">");
            }
        }

        public override void ExitHyper(Data.CavHyperNode hyperNode)
        {
            if (hyperNode != null)
            {
                myHtmlStyledText.Append("</a>");
            }
        }

        public override void EnterParagraph(Data.CavParagraphNode paragraphNode)
        {
            if (paragraphNode != null)
            {
                myHtmlStyledText.Append("<p>");
            }
        }

        public override void ExitParagraph(Data.CavParagraphNode paragraphNode)
        {
            if (paragraphNode != null)
            {
                myHtmlStyledText.Append("</p>");
            }
        }

        public override void EnterStyle(Data.CavStyledNode styleNode)
        {
            if (styleNode != null && styleNode.HasStyle && styleNode.Style != null && styleNode.Style.CategoryList != null)
            {
                foreach (Data.CavStyleCategory style in styleNode.Style.CategoryList)
                {
                    switch (style.Category)
                    {
                        case Data.CavStyleCategoryType.FONT:
#pragma warning disable 612,618
                            EnterCavFontProperties((Data.CavFontProperties) style);
#pragma warning restore 612,618
                            break;
                        case Data.CavStyleCategoryType.BACKGROUND:
#pragma warning disable 612,618
                            EnterCavBackgroundProperties((Data.CavBackgroundProperties) style);
#pragma warning restore 612,618
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public override void ExitStyle(Data.CavStyledNode styleNode)
        {
            if (styleNode != null && styleNode.HasStyle && styleNode.Style != null && styleNode.Style.CategoryList != null)
            {
                for (int i = styleNode.Style.CategoryList.Length - 1; i >= 0; i--)
                {
                    Data.CavStyleCategory style = styleNode.Style.CategoryList[i];
                    switch (style.Category)
                    {
                        case Data.CavStyleCategoryType.FONT:
#pragma warning disable 612,618
                            ExitCavFontProperties((Data.CavFontProperties)style);
#pragma warning restore 612,618
                            break;
                        case Data.CavStyleCategoryType.BACKGROUND:
#pragma warning disable 612,618
                            ExitCavBackgroundProperties((Data.CavBackgroundProperties)style);
#pragma warning restore 612,618
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public override void EnterTextNode(Data.CavTextNode textNode)
        {
            if(textNode != null)
            {
                myHtmlStyledText.Append(textNode.Text);
            }
        }

        public override void ExitTextNode(Data.CavTextNode textNode) 
        {
        }

        #endregion

        #region CavStyleVisitor Members

        private void EnterCavFontProperties(Data.CavFontProperties font)
        {
            if (font != null)
            {
                StringBuilder italicBoldStyles = new StringBuilder("");
                myHtmlStyledText.Append(" <font ");
                foreach (Data.CavFontAttributeValuePair item in font.FontAttributeValues)
                {
                    switch(item.Attribute)
                    {
                        case Data.CavFontAttribute.COLOR:
                            myHtmlStyledText.AppendFormat("color=\"{0}\" ", item.Value);
                            break;

                        case Data.CavFontAttribute.FAMILY:
                            myHtmlStyledText.AppendFormat("face=\"{0}\" ", GetSingleFontFamily(item));
                            break;

                        case Data.CavFontAttribute.SIZE:
                            myHtmlStyledText.AppendFormat("size=\"{0}\" ", item.Value);
                            break;

                        case Data.CavFontAttribute.STYLE:
                            if (string.Compare(item.Value, "italic", true) == 0)
                            {
                                italicBoldStyles.Append("<i>");
                            }
                            break;
                        case Data.CavFontAttribute.WEIGHT:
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

        private void ExitCavFontProperties(Data.CavFontProperties font)
        {
            if (font != null)
            {
                for (int i = font.FontAttributeValues.Length - 1; i >= 0; i--)
                {
                    Data.CavFontAttributeValuePair item = font.FontAttributeValues[i];
                    switch (item.Attribute)
                    {
                        case Data.CavFontAttribute.STYLE:
                            if (string.Compare(item.Value, "italic", true) == 0)
                            {
                                myHtmlStyledText.Append("</i>");
                            }
                            break;
                        case Data.CavFontAttribute.WEIGHT:
                            if (string.Compare(item.Value, "bold", true) == 0)
                            {
                                myHtmlStyledText.Append("</b>");
                            }
                            break;
                        default:
                            break;
                    }
                }                

                myHtmlStyledText.Append("</font>");
            }
        }

        private void EnterCavBackgroundProperties(Data.CavBackgroundProperties background)
        {
            if (background.HasColor && background.Color != null)
            { 
                myHtmlStyledText.AppendFormat("<span style=\"Background-color:{0};\">", background.Color);
            }
        }

        private void ExitCavBackgroundProperties(Data.CavBackgroundProperties background)
        {
            if (background.HasColor && background.Color != null)
            {
                myHtmlStyledText.AppendFormat("</span>");
            }
        }

        #endregion

        private static string GetSingleFontFamily(Data.CavFontAttributeValuePair pair)
        {
            string family = "Arial";
            if (pair != null)
            {
                if (pair.Attribute != Data.CavFontAttribute.FAMILY)
                {
                    throw new ArgumentException("argument must be a 'FAMILY' attribute-value pair", nameof(pair));
                }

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
