/*
 * Shows a resizable popup dialog that hosts a form control and routes its toolbar buttons to
 * actions. The constructor takes the form address, field index and element index from the event
 * args and gives them to the host accessor. It docks the host's control inside myFormPanel and
 * builds a presenter from the same args. Print and Remove go to the presenter, Sort, Delete Line
 * and Insert Line go to host.Execute by command name, and Help raises RequestHelp. On close, the
 * host control is hidden and disposed, and then the presenter is disposed.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Interop;

using Infragistics.Win.UltraWinToolbars;

using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service;


namespace Intuit.Dalvevik.Wte.Service.Forms {
    /// <summary>The view of the itemization popup form</summary>
    public class ItemizationView : Form {
        /// <summary>The backing object for the view itself</summary>
        private IFormsViewControlAccessor myHost;

        #region Interface
        /// <summary>Initializes a new instance of the itemization popup</summary>
        /// <param name="hostAccessor">Access to the host control of this itemization popup</param>
        /// <param name="e">Event constructor parameters</param>
        public ItemizationView(IFormsViewControlAccessor hostAccessor, ItemizationDisplayEventArgs e) {
            InitializeComponent();

            // if the host accessor is null, just create the supported data model control
            if ( hostAccessor == null ) {
                // With no accessor given, a default CoreFormsViewControlAccessor is built, so
                // myHost is never null after this branch.
                this.myHost = new CoreFormsViewControlAccessor();
            } else {
                this.myHost = hostAccessor;
            }

            // e is dereferenced here with no check, so a null e throws before any control is
            // added.
            this.myHost.FormAddress = e.FormAddress;
            this.myHost.FieldIndex = e.FieldIndex;
            this.myHost.ElementIndex = e.ElementIndex;

            // Filling the panel makes the host control follow myFormPanel, which is anchored on
            // all four sides and so resizes with the dialog.
            this.myHost.Control.Dock = DockStyle.Fill;
            this.myFormPanel.Controls.Add(this.myHost.Control);

            // Create the presenter
            this.Presenter = new ItemizationPresenter(e);
        }

        /// <summary>Gets the presenter</summary>
        public ItemizationPresenter Presenter { get; set; }
        #endregion

        #region Events
        /// <summary>Occurs when the user has invoked a context sensitive help action</summary>
        public event EventHandler<DisplayHelpEventArgs> RequestHelp;
        #endregion

        #region Button Event Handlers
        /// <summary>Handles the button clicked event</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myCloseButton_Click(object sender, EventArgs e) {
            // CloseItemization runs before Close, because Close raises FormClosed, which disposes
            // the presenter.
            this.Presenter.CloseItemization();
            this.Close();
        }
        #endregion

        #region Event Handlers

        /// <summary>Handles the event that the user has selected a tool</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ultraToolbarsManager1_ToolClick(object sender, ToolClickEventArgs e) {
            // Keys match the ButtonTool keys built in InitializeComponent. Keys with no case, such
            // as the zoom entries, do nothing.
            switch ( e.Tool.Key ) {
                case "Print":
                    this.Presenter.PrintForm();
                    break;
                case "Help":
                    // The event is raised only when something has subscribed, so with no handler
                    // Help does nothing. Each click builds fresh args of POPUP type with a fixed
                    // screen id.
                    if ( this.RequestHelp != null ) {
                        DisplayHelpEventArgs hea = new DisplayHelpEventArgs();
                        hea.Type = HelpType.POPUP;
                        hea.ScreenId = "scr8670";
                        hea.PopupHelp = false;
                        this.RequestHelp(this, hea);
                    }
                    break;
                case "Sort":
                    // Handle the gui event in core
                    myHost.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditSortTable", EventArgs.Empty);
                    break;
                case "Delete Line":
                    // Handle the gui event in core
                    myHost.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditDeleteTableRow", EventArgs.Empty);
                    break;
                case "Insert Line":
                    // Handle the gui event in core
                    myHost.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditInsertTableRow", EventArgs.Empty);
                    break;
                case "Remove":
                    // Remove the itemization
                    if ( this.Presenter.RemoveItemization(false) ) {
                        this.Close();
                    }
                    
                    break;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>Method to handle the Form Closed event</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemizationView_FormClosed(object sender, FormClosedEventArgs e) {
            // Teardown order is PrepareToClose, then hide and dispose the host control that the
            // constructor put in myFormPanel, and only then dispose the presenter.
            this.myHost.PrepareToClose();
            this.myHost.Control.SuspendLayout();
            this.myHost.Control.Visible = false;
            this.myHost.Control.Dispose();
            this.Presenter.Dispose();
        }
        #endregion

        #region Class Events

        private void ItemizationView_Load(object sender, EventArgs e) {

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private Infragistics.Win.Misc.UltraButton myCloseButton;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormPopup_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormPopup_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormPopup_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormPopup_Toolbars_Dock_Area_Bottom;
        private System.Windows.Forms.Panel myContentPanel;
        /// <summary>
        /// Parent panel for the host control added in the constructor.
        /// </summary>
        private System.Windows.Forms.Panel myFormPanel;

        protected override void Dispose(bool disposing) {
            if ( disposing && ( this.components != null ) ) {
                // The components container also owns ultraToolbarsManager1, which is created with
                // it in InitializeComponent.
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The toolbar shows Sort, Insert Line, Delete Line, Remove, Print and Help in that order.
        /// Captions, images and tooltips are set on the manager-level tools that share those keys.
        /// The client area is 564 by 444, with a 580 by 480 minimum window size.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Sort");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Insert Line");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete Line");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Remove");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Print");
            Infragistics.Win.UltraWinToolbars.ButtonTool show_help_button_tool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Help");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Print");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Help");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Magnify");
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("20%");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("50%");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("75%");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("100%");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("200%");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("300%");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolZoom1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("20%");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolZoom2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("50%");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolZoom3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("75%");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolZoom4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("100%");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolZoom5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("200%");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolZoom6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("300%");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Sort");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete Line");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Insert Line");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Remove");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemizationView));
            this.panel1 = new System.Windows.Forms.Panel();
            this.myCloseButton = new Infragistics.Win.Misc.UltraButton();
            this._FormPopup_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._FormPopup_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormPopup_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormPopup_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.myContentPanel = new System.Windows.Forms.Panel();
            this.myFormPanel = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.myContentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.myCloseButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 398);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(564, 46);
            this.panel1.TabIndex = 0;
            // 
            // myCloseButton
            // 
            this.myCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.myCloseButton.Location = new System.Drawing.Point(477, 11);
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
            this._FormPopup_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 74);
            this._FormPopup_Toolbars_Dock_Area_Left.Name = "_FormPopup_Toolbars_Dock_Area_Left";
            this._FormPopup_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 370);
            this._FormPopup_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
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
            buttonTool3,
            buttonTool6,
            buttonTool5,
            buttonTool1,
            buttonTool2,
            show_help_button_tool});
            ultraToolbar1.Text = "UltraToolbar1";
            this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            this.ultraToolbarsManager1.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            this.ultraToolbarsManager1.ToolbarSettings.CaptionPlacement = Infragistics.Win.TextPlacement.BelowImage;
            this.ultraToolbarsManager1.ToolbarSettings.ToolDisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance7.Image = global::Intuit.Dalvevik.Wte.Service.Forms.Properties.Resources.icn_tools_printcenter_off;
            buttonTool4.SharedProps.AppearancesSmall.Appearance = appearance7;
            buttonTool4.SharedProps.Caption = "Print";
            buttonTool4.SharedProps.ToolTipText = "Print this supporting detail";
            appearance8.Image = global::Intuit.Dalvevik.Wte.Service.Forms.Properties.Resources.icn_tools_helpcenter_off;
            buttonTool13.SharedProps.AppearancesSmall.Appearance = appearance8;
            buttonTool13.SharedProps.Caption = "Help";
            appearance9.Image = ((object)(resources.GetObject("appearance15.Image")));
            popupMenuTool1.SharedProps.AppearancesSmall.Appearance = appearance9;
            popupMenuTool1.SharedProps.Caption = "Magnify";
            popupMenuTool1.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool15,
            buttonTool16,
            buttonTool12,
            buttonTool14,
            buttonTool10,
            buttonTool11});
            toolZoom1.SharedProps.Caption = "10%";
            toolZoom2.SharedProps.Caption = "50%";
            toolZoom3.SharedProps.Caption = "75%";
            toolZoom4.SharedProps.Caption = "100%";
            toolZoom5.SharedProps.Caption = "200%";
            toolZoom6.SharedProps.Caption = "300%";
            appearance4.Image = ((object)(resources.GetObject("appearance11.Image")));
            buttonTool.SharedProps.AppearancesSmall.Appearance = appearance4;
            buttonTool.SharedProps.Caption = "Sort";
            buttonTool.SharedProps.ToolTipText = "Sort the supporting details alphabetically by description";
            appearance3.Image = ((object)(resources.GetObject("appearance17.Image")));
            buttonTool8.SharedProps.AppearancesSmall.Appearance = appearance3;
            buttonTool8.SharedProps.Caption = "Delete Line";
            buttonTool8.SharedProps.ToolTipText = "Delete the current supporting detail line item";
            appearance2.Image = ((object)(resources.GetObject("appearance16.Image")));
            buttonTool9.SharedProps.AppearancesSmall.Appearance = appearance2;
            buttonTool9.SharedProps.Caption = "Insert Line";
            buttonTool9.SharedProps.ToolTipText = "Insert a new detail line";
            appearance1.Image = global::Intuit.Dalvevik.Wte.Service.Forms.Properties.Resources.del_24;
            buttonTool7.SharedProps.AppearancesSmall.Appearance = appearance1;
            buttonTool7.SharedProps.Caption = "Remove";
            buttonTool7.SharedProps.ToolTipText = "Completely remove this supporting detail";
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool4,
            buttonTool13,
            popupMenuTool1,
            toolZoom1,
            toolZoom2,
            toolZoom3,
            toolZoom4,
            toolZoom5,
            toolZoom6,
            buttonTool,
            buttonTool8,
            buttonTool9,
            buttonTool7});
            this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
            // 
            // _FormPopup_Toolbars_Dock_Area_Right
            // 
            this._FormPopup_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormPopup_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._FormPopup_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._FormPopup_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormPopup_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(564, 74);
            this._FormPopup_Toolbars_Dock_Area_Right.Name = "_FormPopup_Toolbars_Dock_Area_Right";
            this._FormPopup_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 370);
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
            this._FormPopup_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(564, 74);
            this._FormPopup_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _FormPopup_Toolbars_Dock_Area_Bottom
            // 
            this._FormPopup_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormPopup_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._FormPopup_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._FormPopup_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormPopup_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 444);
            this._FormPopup_Toolbars_Dock_Area_Bottom.Name = "_FormPopup_Toolbars_Dock_Area_Bottom";
            this._FormPopup_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(564, 0);
            this._FormPopup_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // myContentPanel
            // 
            this.myContentPanel.BackColor = System.Drawing.Color.White;
            this.myContentPanel.Controls.Add(this.myFormPanel);
            this.myContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myContentPanel.Location = new System.Drawing.Point(0, 74);
            this.myContentPanel.Name = "myContentPanel";
            this.myContentPanel.Size = new System.Drawing.Size(564, 370);
            this.myContentPanel.TabIndex = 5;
            // 
            // myFormPanel
            // 
            this.myFormPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.myFormPanel.BackColor = System.Drawing.Color.White;
            this.myFormPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.myFormPanel.Location = new System.Drawing.Point(12, 6);
            this.myFormPanel.Name = "myFormPanel";
            this.myFormPanel.Size = new System.Drawing.Size(540, 312);
            this.myFormPanel.TabIndex = 1;
            // 
            // ItemizationView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(564, 444);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.myContentPanel);
            this.Controls.Add(this._FormPopup_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._FormPopup_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._FormPopup_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._FormPopup_Toolbars_Dock_Area_Bottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(580, 480);
            this.Name = "ItemizationView";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Supporting Details";
            this.Load += new System.EventHandler(this.ItemizationView_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ItemizationView_FormClosed);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.myContentPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
