/*
 * Places a help dialog beside the main window and forwards help-dialog events from an IHelp source
 * to this class's own subscribers. The constructor uses TaxHelp when no IHelp is given and hooks
 * its two events. PositionHelpWindow stores the main window's X position before moving it, and
 * RestoreMainWindow puts that stored X back, so RestoreMainWindow depends on PositionHelpWindow
 * having run first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    public class HelpPresenter
    {
        private const int kDefaultWidth = 540;
        private const int kDefaultHeight = 360;
        private IHelp myHelp;

        private int myMainLeftXPos;

        public HelpPresenter(IHelp help)
        {
            if (help != null)
            {
                myHelp = help;
            }
            else
            {
                myHelp = new TaxHelp();    
            }

            myHelp.CreateHelpDialog += myHelp_CreateHelpDialog;
            myHelp.ShowHelpDialog += myHelp_ShowHelpDialog;
        }

        public HelpPresenter() : this(null) {}

        public void PositionHelpWindow(Form mainWindow, Form helpDlg)
        {
            if (mainWindow == null)
                throw new ArgumentNullException("mainWindow");

            if (helpDlg == null)
                throw new ArgumentNullException("helpDlg");

            // The screen is picked from the main window's top-left corner, so a window spanning
            // two monitors uses the monitor that holds that corner.
            Screen mainWindowScreen = Screen.FromPoint(mainWindow.Location);

            //Do not use SystemInformation for screen dimensions
            //it does not include dual monitors
            myMainLeftXPos = mainWindow.Location.X;

            Point newLocation = new Point(mainWindowScreen.Bounds.Left, mainWindow.Location.Y);
            mainWindow.Location = newLocation;

            //set help window size and position
            int maxHelpWidth = mainWindowScreen.Bounds.Width - mainWindow.Size.Width;
            // Width is the screen space left beside the main window, but never less than 800. For
            // example, a 1920-wide screen and a 1280-wide main window leave 640, so 800 is used,
            // and on a screen starting at 0 the help dialog's left edge is 1120.
            int width = Math.Max(maxHelpWidth, 800);
            
            // Right-aligned on the main window's screen, at that screen's top edge.
            Point helpLocation = new Point(mainWindowScreen.Bounds.Right - width, mainWindowScreen.Bounds.Top);
            // The help dialog takes the full height of the main window's screen.
            Size helpSize = new Size(width, mainWindowScreen.Bounds.Height);

            helpDlg.Location = helpLocation;
            helpDlg.Size = helpSize;
        }
        
        public void RestoreMainWindow(Form mainWindow)
        {
            if (mainWindow == null)
                throw new ArgumentNullException("mainWindow");

            // Only X is restored; the main window keeps whatever Y position it has now.
            Point newLocation = new Point(myMainLeftXPos, mainWindow.Location.Y);
            mainWindow.Location = newLocation;
        }

        public event EventHandler<EventArgs> CreateHelpDialog;

        public event EventHandler<EventArgs> ShowHelpDialog;

        private void myHelp_ShowHelpDialog(Object sender, EventArgs e)
        {
            // The null test covers the case where nobody has subscribed, since raising an event
            // with no handlers would throw.
            if (ShowHelpDialog != null)
                ShowHelpDialog(sender, e); 
        }

        private void myHelp_CreateHelpDialog(Object sender, EventArgs e)
        {
            if (CreateHelpDialog != null)
                CreateHelpDialog(sender, e); 
        }
    }
}
