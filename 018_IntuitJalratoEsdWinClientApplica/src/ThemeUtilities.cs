/*
 * Gives WinForms buttons a fixed flat look, with one method for primary buttons and one for
 * secondary buttons. Each call overwrites the button's cursor, border, colors and minimum size,
 * and the two methods differ only in their colors.
 */
using System.Drawing;
using System.Windows.Forms;
using UXSettingsDescriptor = Intuit.Jalrato.Esd.WinClient.Api.UXSettingsDescriptor;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    internal static class ThemeUtilities
    {
        public static void StylePrimaryButtonForTheme(UXSettingsDescriptor.UXTheme? theme, Button button)
        {
            // Set the button's cursor to a hand
            button.Cursor = Cursors.Hand;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.MouseDownBackColor = ColorTranslator.FromHtml("#0097E6");
            button.FlatAppearance.MouseOverBackColor = ColorTranslator.FromHtml("#73D3FF");
            button.BackColor = ColorTranslator.FromHtml("#34BFFF");
            // The FlatAppearance hover and press colors set above only take effect once FlatStyle
            // is Flat.
            button.FlatStyle = FlatStyle.Flat;
            button.ForeColor = Color.White;
            // A minimum width of 0 leaves the width unconstrained while keeping the height at
            // least 33 pixels.
            button.MinimumSize = new System.Drawing.Size(0, 33);
        }

        public static void StyleSecondaryButtonForTheme(UXSettingsDescriptor.UXTheme? theme, Button cancelButton)
        {
            cancelButton.Cursor = Cursors.Hand;
            cancelButton.FlatAppearance.BorderSize = 0;
            cancelButton.FlatAppearance.MouseDownBackColor = ColorTranslator.FromHtml("#6B6C72");
            cancelButton.FlatAppearance.MouseOverBackColor = ColorTranslator.FromHtml("#BABEC5");
            cancelButton.BackColor = ColorTranslator.FromHtml("#8D9096");
            // Same flat setup as the primary button, so both button kinds share one shape and
            // differ only in color.
            cancelButton.FlatStyle = FlatStyle.Flat;
            cancelButton.ForeColor = Color.White;
            cancelButton.MinimumSize = new System.Drawing.Size(0, 33);

        }
    }
}
