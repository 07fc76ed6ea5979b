/*
 * Wraps a WinForms CommonDialog so it can be shown through IDialogPrompt, falling back to a
 * FileDialog built from it when a native file dialog fails or is switched off. An optional
 * configuration name and entry, set through InternalFileDialogConfig, hold a persisted flag.
 * ShowModal writes true before showing the native dialog and false after it returns, so a process
 * that ends while the native dialog is open leaves true stored and the next proxy goes straight to
 * the fallback. Dialogs other than file dialogs are never replaced, and their exceptions
 * propagate.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    /// <summary>
    /// allows a windows forms CommonDialog (or FileDialog or streaming media in)
    /// to be considered a UI.Wpf.IDialogPrompt (an WPF dialog).
    /// </summary>
    [Localizable(false)]
    public class CommonDialogPromptProxy : IDialogPrompt
    {
        /// <summary>
        /// dialog we will modally show and close.
        /// </summary>
        private CommonDialog myDialog;
        /// <summary>
        /// Shared by all proxies; while either is null or empty, the flag is neither read nor
        /// written.
        /// </summary>
        private static string myConfigName = null;
        private static string myConfigEntry=null;
        private bool myUseInternalDialog;
        private object myParent;

        /// <summary>
        /// create new proxy around underlying CommonDialog.  this class
        /// makes use of the ability of CommonDialog to display itself
        /// modally to wpf windows.
        /// </summary>
        /// <param name="dialog">the WinForms common dialog to first show, then close (modally).</param>
        public CommonDialogPromptProxy(CommonDialog dialog)
        {
            myDialog = dialog;
            myUseInternalDialog = false;
            // Only proxies constructed after InternalFileDialogConfig pick up the stored flag; a
            // value that does not parse as a boolean leaves it false.
            if (!string.IsNullOrEmpty(myConfigName) && !string.IsNullOrEmpty(myConfigEntry))
            {
                string retval = ConfigManager.GetString(myConfigName, myConfigEntry, "");
                bool useInternal = false;
                if (bool.TryParse(retval, out useInternal))
                {
                    myUseInternalDialog = useInternal;
                }
            }
        }

        public static void InternalFileDialogConfig(string name, string entry)
        {
            myConfigName = name;
            myConfigEntry = entry;
        }

        internal bool UseInternalDialog
        {
            get
            {
                return myUseInternalDialog;
            }
            set
            {
                myUseInternalDialog = value;
                if (!string.IsNullOrEmpty(myConfigName) && !string.IsNullOrEmpty(myConfigEntry))
                {
                    ConfigManager.SetBoolean(myConfigName, myConfigEntry, myUseInternalDialog);
                }

            }
        }

        public object ShowModal()
        {
            try
            {
                // This throw is caught by the ApplicationException handler below and routes to the
                // fallback without touching the native dialog.
                if (UseInternalDialog && myDialog is System.Windows.Forms.FileDialog)
                {
                    throw new ApplicationException("UseInternalDialog true: throwing exception to force using internal common file dialog");
                }
                // Persisted before showing, so the stored value stays true if the native dialog
                // never returns.
                UseInternalDialog = true;
                System.Windows.Forms.DialogResult dr = System.Windows.Forms.DialogResult.Cancel;

                if (Parent != null)
                {
                    dr = myDialog.ShowDialog(Parent as System.Windows.Forms.IWin32Window);
                }
                else
                {
                    dr = myDialog.ShowDialog();
                }

                UseInternalDialog = false;
                return dr;
            }
            catch (ApplicationException ae)
            {
                Logger.Instance().Error("Common file dialog threw exception");
                Logger.Instance().Error(ae);
                // Non-file dialogs have no fallback, so their exceptions are rethrown; this
                // handler leaves the flag as it was, whereas the general handler clears it.
                if (!(myDialog is System.Windows.Forms.FileDialog))
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Common file dialog threw exception");
                Logger.Instance().Error(e);
                if (!(myDialog is System.Windows.Forms.FileDialog))
                {
                    throw;
                }
				
                UseInternalDialog = false;

            }
            Logger.Instance().Error("Displaying backup file dialog");
            FileDialog fd = new FileDialog(myDialog as System.Windows.Forms.FileDialog);
            if (Parent != null)
            {
                return fd.ShowDialog(Parent as System.Windows.Forms.IWin32Window);
            }
            else
            {
                return fd.ShowDialog();
            }
        }


        /// <summary>
        /// A WPF Window is wrapped in a new WinFormShim on each read, and other values are returned
        /// unchanged. ShowModal casts the result with as, which gives null for objects that are not
        /// IWin32Window.
        /// </summary>
        public object Parent
        {
            get
            {
                if (myParent is Window)
                {
                    return (new WinFormShim(myParent as Window));
                }
                else
                {
                    return myParent;
                }

            }
            set
            {
                myParent = value;
            }
        }

        public void ShowModeless()
        {
        }

        public void CloseModeless()
        {
        }

        public object NativeElement
        {
            get
            {
                return myDialog;
            }
        }
    }
}
