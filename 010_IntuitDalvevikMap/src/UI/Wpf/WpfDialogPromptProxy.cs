/*
 * Adapts a WPF Window to IDialogPrompt so it can be shown modally or modelessly. ShowModal gives
 * the dialog Parent as its owner, through the native owner handle for a Windows Forms parent and
 * through the WPF Owner property otherwise. It also hides the minimize and maximize buttons on
 * load and undoes its owner and event changes when the dialog closes. Parent falls back to the
 * application's main window.
 */
using System.Windows.Interop;
using System.Windows;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class WpfDialogPromptProxy : global::Intuit.Dalvevik.Map.UI.IDialogPrompt
    {
        private Window myDialog;
        private object myParent;

        public WpfDialogPromptProxy(Window dialog)
        {
            myDialog = dialog;
        }

        public object ShowModal()
        {
            Window originalOwner = myDialog.Owner;
            try
            {
                System.Windows.Forms.IWin32Window windowsFormsParent = Parent as System.Windows.Forms.IWin32Window;
                if (windowsFormsParent != null)
                {
                    WindowInteropHelper nativeElement = new WindowInteropHelper(myDialog);
                    nativeElement.Owner = windowsFormsParent.Handle;
                }
                else
                {
                    myDialog.Owner = Parent as Window;
                }

                myDialog.Loaded += myDialog_Loaded;

                // ShowDialog's bool? is returned boxed as object, so a caller sees true, false or
                // null.
                return myDialog.ShowDialog();
            }
            finally
            {
                // This block runs even if ShowDialog throws, restoring the WPF Owner and detaching
                // the Loaded handler so a reused dialog does not pile up handlers.
                myDialog.Owner = originalOwner;
                myDialog.Loaded -= myDialog_Loaded;
            }
        }

        private void myDialog_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.DisableMinMaxButtons(myDialog);
        }

        public object Parent
        {
            get 
            {
                // The main window is looked up only while no parent is cached; once found, it is
                // kept even if the application's main window later changes.
                if (myParent == null)
                {
                    Application application = Application.Current;
                    if (application != null && application.MainWindow != null)
                    {
                        myParent = application.MainWindow;
                    }
                }
                return myParent; 
            }
            set { myParent = value; }
        }


        public void ShowModeless()
        {
            myDialog.Show();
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
