namespace Intuit.Dalvevik.Wte.Service.Forms
{
    partial class FormView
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormView));
            Infragistics.Win.Appearance appearance41 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance40 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance labelAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.FormView_Fill_Panel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.myBackToInterviewButton = new Infragistics.Win.Misc.UltraButton();
            this.myZoomCombo = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.myPrintFormButton = new Infragistics.Win.Misc.UltraButton();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.myRemoveFormButton = new Infragistics.Win.Misc.UltraButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.myZoomCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // FormView_Fill_Panel
            // 
            this.FormView_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormView_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FormView_Fill_Panel.Location = new System.Drawing.Point(0, 0);
            this.FormView_Fill_Panel.Name = "FormView_Fill_Panel";
            this.FormView_Fill_Panel.Size = new System.Drawing.Size(630, 632);
            this.FormView_Fill_Panel.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(164)))), ((int)(((byte)(164)))));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.myBackToInterviewButton);
            this.panel1.Controls.Add(this.myZoomCombo);
            this.panel1.Controls.Add(this.myPrintFormButton);
            this.panel1.Controls.Add(this.ultraLabel1);
            this.panel1.Controls.Add(this.myRemoveFormButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 632);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(630, 34);
            this.panel1.TabIndex = 3;
            // 
            // myBackToInterviewButton
            // 
            this.myBackToInterviewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance42.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance42.ForeColor = System.Drawing.Color.Black;
            appearance42.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance42.ImageBackground")));
            appearance42.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(10, 0, 10, 0);
            this.myBackToInterviewButton.Appearance = appearance42;
            this.myBackToInterviewButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            appearance41.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance41.ImageBackground")));
            appearance41.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(10, 0, 10, 0);
            this.myBackToInterviewButton.HotTrackAppearance = appearance41;
            this.myBackToInterviewButton.Location = new System.Drawing.Point(516, 3);
            this.myBackToInterviewButton.Name = "myBackToInterviewButton";
            appearance40.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance40.ImageBackground")));
            appearance40.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(10, 0, 10, 0);
            this.myBackToInterviewButton.PressedAppearance = appearance40;
            this.myBackToInterviewButton.Size = new System.Drawing.Size(107, 22);
            this.myBackToInterviewButton.TabIndex = 6;
            this.myBackToInterviewButton.Text = "Back to Interview";
            this.myBackToInterviewButton.UseAppStyling = false;
            this.myBackToInterviewButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.myBackToInterviewButton.Click += new System.EventHandler(this.myBackToInterviewButton_Click);
            // 
            // myZoomCombo
            // 
            this.myZoomCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.myZoomCombo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            valueListItem1.DataValue = 10;
            valueListItem1.DisplayText = "10%";
            valueListItem2.DataValue = 50;
            valueListItem2.DisplayText = "50%";
            valueListItem3.DataValue = 75;
            valueListItem3.DisplayText = "75%";
            valueListItem4.DataValue = 100;
            valueListItem4.DisplayText = "100%";
            valueListItem5.DataValue = 125;
            valueListItem5.DisplayText = "125%";
            valueListItem6.DataValue = 150;
            valueListItem6.DisplayText = "150%";
            valueListItem7.DataValue = 175;
            valueListItem7.DisplayText = "175%";
            valueListItem8.DataValue = 200;
            valueListItem8.DisplayText = "200%";
            valueListItem9.DataValue = 250;
            valueListItem9.DisplayText = "250%";
            valueListItem10.DataValue = 300;
            valueListItem10.DisplayText = "300%";
            this.myZoomCombo.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5,
            valueListItem6,
            valueListItem7,
            valueListItem8,
            valueListItem9,
            valueListItem10});
            this.myZoomCombo.Location = new System.Drawing.Point(206, 4);
            this.myZoomCombo.Name = "myZoomCombo";
            this.myZoomCombo.Size = new System.Drawing.Size(144, 21);
            this.myZoomCombo.TabIndex = 3;
            this.myZoomCombo.TextChanged += new System.EventHandler(this.myZoomCombo_TextChanged);
            // 
            // myPrintFormButton
            // 
            appearance37.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance37.ForeColor = System.Drawing.Color.Black;
            appearance37.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance37.ImageBackground")));
            appearance37.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(10, 0, 10, 0);
            this.myPrintFormButton.Appearance = appearance37;
            this.myPrintFormButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            appearance38.ForeColor = System.Drawing.Color.Black;
            appearance38.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance38.ImageBackground")));
            appearance38.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(10, 0, 10, 0);
            this.myPrintFormButton.HotTrackAppearance = appearance38;
            this.myPrintFormButton.Location = new System.Drawing.Point(3, 4);
            this.myPrintFormButton.Name = "myPrintFormButton";
            appearance39.ForeColor = System.Drawing.Color.Black;
            appearance39.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance39.ImageBackground")));
            appearance39.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(10, 0, 10, 0);
            this.myPrintFormButton.PressedAppearance = appearance39;
            this.myPrintFormButton.ShowOutline = false;
            this.myPrintFormButton.Size = new System.Drawing.Size(36, 22);
            this.myPrintFormButton.TabIndex = 1;
            this.myPrintFormButton.Text = "Print";
            this.myPrintFormButton.UseAppStyling = false;
            this.myPrintFormButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.myPrintFormButton.Click += new System.EventHandler(this.myPrintFormButton_Click);
            // 
            // ultraLabel1
            // 
            labelAppearance.ForeColor = System.Drawing.Color.White;
            this.ultraLabel1.Appearance = labelAppearance;
            this.ultraLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ultraLabel1.Location = new System.Drawing.Point(168, 6);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(43, 23);
            this.ultraLabel1.TabIndex = 4;
            this.ultraLabel1.Text = "Zoom";
            // 
            // myRemoveFormButton
            // 
            appearance1.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance1.ForeColor = System.Drawing.Color.Black;
            appearance1.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance1.ImageBackground")));
            appearance1.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(10, 0, 10, 0);
            this.myRemoveFormButton.Appearance = appearance1;
            this.myRemoveFormButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Borderless;
            appearance2.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance2.ImageBackground")));
            appearance2.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(10, 0, 10, 0);
            this.myRemoveFormButton.HotTrackAppearance = appearance2;
            this.myRemoveFormButton.Location = new System.Drawing.Point(45, 4);
            this.myRemoveFormButton.Name = "myRemoveFormButton";
            appearance3.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance3.ImageBackground")));
            appearance3.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(10, 0, 10, 0);
            this.myRemoveFormButton.PressedAppearance = appearance3;
            this.myRemoveFormButton.Size = new System.Drawing.Size(72, 22);
            this.myRemoveFormButton.TabIndex = 2;
            this.myRemoveFormButton.Text = "Delete Form";
            this.myRemoveFormButton.UseAppStyling = false;
            this.myRemoveFormButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.myRemoveFormButton.Click += new System.EventHandler(this.myRemoveFormButton_Click);
            // 
            // FormView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FormView_Fill_Panel);
            this.Controls.Add(this.panel1);
            this.Name = "FormView";
            this.Size = new System.Drawing.Size(630, 666);
            this.Load += new System.EventHandler(this.FormView_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.myZoomCombo)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel FormView_Fill_Panel;
        private System.Windows.Forms.Panel panel1;
        private Infragistics.Win.Misc.UltraButton myRemoveFormButton;
        private Infragistics.Win.Misc.UltraButton myPrintFormButton;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor myZoomCombo;
        private Infragistics.Win.Misc.UltraButton myBackToInterviewButton;
    }
}
