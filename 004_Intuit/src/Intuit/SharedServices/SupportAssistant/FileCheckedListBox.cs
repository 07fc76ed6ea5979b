/*
 * Shows a list of files with a check box beside each, by stacking two controls: a 15-pixel-wide
 * CheckedListBox of boxes over the left edge of a wider ScrollCheckedListBox that shows underlined
 * file names. AddFiles puts each FileContent into both lists at the same index, checked. Scrolling
 * the name list copies its top row to the box list so the rows stay lined up. Ticking a box sets
 * that file's Send flag, and selecting a name opens the file with its associated program.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace Intuit.SharedServices.SupportAssistant
{
	public class FileCheckedListBox : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.CheckedListBox mCheckBoxes;
		private ScrollCheckedListBox mFiles;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FileCheckedListBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The name list carries the scroll bar, so its Scroll event drives the position of the
			// box list.
			mFiles.Scroll += new System.EventHandler(mFiles_Scroll);
		}

		private void mFiles_Scroll(object sender, EventArgs e)
		{
			// When both lists show the same top index, row n of boxes sits beside row n of names.
			mCheckBoxes.TopIndex = mFiles.TopIndex;
		}

		public void AddFiles(ArrayList files)
		{
			// Each element is cast to FileContent, so any other type in the list throws
			// InvalidCastException.
			foreach(FileContent file in files)
			{
				mFiles.Items.Add(file);
				// Both lists receive items in the same order, which lets mCheckBoxes_ItemCheck use
				// a box index to find the matching file.
				mCheckBoxes.Items.Add(file, CheckState.Checked);			
			}
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mCheckBoxes = new System.Windows.Forms.CheckedListBox();
			this.mFiles = new ScrollCheckedListBox();
			this.SuspendLayout();
			// 
			// mCheckBoxes
			// 
			this.mCheckBoxes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.mCheckBoxes.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.mCheckBoxes.CheckOnClick = true;
			this.mCheckBoxes.Location = new System.Drawing.Point(0, 0);
			this.mCheckBoxes.Name = "mCheckBoxes";
			this.mCheckBoxes.Size = new System.Drawing.Size(15, 120);
			this.mCheckBoxes.TabIndex = 2;
			this.mCheckBoxes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.mCheckBoxes_ItemCheck);
			// 
			// mFiles
			// 
			this.mFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.mFiles.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.mFiles.CheckOnClick = true;
			this.mFiles.Cursor = System.Windows.Forms.Cursors.Hand;
			this.mFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mFiles.HorizontalScrollbar = true;
			this.mFiles.Location = new System.Drawing.Point(0, 0);
			this.mFiles.Name = "mFiles";
			this.mFiles.ScrollAlwaysVisible = true;
			this.mFiles.Size = new System.Drawing.Size(328, 135);
			this.mFiles.TabIndex = 3;
			this.mFiles.SelectedIndexChanged += new System.EventHandler(this.mFiles_SelectedIndexChanged);
			// 
			// FileCheckedListBox
			// 
			this.Controls.Add(this.mCheckBoxes);
			this.Controls.Add(this.mFiles);
			this.Name = "FileCheckedListBox";
			this.Size = new System.Drawing.Size(328, 144);
			this.Load += new System.EventHandler(this.FileCheckedListBox_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void mFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int index = mFiles.SelectedIndex;
			FileContent fileContent = (FileContent)mFiles.SelectedItem;
			string fileToLaunch = fileContent.Name;

			try
			{
				if(File.Exists(fileToLaunch))
				{
					// With a file path, Process.Start opens the file in the program associated
					// with its type; any failure lands in the catch below.
					Process.Start(fileToLaunch);
				}
				else
				{
					MessageBox.Show("The selected file is not present on your system.");
				}
			}
			catch(Exception)
			{
				MessageBox.Show("Failed to open " + fileToLaunch);
			}
		}

		private void mCheckBoxes_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			int index = e.Index;
			// e.Index belongs to the box list and is valid in mFiles only because AddFiles fills
			// both lists in step.
			FileContent fileContent = (FileContent)mFiles.Items[index];
			// e.NewValue is the state about to be applied; Unchecked or Indeterminate both give
			// false.
			fileContent.Send = (CheckState.Checked == e.NewValue) ? true:false;
		}

		private void FileCheckedListBox_Load(object sender, System.EventArgs e)
		{
		}
	}
}
