// Stand-in for the native engine's help popup host control: an empty WinForms control (the engine draws, prints and navigates the help), holding its font size.
using System.Drawing;
using System.Windows.Forms;

namespace IntuitInterop
{
    public class HelpPopupHost : UserControl
    {
        private const float SmallFontSize = 8.25f;
        private const float LargeFontSize = 11f;

        public void SetSmallFont()
        {
            Font = new Font(Font.FontFamily, SmallFontSize);
        }

        public void SetLargeFont()
        {
            Font = new Font(Font.FontFamily, LargeFontSize);
        }

        /// <summary>
        /// The engine prints the help it shows; with no engine there is nothing to print.
        /// </summary>
        public void PrintHelp()
        {
        }

        public void GoBack()
        {
        }

        public void GoForward()
        {
        }
    }
}
