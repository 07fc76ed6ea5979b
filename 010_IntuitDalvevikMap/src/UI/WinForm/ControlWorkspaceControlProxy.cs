/*
 * Wraps a Windows Forms control so workspace code can show and hide it without depending on
 * Windows Forms types.
 */
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    /// <summary>
    /// Workspace control over a Windows Forms control.
    /// </summary>
    public class ControlWorkspaceControlProxy : IWorkspaceControl
    {
        private readonly Control myControl;

        public ControlWorkspaceControlProxy(Control control)
        {
            myControl = control;
        }

        /// <summary>
        /// Gives the wrapped Control typed as object.
        /// </summary>
        public object NativeElement
        {
            get { return myControl; }
        }

        public void Show()
        {
            myControl.Show();
        }

        public void Hide()
        {
            myControl.Hide();
        }
    }
}
