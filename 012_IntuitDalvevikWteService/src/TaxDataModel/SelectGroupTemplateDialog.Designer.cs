namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
   partial class SelectGroupTemplateDialog
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectGroupTemplateDialog));
         Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn1 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("SubItemColumn 0");
         this.SubmitPanel = new System.Windows.Forms.Panel();
         this.cancelButton = new Infragistics.Win.Misc.UltraButton();
         this.okButton = new Infragistics.Win.Misc.UltraButton();
         this.ContentPanel = new System.Windows.Forms.Panel();
         this.ultraFormattedLinkLabel1 = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
         this.groupTemplateList = new Infragistics.Win.UltraWinListView.UltraListView();
         this.SubmitPanel.SuspendLayout();
         this.ContentPanel.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.groupTemplateList)).BeginInit();
         this.SuspendLayout();
         // 
         // SubmitPanel
         // 
         this.SubmitPanel.Controls.Add(this.cancelButton);
         this.SubmitPanel.Controls.Add(this.okButton);
         this.SubmitPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.SubmitPanel.Location = new System.Drawing.Point(0, 198);
         this.SubmitPanel.Name = "SubmitPanel";
         this.SubmitPanel.Size = new System.Drawing.Size(530, 46);
         this.SubmitPanel.TabIndex = 3;
         // 
         // cancelButton
         // 
         this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.cancelButton.Location = new System.Drawing.Point(441, 11);
         this.cancelButton.Name = "cancelButton";
         this.cancelButton.Size = new System.Drawing.Size(77, 23);
         this.cancelButton.TabIndex = 1;
         this.cancelButton.Text = "Cancel";
         this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
         // 
         // okButton
         // 
         this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.okButton.Location = new System.Drawing.Point(363, 11);
         this.okButton.Name = "okButton";
         this.okButton.Size = new System.Drawing.Size(72, 23);
         this.okButton.TabIndex = 0;
         this.okButton.Text = "Start";
         this.okButton.Click += new System.EventHandler(this.okButton_Click);
         // 
         // ContentPanel
         // 
         this.ContentPanel.BackColor = System.Drawing.Color.White;
         this.ContentPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.ContentPanel.Controls.Add(this.ultraFormattedLinkLabel1);
         this.ContentPanel.Controls.Add(this.groupTemplateList);
         this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
         this.ContentPanel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.ContentPanel.Location = new System.Drawing.Point(0, 0);
         this.ContentPanel.Margin = new System.Windows.Forms.Padding(0);
         this.ContentPanel.Name = "ContentPanel";
         this.ContentPanel.Size = new System.Drawing.Size(530, 198);
         this.ContentPanel.TabIndex = 4;
         // 
         // ultraFormattedLinkLabel1
         // 
         this.ultraFormattedLinkLabel1.AutoSize = true;
         this.ultraFormattedLinkLabel1.Location = new System.Drawing.Point(10, 10);
         this.ultraFormattedLinkLabel1.Name = "ultraFormattedLinkLabel1";
         this.ultraFormattedLinkLabel1.Size = new System.Drawing.Size(345, 18);
         this.ultraFormattedLinkLabel1.TabIndex = 3;
         this.ultraFormattedLinkLabel1.TabStop = true;
         this.ultraFormattedLinkLabel1.Value = "<span style=\"font-family:Arial; font-size:11.25pt;\">Choose the type of return you need and select <span style=\"font-weight:bold;\">Start</span>.</span><br/>";
         // 
         // groupTemplateList
         // 
         this.groupTemplateList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.groupTemplateList.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
         this.groupTemplateList.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
         this.groupTemplateList.ItemSettings.DefaultImage = ((System.Drawing.Image)(resources.GetObject("groupTemplateList.ItemSettings.DefaultImage")));
         this.groupTemplateList.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
         this.groupTemplateList.Location = new System.Drawing.Point(10, 40);
         this.groupTemplateList.MainColumn.Text = "Description";
         this.groupTemplateList.MinimumSize = new System.Drawing.Size(506, 140);
         this.groupTemplateList.Name = "groupTemplateList";
         this.groupTemplateList.Size = new System.Drawing.Size(506, 140);
         ultraListViewSubItemColumn1.Key = "SubItemColumn 0";
         ultraListViewSubItemColumn1.Text = "Version";
         this.groupTemplateList.SubItemColumns.AddRange(new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn[] {
            ultraListViewSubItemColumn1});
         this.groupTemplateList.TabIndex = 1;
         this.groupTemplateList.Text = "ultraListView1";
         this.groupTemplateList.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
         this.groupTemplateList.ViewSettingsDetails.AutoFitColumns = Infragistics.Win.UltraWinListView.AutoFitColumns.ResizeAllColumns;
         this.groupTemplateList.ViewSettingsDetails.FullRowSelect = true;
         this.groupTemplateList.ItemSelectionChanged += new Infragistics.Win.UltraWinListView.ItemSelectionChangedEventHandler(this.groupTemplateList_ItemSelectionChanged);
         this.groupTemplateList.ItemDoubleClick += new Infragistics.Win.UltraWinListView.ItemDoubleClickEventHandler(this.groupTemplateList_ItemDoubleClick);
         // 
         // SelectGroupTemplateDialog
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.cancelButton;
         this.CausesValidation = false;
         this.ClientSize = new System.Drawing.Size(530, 244);
         this.Controls.Add(this.ContentPanel);
         this.Controls.Add(this.SubmitPanel);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.MinimumSize = new System.Drawing.Size(422, 265);
         this.Name = "SelectGroupTemplateDialog";
         this.ShowInTaskbar = false;
         this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Select Tax Return Type";
         this.SubmitPanel.ResumeLayout(false);
         this.ContentPanel.ResumeLayout(false);
         this.ContentPanel.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.groupTemplateList)).EndInit();
         this.ResumeLayout(false);

      }

      #endregion

      private System.Windows.Forms.Panel SubmitPanel;
      private Infragistics.Win.Misc.UltraButton cancelButton;
      private Infragistics.Win.Misc.UltraButton okButton;
      private System.Windows.Forms.Panel ContentPanel;
      private Infragistics.Win.UltraWinListView.UltraListView groupTemplateList;
      private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel ultraFormattedLinkLabel1;
   }
}
