/*
 * Style resource names for main, bold main, solid gray and interview text box styling.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    class StyleConstants
    {
        internal const string MAIN_BOLD = "mainboldStyle";
        internal const string INTERVIEW_TEXTBOX = "interviewTextBoxStyle";
        internal const string SOLID_GRAY = "solid_gray";
        internal const string MAIN = "mainStyle";
    }
}
