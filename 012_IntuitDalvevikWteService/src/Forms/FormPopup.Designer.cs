using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    partial class FormPopup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel panel1;
        private Infragistics.Win.Misc.UltraButton myCloseButton;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormPopup_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormPopup_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormPopup_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormPopup_Toolbars_Dock_Area_Bottom;
        private Panel myContentPanel;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Panel myFormPanel;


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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool ultraToolbarsManager1_UIElement_Magnify = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Magnify");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_Print = new Infragistics.Win.UltraWinToolbars.ButtonTool("Print");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_Print1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Print");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_Help = new Infragistics.Win.UltraWinToolbars.ButtonTool("Help");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool ultraToolbarsManager1_UIElement_Magnify1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Magnify");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("20%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_50 = new Infragistics.Win.UltraWinToolbars.ButtonTool("50%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_75 = new Infragistics.Win.UltraWinToolbars.ButtonTool("75%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_100 = new Infragistics.Win.UltraWinToolbars.ButtonTool("100%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_200 = new Infragistics.Win.UltraWinToolbars.ButtonTool("200%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_300 = new Infragistics.Win.UltraWinToolbars.ButtonTool("300%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_201 = new Infragistics.Win.UltraWinToolbars.ButtonTool("20%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_501 = new Infragistics.Win.UltraWinToolbars.ButtonTool("50%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_751 = new Infragistics.Win.UltraWinToolbars.ButtonTool("75%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_751267624598 = new Infragistics.Win.UltraWinToolbars.ButtonTool("100%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_200289394904 = new Infragistics.Win.UltraWinToolbars.ButtonTool("200%");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraToolbarsManager1_UIElement_ScaleFactor_300788459191 = new Infragistics.Win.UltraWinToolbars.ButtonTool("300%");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPopup));
            this.panel1 = new System.Windows.Forms.Panel();
            this.myCloseButton = new Infragistics.Win.Misc.UltraButton();
            this._FormPopup_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormPopup_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormPopup_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormPopup_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.myContentPanel = new System.Windows.Forms.Panel();
            this.myFormPanel = new System.Windows.Forms.Panel();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this.panel1.SuspendLayout();
            this.myContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.myCloseButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 518);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(784, 46);
            this.panel1.TabIndex = 0;
            // 
            // myCloseButton
            // 
            this.myCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.myCloseButton.Location = new System.Drawing.Point(697, 11);
            this.myCloseButton.Name = "myCloseButton";
            this.myCloseButton.Size = new System.Drawing.Size(75, 23);
            this.myCloseButton.TabIndex = 0;
            this.myCloseButton.Text = "Close";
            this.myCloseButton.Click += new System.EventHandler(this.myCloseButton_Click);
            // 
            // _FormPopup_Toolbars_Dock_Area_Left
            // 
            this._FormPopup_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormPopup_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._FormPopup_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._FormPopup_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormPopup_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 25);
            this._FormPopup_Toolbars_Dock_Area_Left.Name = "_FormPopup_Toolbars_Dock_Area_Left";
            this._FormPopup_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 539);
            this._FormPopup_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _FormPopup_Toolbars_Dock_Area_Right
            // 
            this._FormPopup_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormPopup_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._FormPopup_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._FormPopup_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormPopup_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(784, 25);
            this._FormPopup_Toolbars_Dock_Area_Right.Name = "_FormPopup_Toolbars_Dock_Area_Right";
            this._FormPopup_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 539);
            this._FormPopup_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _FormPopup_Toolbars_Dock_Area_Top
            // 
            this._FormPopup_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormPopup_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._FormPopup_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._FormPopup_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormPopup_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._FormPopup_Toolbars_Dock_Area_Top.Name = "_FormPopup_Toolbars_Dock_Area_Top";
            this._FormPopup_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(784, 25);
            this._FormPopup_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _FormPopup_Toolbars_Dock_Area_Bottom
            // 
            this._FormPopup_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormPopup_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._FormPopup_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._FormPopup_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormPopup_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 564);
            this._FormPopup_Toolbars_Dock_Area_Bottom.Name = "_FormPopup_Toolbars_Dock_Area_Bottom";
            this._FormPopup_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(784, 0);
            this._FormPopup_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // myContentPanel
            // 
            this.myContentPanel.BackColor = System.Drawing.Color.White;
            this.myContentPanel.Controls.Add(this.myFormPanel);
            this.myContentPanel.Controls.Add(this.ultraLabel1);
            this.myContentPanel.Dock = DockStyle.Fill;
            this.myContentPanel.Location = new System.Drawing.Point(0, 25);
            this.myContentPanel.Name = "myContentPanel";
            this.myContentPanel.Size = new System.Drawing.Size(784, 493);
            this.myContentPanel.TabIndex = 5;
            // 
            // myFormPanel
            // 
            this.myFormPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.myFormPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.myFormPanel.Location = new System.Drawing.Point(13, 54);
            this.myFormPanel.Name = "myFormPanel";
            this.myFormPanel.Size = new System.Drawing.Size(759, 433);
            this.myFormPanel.TabIndex = 1;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraLabel1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ultraLabel1.Location = new System.Drawing.Point(13, 7);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(759, 40);
            this.ultraLabel1.TabIndex = 0;
            this.ultraLabel1.Text = "You can view or edit your form below.  You can also print, or change the magnification of the form using the toolbar above.";
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.ultraToolbarsManager1.LockToolbars = true;
            this.ultraToolbarsManager1.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.ultraToolbarsManager1.ShowQuickCustomizeButton = false;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            ultraToolbarsManager1_UIElement_Magnify,
            ultraToolbarsManager1_UIElement_Print});
            ultraToolbar1.Text = "UltraToolbar1";
            this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            this.ultraToolbarsManager1.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager1.ToolbarSettings.CaptionPlacement = Infragistics.Win.TextPlacement.LastColumn;
            this.ultraToolbarsManager1.ToolbarSettings.ToolDisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            appearance2.Image = global::Intuit.Dalvevik.Wte.Service.Forms.Properties.Resources.icn_tools_printcenter_off;
            ultraToolbarsManager1_UIElement_Print1.SharedProps.AppearancesSmall.Appearance = appearance2;
            ultraToolbarsManager1_UIElement_Print1.SharedProps.Caption = "Print";
            appearance3.Image = global::Intuit.Dalvevik.Wte.Service.Forms.Properties.Resources.icn_tools_helpcenter_off;
            ultraToolbarsManager1_UIElement_Help.SharedProps.AppearancesSmall.Appearance = appearance3;
            ultraToolbarsManager1_UIElement_Help.SharedProps.Caption = "Help";
            appearance4.Image = ((object)(resources.GetObject("appearance15.Image")));
            ultraToolbarsManager1_UIElement_Magnify1.SharedProps.AppearancesSmall.Appearance = appearance4;
            ultraToolbarsManager1_UIElement_Magnify1.SharedProps.Caption = "Magnify";
            ultraToolbarsManager1_UIElement_Magnify1.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            ultraToolbarsManager1_UIElement_Magnify1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            ultraToolbarsManager1_UIElement_ScaleFactor_20,
            ultraToolbarsManager1_UIElement_ScaleFactor_50,
            ultraToolbarsManager1_UIElement_ScaleFactor_75,
            ultraToolbarsManager1_UIElement_ScaleFactor_100,
            ultraToolbarsManager1_UIElement_ScaleFactor_200,
            ultraToolbarsManager1_UIElement_ScaleFactor_300});
            ultraToolbarsManager1_UIElement_ScaleFactor_201.SharedProps.Caption = "20%";
            ultraToolbarsManager1_UIElement_ScaleFactor_501.SharedProps.Caption = "50%";
            ultraToolbarsManager1_UIElement_ScaleFactor_751.SharedProps.Caption = "75%";
            ultraToolbarsManager1_UIElement_ScaleFactor_751267624598.SharedProps.Caption = "100%";
            ultraToolbarsManager1_UIElement_ScaleFactor_200289394904.SharedProps.Caption = "200%";
            ultraToolbarsManager1_UIElement_ScaleFactor_300788459191.SharedProps.Caption = "300%";
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            ultraToolbarsManager1_UIElement_Print1,
            ultraToolbarsManager1_UIElement_Help,
            ultraToolbarsManager1_UIElement_Magnify1,
            ultraToolbarsManager1_UIElement_ScaleFactor_201,
            ultraToolbarsManager1_UIElement_ScaleFactor_501,
            ultraToolbarsManager1_UIElement_ScaleFactor_751,
            ultraToolbarsManager1_UIElement_ScaleFactor_751267624598,
            ultraToolbarsManager1_UIElement_ScaleFactor_200289394904,
            ultraToolbarsManager1_UIElement_ScaleFactor_300788459191});
            this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
            // 
            // FormPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 564);
            this.Controls.Add(this.myContentPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._FormPopup_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._FormPopup_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._FormPopup_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._FormPopup_Toolbars_Dock_Area_Bottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(430, 315);
            this.Name = "FormPopup";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Form Popup";
            this.Load += new System.EventHandler(this.FormPopup_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormPopup_FormClosed);
            this.panel1.ResumeLayout(false);
            this.myContentPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
