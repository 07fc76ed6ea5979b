using System;
using System.Windows.Forms;
namespace Intuit.Dalvevik.Wte.Service.Forms
{
    partial class AddFormToReturnDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel panel1;
        private Infragistics.Win.Misc.UltraButton myAddFormButton;
        private Infragistics.Win.Misc.UltraButton myCancelButton;
        private Panel panel2;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private AddFormToReturnView myAddFormView;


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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFormToReturnDialog));
            this.panel1 = new System.Windows.Forms.Panel();
            this.myAddFormButton = new Infragistics.Win.Misc.UltraButton();
            this.myCancelButton = new Infragistics.Win.Misc.UltraButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.myAddFormView = new AddFormToReturnView();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.myAddFormButton);
            this.panel1.Controls.Add(this.myCancelButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 439);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(524, 46);
            this.panel1.TabIndex = 1;
            // 
            // myAddFormButton
            // 
            this.myAddFormButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.myAddFormButton.Enabled = false;
            this.myAddFormButton.Location = new System.Drawing.Point(315, 11);
            this.myAddFormButton.Name = "myAddFormButton";
            this.myAddFormButton.Size = new System.Drawing.Size(116, 23);
            this.myAddFormButton.TabIndex = 0;
            this.myAddFormButton.Text = "Add or View Form";
            this.myAddFormButton.UseAppStyling = false;
            this.myAddFormButton.Click += new System.EventHandler(this.myAddFormButton_Click);
            // 
            // myCancelButton
            // 
            this.myCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.myCancelButton.Location = new System.Drawing.Point(437, 11);
            this.myCancelButton.Name = "myCancelButton";
            this.myCancelButton.Size = new System.Drawing.Size(75, 23);
            this.myCancelButton.TabIndex = 1;
            this.myCancelButton.Text = "Cancel";
            this.myCancelButton.UseAppStyling = false;
            this.myCancelButton.Click += new System.EventHandler(this.myCancelButton_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.myAddFormView);
            this.panel2.Controls.Add(this.ultraLabel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(524, 439);
            this.panel2.TabIndex = 0;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ultraLabel1.Font = new System.Drawing.Font("Arial", 9.75F);
            this.ultraLabel1.Location = new System.Drawing.Point(0, 0);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Padding = new System.Drawing.Size(10, 10);
            this.ultraLabel1.Size = new System.Drawing.Size(524, 68);
            this.ultraLabel1.TabIndex = 1;
            this.ultraLabel1.Text = "To add or view a form, select from the list below and press Add or View Form. You" +
                " can also type part of the form name in the search box to filter the list of ava" +
                "ilable forms.";
            // 
            // myAddFormView
            // 
            this.myAddFormView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myAddFormView.Location = new System.Drawing.Point(0, 68);
            this.myAddFormView.Name = "myAddFormView";
            this.myAddFormView.Size = new System.Drawing.Size(524, 371);
            this.myAddFormView.TabIndex = 0;
            // 
            // AddFormToReturnDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(524, 485);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(540, 491);
            this.Name = "AddFormToReturnDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add or View Form";
            this.Load += new System.EventHandler(this.AddFormToReturnDialog_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
