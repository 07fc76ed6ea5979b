using System;
using System.Windows;


namespace Intuit.Dalvevik.Map.UI.Editing
{
    /// <summary>
    /// Regular expression character-class fragments without brackets, meant to be joined inside
    /// "[...]" when building allowed-character sets.
    /// </summary>
    public class FormatterData
    {
#region RegEx Constants
        public const string _RegExNumbers = "0-9";
        public const string _RegExAlphaUpper = "A-Z";
        public const string _RegExAlphaLower = "a-z";
        public const string _RegExSpace = @"\x20";
        /// <summary>
        /// Covers the printable ASCII punctuation ranges that lie outside digits and letters.
        /// </summary>
        public const string _RegExNonAlphaNumeric = @"\x21-\x2F\x3A-\x40\x5B-\x60\x7B-\x7E";
        /// <summary>
        /// Covers every printable ASCII character from space to tilde.
        /// </summary>
        public const string _RegExAny = @"\x20-\x7E";
#endregion

    }

    /// <summary>
    /// Carries a formatting error message together with a width for the tip that shows it.
    /// </summary>
    public class FormatErrorEventArgs : EventArgs
    {
        public string ErrorMessage { get; set; }
        public int TipWidth { get; set; }

        public FormatErrorEventArgs(string errorMessage, int width)
        {
            this.ErrorMessage = errorMessage;
            this.TipWidth = width;
        }
   
    }
}
