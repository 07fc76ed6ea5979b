using System.Windows;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    /// <summary>
    /// Dialog prompt over a Windows Forms form, so the host can show it under its own parent.
    /// </summary>
    public class FormDialogPromptProxy : IDialogPrompt
    {
        private Form myDialog;
        private object myParent;

        public FormDialogPromptProxy(Form dialog)
        {
            myDialog = dialog;
        }

        public object ShowModal()
        {
            IWin32Window owner = Parent as IWin32Window;
            return owner != null ? myDialog.ShowDialog(owner) : myDialog.ShowDialog();
        }

        /// <summary>
        /// A WPF window parent is handed on through a shim that gives its native handle.
        /// </summary>
        public object Parent
        {
            get { return myParent is Window ? new WinFormShim(myParent as Window) : myParent; }
            set { myParent = value; }
        }

        public void ShowModeless()
        {
            IWin32Window owner = Parent as IWin32Window;
            if (owner != null)
            {
                myDialog.Show(owner);
            }
            else
            {
                myDialog.Show();
            }
        }

        public void CloseModeless()
        {
            myDialog.Close();
        }

        public object NativeElement
        {
            get { return myDialog; }
        }
    }
}
