/*
 * Converts HTML into XAML text in one forward pass. HtmlLexer cuts the input into text,
 * opening-tag, closing-tag and comment tokens, and ConvertHtmlToXaml hands each text or tag token
 * to XamlWriter, which appends XAML to a buffer while a stack tracks the elements still open.
 * Inline content outside a paragraph gets one opened for it, block tags close the current
 * paragraph first, and closing tags pop back to their matching element; Finish closes whatever is
 * left. Each text run is also appended to the shared runList, which nothing here clears, so it
 * grows across conversions.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace HTMLConverter
{
    /// <summary>
    /// Turns the HTML of the help pages into the blocks of a XAML FlowDocument: paragraphs, headings,
    /// lists, line breaks, bold/italic/underline runs and hyperlinks (an absolute web address as
    /// NavigateUri, any other target, such as the product's "HyperTo..." links, as Tag). Elements it
    /// does not know are dropped with their text kept, or, for cross-reference help, kept as they are.
    /// </summary>
    public static class HtmlToXamlConverter
    {
        /// <summary>
        /// The texts of the runs written by the last conversion; the caller clears it.
        /// </summary>
        public static readonly List<string> runList = new List<string>();

        /// <summary>
        /// These tags start a new block, so each closes any open paragraph before it opens. All but
        /// the list tags become a Paragraph, and the headings h1 to h6 become a bold one.
        /// </summary>
        private static readonly HashSet<string> Blocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "ul", "ol", "li", "table", "tr", "blockquote", "center", "pre"
        };

        /// <summary>
        /// Inline tags and the XAML element each becomes, matched ignoring case like Blocks.
        /// </summary>
        private static readonly Dictionary<string, string> Spans = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "b", "Bold" }, { "strong", "Bold" }, { "i", "Italic" }, { "em", "Italic" }, { "u", "Underline" }, { "span", "Span" }, { "font", "Span" }
        };

        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument, bool isXref)
        {
            var writer = new XamlWriter(isXref);
            // Null input is read as empty and yields no content, only the wrapper when
            // asFlowDocument is set.
            var lexer = new HtmlLexer(htmlString ?? string.Empty);
            HtmlTokenType token;
            // Comment tokens, including <!DOCTYPE ...>, match no branch below and are skipped.
            while ((token = lexer.Next()) != HtmlTokenType.EOF)
            {
                if (token == HtmlTokenType.Text)
                {
                    writer.Text(lexer.Value);
                }
                else if (token == HtmlTokenType.OpeningTagStart)
                {
                    // The lowercased name drives matching, while the name as written is kept for
                    // elements copied through in cross-reference mode.
                    writer.Open(lexer.Value.ToLowerInvariant(), lexer.Value, lexer.Attributes, lexer.IsEmpty);
                }
                else if (token == HtmlTokenType.ClosingTagStart)
                {
                    writer.Close(lexer.Value.ToLowerInvariant());
                }
            }

            // Elements still open at the end, such as an unclosed <b> or an implied paragraph, are
            // closed here so the XAML stays balanced.
            string xaml = writer.Finish();
            return asFlowDocument
                ? "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" + xaml + "</FlowDocument>"
                : xaml;
        }

        private static string Escape(string text)
        {
            // SecurityElement.Escape replaces <, >, &, " and ' with entities, so text and
            // attribute values stay inside their quoted XAML attribute.
            return System.Security.SecurityElement.Escape(text);
        }

        /// <summary>
        /// Writes the XAML, opening a paragraph for inline content that stands at block level.
        /// </summary>
        private sealed class XamlWriter
        {
            private readonly StringBuilder myXaml = new StringBuilder();
            /// <summary>
            /// Holds the element names of what is open, innermost on top; every Push and Pop also
            /// writes the matching start or end tag.
            /// </summary>
            private readonly Stack<string> myOpen = new Stack<string>();
            private readonly bool myIsXref;

            public XamlWriter(bool isXref)
            {
                myIsXref = isXref;
            }

            private bool InParagraph
            {
                // Searches the whole stack, so text inside a Bold inside a Paragraph still counts
                // as being in a paragraph.
                get { return myOpen.Contains("Paragraph"); }
            }

            public void Text(string text)
            {
                // Entities are decoded here and the text is escaped again when written; for
                // example, "a &amp; b" is stored in runList as "a & b" and written as "a &amp; b".
                text = WebUtility.HtmlDecode(text);
                // Whitespace-only text outside a paragraph, such as the newline between </p> and
                // <p>, is dropped rather than opening an empty paragraph.
                if (text.Trim().Length == 0 && !InParagraph)
                {
                    return;
                }

                EnsureParagraph();
                runList.Add(text);
                myXaml.Append("<Run Text=\"").Append(Escape(text)).Append("\" />");
            }

            public void Open(string tag, string originalName, IDictionary<string, string> attributes, bool empty)
            {
                if (tag == "br")
                {
                    EnsureParagraph();
                    myXaml.Append("<LineBreak />");
                    return;
                }

                if (Blocks.Contains(tag))
                {
                    // Popping down through the open paragraph also closes any inline elements
                    // opened inside it.
                    CloseParagraph();
                    if (tag == "ul" || tag == "ol")
                    {
                        Push("List", tag == "ol" ? " MarkerStyle=\"Decimal\"" : string.Empty);
                    }
                    else if (tag == "li")
                    {
                        Push("ListItem", string.Empty);
                    }
                    else
                    {
                        // Only h1 to h6 match here, since those are the only two-letter tags in
                        // Blocks that start with 'h'.
                        Push("Paragraph", tag.Length == 2 && tag[0] == 'h' ? " FontWeight=\"Bold\"" : string.Empty);
                    }

                    // A self-closed block such as <p/> is closed at once, leaving an empty
                    // element.
                    if (empty)
                    {
                        Close(tag);
                    }

                    return;
                }

                string span;
                if (Spans.TryGetValue(tag, out span) || tag == "a")
                {
                    EnsureParagraph();
                    // An anchor becomes a Hyperlink carrying its name and target, while other
                    // inline tags carry no attributes.
                    Push(tag == "a" ? "Hyperlink" : span, tag == "a" ? LinkAttributes(attributes) : string.Empty);
                    if (empty)
                    {
                        Pop();
                    }

                    return;
                }

                // Without cross-reference mode, any other tag, including img, writes nothing, but
                // its text still flows through Text. In that mode, img, html, body and head are
                // still skipped.
                if (myIsXref && tag != "img" && tag != "html" && tag != "body" && tag != "head")
                {
                    // cross-reference help keeps its own elements (CrossReference and the like)
                    var element = new StringBuilder(originalName);
                    foreach (KeyValuePair<string, string> attribute in attributes)
                    {
                        element.Append(' ').Append(attribute.Key).Append("=\"").Append(Escape(attribute.Value)).Append('"');
                    }

                    myXaml.Append('<').Append(element).Append(empty ? " />" : ">");
                    if (!empty)
                    {
                        // Pushed under its written name so Close can find it by a case-insensitive
                        // search.
                        myOpen.Push(originalName);
                    }
                }
            }

            /// <summary>
            /// Maps the closing tag to the element its opening pushed; a closing tag whose element
            /// is not open, such as a stray &lt;/b&gt;, is ignored.
            /// </summary>
            public void Close(string tag)
            {
                string element;
                if (tag == "ul" || tag == "ol")
                {
                    element = "List";
                }
                else if (tag == "li")
                {
                    element = "ListItem";
                }
                else if (tag == "a")
                {
                    element = "Hyperlink";
                }
                else if (Blocks.Contains(tag))
                {
                    element = "Paragraph";
                }
                else if (!Spans.TryGetValue(tag, out element))
                {
                    element = null;
                    // Tags outside both sets are looked up among the open elements, which is how
                    // copied cross-reference elements are found.
                    foreach (string open in myOpen)
                    {
                        if (string.Equals(open, tag, StringComparison.OrdinalIgnoreCase))
                        {
                            element = open;
                            break;
                        }
                    }
                }

                if (element == null || !myOpen.Contains(element))
                {
                    return;
                }

                // Pops until the element itself comes off, closing anything opened inside it: for
                // <p><b>x</p>, the </p> writes </Bold></Paragraph>.
                while (myOpen.Count > 0 && Pop() != element)
                {
                }
            }

            public string Finish()
            {
                while (myOpen.Count > 0)
                {
                    Pop();
                }

                return myXaml.ToString();
            }

            private static string LinkAttributes(IDictionary<string, string> attributes)
            {
                var link = new StringBuilder();
                string value;
                // When both are present, name wins over id.
                if (attributes.TryGetValue("name", out value) || attributes.TryGetValue("id", out value))
                {
                    link.Append(" Name=\"").Append(Escape(value)).Append("\" ");
                }

                if (attributes.TryGetValue("href", out value))
                {
                    // Only an absolute, well-formed address starting with http or javascript:
                    // becomes NavigateUri; a relative target such as "#top" goes to Tag.
                    bool web = Uri.IsWellFormedUriString(value, UriKind.Absolute) && (value.StartsWith("http", StringComparison.OrdinalIgnoreCase) || value.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase));
                    link.Append(web ? " NavigateUri=\"" : " Tag=\"").Append(Escape(value)).Append('"');
                }

                return link.ToString();
            }

            private void EnsureParagraph()
            {
                if (!InParagraph)
                {
                    Push("Paragraph", string.Empty);
                }
            }

            private void CloseParagraph()
            {
                while (InParagraph)
                {
                    Pop();
                }
            }

            private void Push(string element, string attributes)
            {
                // A ListItem with no List directly below it, such as a stray <li>, gets a List
                // opened first. That List stays open after </li>, so consecutive stray items share
                // it.
                if (element == "ListItem" && (myOpen.Count == 0 || myOpen.Peek() != "List"))
                {
                    Push("List", string.Empty);
                }

                myXaml.Append('<').Append(element).Append(attributes).Append('>');
                myOpen.Push(element);
            }

            private string Pop()
            {
                string element = myOpen.Pop();
                myXaml.Append("</").Append(element).Append('>');
                return element;
            }
        }

        /// <summary>
        /// Splits HTML into tags (name, attributes, empty or not), closing tags, text and comments.
        /// </summary>
        private sealed class HtmlLexer
        {
            private readonly string myHtml;
            private int myPosition;

            public HtmlLexer(string html)
            {
                myHtml = html;
            }

            /// <summary>
            /// Set by Next to the text of a Text token or the tag name of a tag token.
            /// </summary>
            public string Value { get; private set; }

            public Dictionary<string, string> Attributes { get; private set; }

            public bool IsEmpty { get; private set; }

            public HtmlTokenType Next()
            {
                if (myPosition >= myHtml.Length)
                {
                    return HtmlTokenType.EOF;
                }

                // A '<' not followed by a letter, '/' or '!' is ordinary text, as in "a < b" or a
                // trailing "<".
                if (myHtml[myPosition] != '<' || myPosition + 1 >= myHtml.Length || !(char.IsLetter(myHtml[myPosition + 1]) || myHtml[myPosition + 1] == '/' || myHtml[myPosition + 1] == '!'))
                {
                    // Text runs to the next '<' or to the end of input.
                    int end = myHtml.IndexOf('<', myPosition + 1);
                    end = end < 0 ? myHtml.Length : end;
                    Value = myHtml.Substring(myPosition, end - myPosition);
                    myPosition = end;
                    return HtmlTokenType.Text;
                }

                if (string.CompareOrdinal(myHtml, myPosition, "<!--", 0, 4) == 0)
                {
                    // An unterminated comment swallows the rest of the input.
                    int end = myHtml.IndexOf("-->", myPosition, StringComparison.Ordinal);
                    myPosition = end < 0 ? myHtml.Length : end + 3;
                    return HtmlTokenType.Comment;
                }

                int close = myHtml.IndexOf('>', myPosition);
                // A tag with no closing '>' takes the rest of the input as its body.
                close = close < 0 ? myHtml.Length : close;
                string tag = myHtml.Substring(myPosition + 1, close - myPosition - 1);
                myPosition = close + 1;
                // Declarations such as <!DOCTYPE html> are reported as comments and so ignored.
                if (tag.StartsWith("!"))
                {
                    return HtmlTokenType.Comment;
                }

                bool closing = tag.StartsWith("/");
                IsEmpty = tag.EndsWith("/");
                // For example, "br /" gives the name br with IsEmpty set, and "/p" gives a closing
                // p.
                tag = tag.Trim('/', ' ');
                int nameEnd = 0;
                while (nameEnd < tag.Length && !char.IsWhiteSpace(tag[nameEnd]))
                {
                    nameEnd++;
                }

                Value = tag.Substring(0, nameEnd);
                // Everything after the name is attribute text; closing tags are parsed too, but
                // their attributes are never used.
                Attributes = ParseAttributes(tag.Substring(nameEnd));
                return closing ? HtmlTokenType.ClosingTagStart : HtmlTokenType.OpeningTagStart;
            }

            /// <summary>
            /// Reads name=value pairs: for example, `href="a b" target=_blank checked` gives href
            /// "a b", target "_blank" and checked with an empty value.
            /// </summary>
            private static Dictionary<string, string> ParseAttributes(string text)
            {
                var attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                int i = 0;
                while (i < text.Length)
                {
                    while (i < text.Length && char.IsWhiteSpace(text[i]))
                    {
                        i++;
                    }

                    int start = i;
                    while (i < text.Length && text[i] != '=' && !char.IsWhiteSpace(text[i]))
                    {
                        i++;
                    }

                    string name = text.Substring(start, i - start);
                    string value = string.Empty;
                    if (i < text.Length && text[i] == '=')
                    {
                        i++;
                        // An unquoted value ends at the next whitespace.
                        char quote = i < text.Length && (text[i] == '"' || text[i] == '\'') ? text[i++] : ' ';
                        start = i;
                        while (i < text.Length && text[i] != quote && !(quote == ' ' && char.IsWhiteSpace(text[i])))
                        {
                            i++;
                        }

                        value = WebUtility.HtmlDecode(text.Substring(start, i - start));
                        // Steps over the closing quote or the whitespace that ended the value.
                        i++;
                    }

                    if (name.Length > 0)
                    {
                        // A repeated name keeps its last value.
                        attributes[name] = value;
                    }
                }

                return attributes;
            }
        }
    }
}
