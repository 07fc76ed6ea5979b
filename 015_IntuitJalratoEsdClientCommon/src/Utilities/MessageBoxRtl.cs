using System.Globalization;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// A message box that reads right to left when the user interface culture does.
    /// </summary>
    public static class MessageBoxRtl
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            MessageBoxOptions options = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft
                ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign
                : 0;
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, options);
        }
    }
}
