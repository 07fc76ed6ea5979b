/*
 * Puts the accessor's control in a window titled "Help" that stays off the taskbar, and passes
 * font size changes to that accessor. The accessor must already hold its control, because the
 * constructor docks it to fill the window and adds it.
 */
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// The help popup window: hosts the help popup control, in small or large font.
    /// </summary>
    public class HelpPopup : Form
    {
        private readonly IHelpPopupControlAccessor myAccessor;
        /// <summary>
        /// Starts true without calling SetSmallFont, so the control keeps its own font until the
        /// property is first set.
        /// </summary>
        private bool mySmallFont = true;

        public HelpPopup(IHelpPopupControlAccessor accessor)
        {
            myAccessor = accessor;
            Text = "Help";
            ShowInTaskbar = false;
            accessor.Control.Dock = DockStyle.Fill;
            Controls.Add(accessor.Control);
        }

        public bool SmallFont
        {
            get
            {
                return mySmallFont;
            }

            set
            {
                // Storing the flag first means the getter reports the requested size even if the
                // accessor call then throws.
                mySmallFont = value;
                if (value)
                {
                    myAccessor.SetSmallFont();
                }
                else
                {
                    myAccessor.SetLargeFont();
                }
            }
        }
    }
}
