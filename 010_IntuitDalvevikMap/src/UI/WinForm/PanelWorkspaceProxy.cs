using System;
using System.Linq;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    /// <summary>
    /// Workspace over a Windows Forms panel: shows one control at a time, filling the panel.
    /// Showing another control removes the one shown before and tells the registered handlers,
    /// with the removed control as sender.
    /// </summary>
    public class PanelWorkspaceProxy : IWorkspace
    {
        private readonly Panel myPanel;
        private EventHandler myControlRemoved;

        public PanelWorkspaceProxy(Panel panel)
        {
            myPanel = panel;
        }

        public void ShowWorkspaceControl(IWorkspaceControl control)
        {
            Control shown = control.NativeElement as Control;
            foreach (Control old in myPanel.Controls.Cast<Control>().ToArray())
            {
                if (old != shown)
                {
                    myPanel.Controls.Remove(old);
                    myControlRemoved?.Invoke(old, EventArgs.Empty);
                }
            }

            if (shown != null && !myPanel.Controls.Contains(shown))
            {
                shown.Dock = DockStyle.Fill;
                myPanel.Controls.Add(shown);
            }

            control.Show();
        }

        public void RegisterWorkspaceControlRemoved(EventHandler controlRemovedHanlder)
        {
            myControlRemoved += controlRemovedHanlder;
        }

        public void UnregisterWorkspaceControlRemoved(EventHandler controlRemovedHanlder)
        {
            myControlRemoved -= controlRemovedHanlder;
        }
    }
}
