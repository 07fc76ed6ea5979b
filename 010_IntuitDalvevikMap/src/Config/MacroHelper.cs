using System;
using System.Text.RegularExpressions;

namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// General macro helper class. Contians Macro specifc strings/regex patterns
    /// </summary>
    public static class MacroHelper
    {
        /// <summary>
        /// macro pattern
        /// </summary>
        private const string macroPattern = @"\{{2}[^}]*\}{2}";

        /// <summary>
        /// macro group pattern - "Anything that has {{}} will be grouped in MACRO group "
        /// </summary>
        private const string macroGroupPattern = @"\w*\{{2}(?<MACRO>[^}]*)\}{2}\w*";

        /// <summary>
        /// $ represents a regex group ( MACRO in this case)
        /// </summary>
        private const string macroGroupSign = @"${MACRO}";

        /// <summary>
        /// Gets macro regex pattern
        /// </summary>
        public static string MacroPattern
        {
            get
            {
                // Two braces, then any run of non-'}' characters, then two braces. "{{A}}"
                // matches; "{{A}B}}" does not.
                return macroPattern;
            }
        }

        /// <summary>
        /// Gets macro group regex pattern
        /// </summary>
        public static string MacroGroupPattern
        {
            get
            {
                // Word characters touching the braces are part of the match. In "ab{{X}}cd" the
                // whole text matches with X in the MACRO group.
                return macroGroupPattern;
            }
        }

        /// <summary>
        /// Gets macro group sign (i.e. Just the MACRO group part $(MACRO)
        /// </summary>
        public static string MacroGroupSign
        {
            get
            {
                // A replacement substitution: each whole match is replaced by the text of the
                // MACRO group.
                return macroGroupSign;
            }
        }

        /// <summary>
        /// Strips macro sign({{}}) from the input.
        /// 
        ///         Example: {{MYCUSTOMFOLDER}} -> MYCUSTOMFOLDER
        /// </summary>
        /// <param name="input">Input string</param>
        /// <returns>Regex replaced output</returns>
        public static string StripMacroSign(string input)
        {
            // ECMAScript may only be combined with IgnoreCase and Multiline, or the constructor
            // throws. It also limits \w to ASCII letters, digits and underscore.
            RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.ECMAScript;
            Regex regex = new Regex(MacroHelper.MacroGroupPattern, options);

            // Every macro in the input is stripped. Example: "{{A}}\{{B}}" gives "A\B".
            return regex.Replace(input, MacroHelper.MacroGroupSign);
        }
    }
}
