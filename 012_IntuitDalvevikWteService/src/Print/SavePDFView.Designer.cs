using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    partial class SavePDFView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override _override2 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool uTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Check Selection");
            Infragistics.Win.UltraWinToolbars.ButtonTool uTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Uncheck Selection");
            Infragistics.Win.UltraWinToolbars.UltraToolbar toolbar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("toolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool uTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Help");
            Infragistics.Win.UltraWinToolbars.ButtonTool uTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Help");
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Check Selection");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Uncheck Selection");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SavePDFView));
            this.previewButton = new Infragistics.Win.Misc.UltraButton();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.saveButton = new Infragistics.Win.Misc.UltraButton();
            this.footerGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.itemsToPrintGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.whatWillPrintTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.itemsToPrintTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.ultraGroupBox3 = new Infragistics.Win.Misc.UltraGroupBox();
            this.estimatedPagesCount = new Infragistics.Win.Misc.UltraLabel();
            this.estimatedPagesLabel = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel6 = new Infragistics.Win.Misc.UltraLabel();
            this._PrintView_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._PrintView_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._PrintView_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._PrintView_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.checkSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uncheckSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.footerGroupBox)).BeginInit();
            this.footerGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.itemsToPrintGroupBox)).BeginInit();
            this.itemsToPrintGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.whatWillPrintTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemsToPrintTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).BeginInit();
            this.ultraGroupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.panel1.SuspendLayout();
            this.checkContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // previewButton
            // 
            this.previewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.previewButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.previewButton.Location = new System.Drawing.Point(2, 1);
            this.previewButton.Name = "previewButton";
            this.previewButton.Size = new System.Drawing.Size(91, 23);
            this.previewButton.TabIndex = 7;
            this.previewButton.Text = "Pre&view PDF";
            this.previewButton.Click += new System.EventHandler(previewButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(497, 11);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 12;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(cancelButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(416, 11);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 11;
            this.saveButton.Text = "Save";
            this.saveButton.Click += new System.EventHandler(printButton_Click);
            // 
            // footerGroupBox
            // 
            appearance2.BackColor = System.Drawing.Color.Transparent;
            this.footerGroupBox.Appearance = appearance2;
            this.footerGroupBox.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.Rounded;
            this.footerGroupBox.Controls.Add(this.saveButton);
            this.footerGroupBox.Controls.Add(this.cancelButton);
            this.footerGroupBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.footerGroupBox.Location = new System.Drawing.Point(0, 418);
            this.footerGroupBox.Name = "footerGroupBox";
            this.footerGroupBox.Size = new System.Drawing.Size(584, 46);
            this.footerGroupBox.TabIndex = 9;
            // 
            // itemsToPrintGroupBox
            // 
            this.itemsToPrintGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.itemsToPrintGroupBox.Controls.Add(this.whatWillPrintTree);
            this.itemsToPrintGroupBox.Controls.Add(this.itemsToPrintTree);
            this.itemsToPrintGroupBox.Controls.Add(this.ultraGroupBox3);
            this.itemsToPrintGroupBox.Controls.Add(this.ultraLabel6);
            this.itemsToPrintGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.itemsToPrintGroupBox.Location = new System.Drawing.Point(6, 6);
            this.itemsToPrintGroupBox.Name = "itemsToPrintGroupBox";
            this.itemsToPrintGroupBox.Size = new System.Drawing.Size(572, 381);
            this.itemsToPrintGroupBox.TabIndex = 4;
            this.itemsToPrintGroupBox.Text = "Item(s) to save";
            // 
            // whatWillPrintTree
            // 
            this.whatWillPrintTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.whatWillPrintTree.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.whatWillPrintTree.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.whatWillPrintTree.Location = new System.Drawing.Point(276, 23);
            this.whatWillPrintTree.Name = "whatWillPrintTree";
            this.whatWillPrintTree.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
            this.whatWillPrintTree.NodeConnectorStyle = Infragistics.Win.UltraWinTree.NodeConnectorStyle.Dotted;
            _override1.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBoxTriState;
            this.whatWillPrintTree.Override = _override1;
            this.whatWillPrintTree.ScrollBounds = Infragistics.Win.UltraWinTree.ScrollBounds.ScrollToFill;
            this.whatWillPrintTree.SelectionBehavior = Infragistics.Win.UltraWinTree.SelectionBehavior.MultiSelect;
            this.whatWillPrintTree.Size = new System.Drawing.Size(287, 322);
            this.whatWillPrintTree.TabIndex = 6;
            this.whatWillPrintTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.whatWillPrintTree_MouseClick);
            this.whatWillPrintTree.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.whatWillPrintTree_AfterCheck);
            // 
            // itemsToPrintTree
            // 
            this.itemsToPrintTree.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            appearance3.BackColor = System.Drawing.Color.Transparent;
            appearance3.BackColor2 = System.Drawing.Color.Transparent;
            appearance3.BorderAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            this.itemsToPrintTree.Appearance = appearance3;
            this.itemsToPrintTree.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.itemsToPrintTree.DrawsFocusRect = Infragistics.Win.DefaultableBoolean.False;
            this.itemsToPrintTree.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.itemsToPrintTree.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.itemsToPrintTree.Location = new System.Drawing.Point(7, 19);
            this.itemsToPrintTree.Name = "itemsToPrintTree";
            this.itemsToPrintTree.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
            this.itemsToPrintTree.NodeConnectorStyle = Infragistics.Win.UltraWinTree.NodeConnectorStyle.None;
            appearance1.BackColor = System.Drawing.Color.Transparent;
            appearance1.ForeColor = System.Drawing.Color.Black;
            _override2.ActiveNodeAppearance = appearance1;
            _override2.NodeDoubleClickAction = Infragistics.Win.UltraWinTree.NodeDoubleClickAction.ToggleExpansion;
            _override2.NodeSpacingAfter = 1;
            _override2.NodeSpacingBefore = 2;
            _override2.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.OptionButton;
            _override2.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
            this.itemsToPrintTree.Override = _override2;
            this.itemsToPrintTree.Scrollable = Infragistics.Win.UltraWinTree.Scrollbar.ShowIfNeeded;
            this.itemsToPrintTree.ShowLines = false;
            this.itemsToPrintTree.ShowRootLines = false;
            this.itemsToPrintTree.Size = new System.Drawing.Size(271, 331);
            this.itemsToPrintTree.TabIndex = 5;
            this.itemsToPrintTree.BeforeCollapse += new Infragistics.Win.UltraWinTree.BeforeNodeChangedEventHandler(this.itemsToPrintTree_BeforeCollapse);
            this.itemsToPrintTree.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeNodeSelectEventHandler(this.itemsToPrintTree_BeforeSelect);
            this.itemsToPrintTree.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.itemsToPrintTree_AfterCheck);
            // 
            // ultraGroupBox3
            // 
            this.ultraGroupBox3.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.Rounded;
            this.ultraGroupBox3.Controls.Add(this.estimatedPagesCount);
            this.ultraGroupBox3.Controls.Add(this.previewButton);
            this.ultraGroupBox3.Controls.Add(this.estimatedPagesLabel);
            this.ultraGroupBox3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ultraGroupBox3.Location = new System.Drawing.Point(3, 351);
            this.ultraGroupBox3.Name = "ultraGroupBox3";
            this.ultraGroupBox3.Size = new System.Drawing.Size(566, 27);
            this.ultraGroupBox3.TabIndex = 7;
            // 
            // estimatedPagesCount
            // 
            this.estimatedPagesCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            appearance4.TextHAlignAsString = "Left";
            this.estimatedPagesCount.Appearance = appearance4;
            this.estimatedPagesCount.AutoSize = true;
            this.estimatedPagesCount.Location = new System.Drawing.Point(543, 4);
            this.estimatedPagesCount.Name = "estimatedPagesCount";
            this.estimatedPagesCount.Size = new System.Drawing.Size(12, 17);
            this.estimatedPagesCount.TabIndex = 9;
            this.estimatedPagesCount.Text = "0";
            // 
            // estimatedPagesLabel
            // 
            this.estimatedPagesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.estimatedPagesLabel.AutoSize = true;
            this.estimatedPagesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.estimatedPagesLabel.Location = new System.Drawing.Point(496, 4);
            this.estimatedPagesLabel.Name = "estimatedPagesLabel";
            this.estimatedPagesLabel.Size = new System.Drawing.Size(47, 17);
            this.estimatedPagesLabel.TabIndex = 8;
            this.estimatedPagesLabel.Text = "Pages:";
            // 
            // ultraLabel6
            // 
            appearance5.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.ultraLabel6.Appearance = appearance5;
            this.ultraLabel6.AutoSize = true;
            this.ultraLabel6.Location = new System.Drawing.Point(276, 1);
            this.ultraLabel6.Name = "ultraLabel6";
            this.ultraLabel6.Size = new System.Drawing.Size(142, 17);
            this.ultraLabel6.TabIndex = 9;
            this.ultraLabel6.Text = "What will save as PDF:";
            // 
            // _PrintView_Toolbars_Dock_Area_Left
            // 
            this._PrintView_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._PrintView_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._PrintView_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._PrintView_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._PrintView_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 25);
            this._PrintView_Toolbars_Dock_Area_Left.Name = "_PrintView_Toolbars_Dock_Area_Left";
            this._PrintView_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 439);
            this._PrintView_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.ultraToolbarsManager1.LockToolbars = true;
            this.ultraToolbarsManager1.MiniToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            uTool5,
            uTool6});
            this.ultraToolbarsManager1.MiniToolbar.ToolRowCount = 1;
            this.ultraToolbarsManager1.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.ultraToolbarsManager1.ShowQuickCustomizeButton = false;
            toolbar.DockedColumn = 0;
            toolbar.DockedRow = 0;
            toolbar.FloatingLocation = new System.Drawing.Point(1589, -211);
            toolbar.FloatingSize = new System.Drawing.Size(102, 48);
            toolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            uTool1});
            toolbar.Text = "toolbar";
            this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            toolbar});
            this.ultraToolbarsManager1.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager1.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            appearance27.Image = ((object)(resources.GetObject("appearance27.Image")));
            uTool3.SharedProps.AppearancesSmall.Appearance = appearance27;
            uTool3.SharedProps.Caption = "&Help";
            uTool3.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool12.SharedProps.Caption = "Check Selection";
            buttonTool14.SharedProps.Caption = "Uncheck Selection";
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            uTool3,
            buttonTool12,
            buttonTool14});
            this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
            // 
            // _PrintView_Toolbars_Dock_Area_Right
            // 
            this._PrintView_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._PrintView_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._PrintView_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._PrintView_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._PrintView_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(584, 25);
            this._PrintView_Toolbars_Dock_Area_Right.Name = "_PrintView_Toolbars_Dock_Area_Right";
            this._PrintView_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 439);
            this._PrintView_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _PrintView_Toolbars_Dock_Area_Top
            // 
            this._PrintView_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._PrintView_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._PrintView_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._PrintView_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._PrintView_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._PrintView_Toolbars_Dock_Area_Top.Name = "_PrintView_Toolbars_Dock_Area_Top";
            this._PrintView_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(584, 25);
            this._PrintView_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _PrintView_Toolbars_Dock_Area_Bottom
            // 
            this._PrintView_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._PrintView_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._PrintView_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._PrintView_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._PrintView_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 464);
            this._PrintView_Toolbars_Dock_Area_Bottom.Name = "_PrintView_Toolbars_Dock_Area_Bottom";
            this._PrintView_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(584, 0);
            this._PrintView_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.itemsToPrintGroupBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(584, 393);
            this.panel1.TabIndex = 10;
            // 
            // checkContextMenu
            // 
            this.checkContextMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkSelectionToolStripMenuItem,
            this.uncheckSelectionToolStripMenuItem});
            this.checkContextMenu.Name = "checkContextMenu";
            this.checkContextMenu.ShowImageMargin = false;
            this.checkContextMenu.Size = new System.Drawing.Size(141, 48);
            // 
            // checkSelectionToolStripMenuItem
            // 
            this.checkSelectionToolStripMenuItem.Name = "checkSelectionToolStripMenuItem";
            this.checkSelectionToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.checkSelectionToolStripMenuItem.Text = "Check Selection";
            this.checkSelectionToolStripMenuItem.Click += new System.EventHandler(this.checkSelectionToolStripMenuItem_Click);
            // 
            // uncheckSelectionToolStripMenuItem
            // 
            this.uncheckSelectionToolStripMenuItem.Name = "uncheckSelectionToolStripMenuItem";
            this.uncheckSelectionToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.uncheckSelectionToolStripMenuItem.Text = "Uncheck Selection";
            this.uncheckSelectionToolStripMenuItem.Click += new System.EventHandler(this.uncheckSelectionToolStripMenuItem_Click);
            // 
            // SavePDFView
            // 
            this.AcceptButton = this.saveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(584, 464);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.footerGroupBox);
            this.Controls.Add(this._PrintView_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._PrintView_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._PrintView_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._PrintView_Toolbars_Dock_Area_Bottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(600, 500);
            this.MinimizeBox = false;
            this.Name = "SavePDFView";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Save";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.footerGroupBox)).EndInit();
            this.footerGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.itemsToPrintGroupBox)).EndInit();
            this.itemsToPrintGroupBox.ResumeLayout(false);
            this.itemsToPrintGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.whatWillPrintTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemsToPrintTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).EndInit();
            this.ultraGroupBox3.ResumeLayout(false);
            this.ultraGroupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.checkContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private Infragistics.Win.Misc.UltraButton previewButton;
        private Infragistics.Win.Misc.UltraButton cancelButton;
        private Infragistics.Win.Misc.UltraButton saveButton;
        private Infragistics.Win.Misc.UltraGroupBox footerGroupBox;
        private Infragistics.Win.Misc.UltraGroupBox itemsToPrintGroupBox;
        private Infragistics.Win.UltraWinTree.UltraTree whatWillPrintTree;
        private Infragistics.Win.UltraWinTree.UltraTree itemsToPrintTree;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox3;
        private Infragistics.Win.Misc.UltraLabel estimatedPagesLabel;
        private Infragistics.Win.Misc.UltraLabel ultraLabel6;
        private Infragistics.Win.Misc.UltraLabel estimatedPagesCount;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _PrintView_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _PrintView_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _PrintView_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _PrintView_Toolbars_Dock_Area_Bottom;
        private Panel panel1;
        private ContextMenuStrip checkContextMenu;
        private ToolStripMenuItem checkSelectionToolStripMenuItem;
        private ToolStripMenuItem uncheckSelectionToolStripMenuItem; 

    }
}
