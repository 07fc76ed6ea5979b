/*
 * Lists the kinds of token an HTML lexer can produce, with EOF marking the end of input.
 */
namespace HTMLConverter {
    #region Namespaces


    #endregion

    internal enum HtmlTokenType {
        OpeningTagStart,
        ClosingTagStart,
        TagEnd,
        EmptyTagEnd,
        EqualSign,
        Name,
        Atom,
        Text,
        Comment,
        EOF,
    }
}
