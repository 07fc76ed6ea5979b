/*
 * Defines a fixed WinForms panel used as an IExternalContentUserControl to show an "External
 * Content Error" heading and three text labels. The SystemName, FileName and Content properties
 * read and write those labels directly, and no other state is kept. The layout is built once in
 * the constructor by the designer routine, and Dispose releases the designer's component
 * container.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    public class ExternalContentError : UserControl, IExternalContentUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelSystem;
        private System.Windows.Forms.Label labelFile;
        private System.Windows.Forms.Label labelContent;

        public ExternalContentError()
        {
            InitializeComponent();
        }
        #region IExternalContentUserControl Members

        /// <summary>
        /// Setting this replaces the whole label text, including the "System:" caption shown at
        /// design time, so the caller must supply any caption it wants.
        /// </summary>
        public string SystemName
        {
            get { return labelSystem.Text; }
            set { labelSystem.Text = value; }
        }

        public string FileName
        {
            get { return labelFile.Text; }
            set { labelFile.Text = value; }
        }

        public string Content
        {
            get { return labelContent.Text; }
            set { labelContent.Text = value; }
        }

        #endregion
        #region InitializeControl Methods
        /// <summary>
        /// Nothing needs preparing because InitializeComponent has already built every label in the
        /// constructor.
        /// </summary>
        public void InitializeControl()
        {
            // do nothing here. Added to fulfill the interface.
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The container is only disposed on an explicit Dispose call, not during finalization,
            // and it stays null unless components are added to it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Labels are stacked at x=21 at y=13, 45, 72 and 99, and all use AutoSize, so long values
        /// widen the label instead of wrapping. SuspendLayout and ResumeLayout batch the layout
        /// work into a single pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.labelSystem = new System.Windows.Forms.Label();
            this.labelFile = new System.Windows.Forms.Label();
            this.labelContent = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(110, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "External Content Error";
            // 
            // labelSystem
            // 
            this.labelSystem.AutoSize = true;
            this.labelSystem.Location = new System.Drawing.Point(21, 45);
            this.labelSystem.Name = "labelSystem";
            this.labelSystem.Size = new System.Drawing.Size(44, 13);
            this.labelSystem.TabIndex = 1;
            this.labelSystem.Text = "System:";
            // 
            // labelFile
            // 
            this.labelFile.AutoSize = true;
            this.labelFile.Location = new System.Drawing.Point(21, 72);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new System.Drawing.Size(26, 13);
            this.labelFile.TabIndex = 2;
            this.labelFile.Text = "File:";
            // 
            // labelContent
            // 
            this.labelContent.AutoSize = true;
            this.labelContent.Location = new System.Drawing.Point(21, 99);
            this.labelContent.Name = "labelContent";
            this.labelContent.Size = new System.Drawing.Size(47, 13);
            this.labelContent.TabIndex = 3;
            this.labelContent.Text = "Content:";
            // 
            // ExternalContentError
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelContent);
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.labelSystem);
            this.Controls.Add(this.label1);
            this.Name = "ExternalContentError";
            this.Size = new System.Drawing.Size(364, 277);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
