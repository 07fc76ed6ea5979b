// Stand-in for Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel: a WinForms Label that shows the text of its markup value.
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Infragistics.Win.FormattedLinkLabel
{
    public class UltraFormattedLinkLabel : Label
    {
        private string myValue;

        /// <summary>The markup shown; line breaks are kept, other tags are dropped.</summary>
        public string Value
        {
            get { return myValue; }
            set
            {
                myValue = value;
                string text = Regex.Replace(value ?? string.Empty, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
                Text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty)).TrimEnd();
            }
        }
    }
}
