using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    /// <summary>
    /// The backup file dialog shown when the common file dialog fails: a folder listing, a path
    /// box and OK/Cancel. It starts in the common dialog's folder and, on OK, writes the chosen
    /// path back into that dialog's FileName, so callers read the result as usual.
    /// </summary>
    [Localizable(false)]
    public class FileDialog : Form
    {
        private readonly System.Windows.Forms.FileDialog mySource;
        private readonly TextBox myPath = new TextBox { Dock = DockStyle.Top };
        private readonly ListBox myEntries = new ListBox { Dock = DockStyle.Fill };
        private string myFolder;

        public FileDialog(System.Windows.Forms.FileDialog source)
        {
            mySource = source;
            Text = source == null || string.IsNullOrEmpty(source.Title) ? "Select a file" : source.Title;
            Width = 500;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.None, Dock = DockStyle.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(myEntries);
            Controls.Add(myPath);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            ok.Click += (s, e) => Accept(myPath.Text);
            myEntries.SelectedIndexChanged += (s, e) => { if (myEntries.SelectedItem != null) myPath.Text = Path.Combine(myFolder, myEntries.SelectedItem.ToString()); };
            myEntries.DoubleClick += (s, e) => Accept(myPath.Text);

            string start = source == null ? null : (!string.IsNullOrEmpty(source.FileName) ? Path.GetDirectoryName(Path.GetFullPath(source.FileName)) : source.InitialDirectory);
            ShowFolder(Directory.Exists(start) ? start : Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        /// <summary>
        /// A folder is opened; a file name ends the dialog with OK when it may be used: an open
        /// dialog that checks for existence needs an existing file.
        /// </summary>
        private void Accept(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            string fullPath = Path.GetFullPath(Path.Combine(myFolder, path));
            if (Directory.Exists(fullPath))
            {
                ShowFolder(fullPath);
                return;
            }

            if (mySource is OpenFileDialog && mySource.CheckFileExists && !File.Exists(fullPath))
            {
                return;
            }

            if (mySource != null)
            {
                mySource.FileName = fullPath;
            }

            DialogResult = DialogResult.OK;
        }

        private void ShowFolder(string folder)
        {
            myFolder = folder;
            myPath.Text = folder;
            myEntries.Items.Clear();
            if (Directory.GetParent(folder) != null)
            {
                myEntries.Items.Add("..");
            }

            myEntries.Items.AddRange(Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray<object>());
            myEntries.Items.AddRange(Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray<object>());
        }
    }
}
