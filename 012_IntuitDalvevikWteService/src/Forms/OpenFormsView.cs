/*
 * A Windows Forms control that lists form copies as a two-level tree built from
 * OpenFormsPresenter.PorCopies: one parent node per ContainerCopyList and one child per
 * ContainerCopy. The tree is rebuilt when the presenter raises PropertyChanged and
 * ComparePorCopies reports a different list. Clicking a node or pressing Enter on it passes the
 * selected copy to the presenter's CreateShowForm. The add button publishes a dialog prompt
 * through ServiceMediator. The presenter is disposed through a Disposer component that is
 * registered on Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

using Infragistics.Win.UltraWinTree;
using Infragistics.Win.Misc;
using Infragistics.Win;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public class OpenFormsView : UserControl
    {
        #region Fields

        OpenFormsPresenter myPresenter;
        /// <summary>
        /// Holds the list drawn by the last GetPorCopies call, so that PropertyChanged can compare
        /// it with the presenter's current list.
        /// </summary>
        IList<ContainerCopyList> myCurrentPorList;
        /// <summary>
        /// InitializeComponent never assigns this field, so it stays null until Load creates the
        /// container that holds the Disposer.
        /// </summary>
        IContainer components;
        UltraTree myPorTree;
        Panel panel1;
        UltraButton myAddFormButton;
        Panel panel2;
        UltraLabel ultraLabel2;
        Panel panel3;
        Panel panel4;
        Panel panel5;
        Panel panel6;
        Panel panel7;
        Label label1;
        #endregion


        #region Constructor(s)
        public OpenFormsView()
        {
            // Must run before GetPorCopies, because myPorTree is only created here.
            InitializeComponent();

            myPresenter = new OpenFormsPresenter();
            myPresenter.PropertyChanged += new PropertyChangedEventHandler(myPresenter_PropertyChanged);
            GetPorCopies();
        }
        #endregion Constructor(s)


        #region Properties

        public OpenFormsPresenter Presenter
        {
            get
            {
                return myPresenter;
            }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// This handler runs for every property change, but the tree is cleared and rebuilt only
        /// when ComparePorCopies returns false.
        /// </summary>
        private void myPresenter_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            IList<ContainerCopyList> porList = myPresenter.PorCopies;
            if (!myPresenter.ComparePorCopies(myCurrentPorList, porList))
            {
                GetPorCopies();
            }
        }

        private void GetPorCopies()
        {
            myPorTree.Nodes.Clear();

            IList<ContainerCopyList> porcopies = myPresenter.PorCopies;
            myCurrentPorList = porcopies;

            foreach (ContainerCopyList copylist in porcopies)
            {
                UltraTreeNode parentNode = myPorTree.Nodes.Add(copylist.Parent.Address, copylist.Parent.Template.Title);
                // Parent nodes carry the ContainerCopyList rather than a ContainerCopy, so
                // OpenSelectedForm's cast yields null for them and clicking a parent opens
                // nothing.
                parentNode.Tag = copylist;

                // Add actual form copies
                foreach (ContainerCopy copy in copylist.Containers)
                {
                    AddItem(parentNode, copy);
                }
            }

            // Expand all to make sure all the parent nodes are visible
            myPorTree.ExpandAll();
        }

        private void AddItem(UltraTreeNode parent, ContainerCopy toAdd)
        {
            // Add actual for copy node to tree
            UltraTreeNode node = parent.Nodes.Add(toAdd.Address, toAdd.LongName);
            // OpenSelectedForm reads this Tag to find which copy to open.
            node.Tag = toAdd;
            // Bold is set on the normal, active and selected appearances, so a copy that is part
            // of the return stays bold while it is highlighted.
            if (toAdd.PartOfReturn == true)
            {
                node.Override.NodeAppearance.FontData.Bold = DefaultableBoolean.True;
                node.Override.ActiveNodeAppearance.FontData.Bold = DefaultableBoolean.True;
                node.Override.SelectedNodeAppearance.FontData.Bold = DefaultableBoolean.True;
            }
        }

        /// <summary>
        /// Hiding affects only the given node. Showing walks up the Parent chain: for a child under
        /// a hidden parent, both end up visible, so a shown node is never trapped under a hidden
        /// ancestor.
        /// </summary>
        private void SetNodeVisible(UltraTreeNode node, bool visible)
        {
            if (visible == false)
            {
                node.Visible = false;
            }
            else
            {
                //Make the node and all it parents visible
                UltraTreeNode nextNode = node;
                while (nextNode != null)
                {
                    nextNode.Visible = visible;
                    nextNode = nextNode.Parent;
                }
            }
        }

        internal void myAddFormButton_Click(Object sender, EventArgs e)
        {
            ShowAddFormDialog();
        }

        public void ShowAddFormDialog()
        {
            AddFormToReturnDialog addFormDialog = new AddFormToReturnDialog();
            addFormDialog.AddFormToReturn += new EventHandler<AddFormToTaxReturnEventArgs>(addFormDialog_AddFormToReturn);
            FormDialogPromptProxy treeProxy = new FormDialogPromptProxy(addFormDialog);
            // The tree is rebuilt as soon as Publish returns. A template chosen in the dialog
            // reaches the presenter through addFormDialog_AddFormToReturn.
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", treeProxy, new EventArgs());
            GetPorCopies();
        }

        /// <summary>
        /// A Component whose Dispose(bool) calls base first and then forwards the flag to the
        /// callback. Adding one to a container hooks custom cleanup into that container's disposal.
        /// </summary>
        internal class Disposer : Component
        {
            internal Disposer(Action<Boolean> disposeCallback)
            {
                dispose_ = disposeCallback;
            }
            Action<Boolean> dispose_;
            protected override void Dispose(Boolean disposing)
            {
                base.Dispose(disposing);

                dispose_(disposing);
            }
        }

        private void addFormDialog_AddFormToReturn(Object sender, AddFormToTaxReturnEventArgs e)
        {
            Presenter.CreateShowForm(e.TemplateToCreate);
        }

        /// <summary>
        /// The disposing flag is ignored, and the presenter is disposed whenever this is called.
        /// </summary>
        public void OnDispose(Boolean disposing)
        {
            Presenter.Dispose();
        }

        private void OpenFormsView_Load(Object sender, EventArgs e)
        {
            if (components == null)
            {
                components = new Container();
            }
            // Disposing components later disposes this Disposer, which calls OnDispose. The
            // presenter is therefore disposed only if Load has run.
            components.Add(new Disposer(OnDispose));
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        internal void myPorTree_Click(Object sender, EventArgs e)
        {
            OpenSelectedForm();
        }

        internal void myPorTree_KeyPress(Object sender, KeyPressEventArgs e)
        {
            // '\r' is the character sent for the Enter key.
            if (e.KeyChar == '\r')
            {
                OpenSelectedForm();
            }
        }

        private void OpenSelectedForm()
        {
            // Only the first selected node is used.
            if (this.myPorTree.SelectedNodes.Count > 0)
            {
                ContainerCopy selectedcopy = this.myPorTree.SelectedNodes[0].Tag as ContainerCopy;
                if (selectedcopy != null)
                {
                    myPresenter.CreateShowForm(selectedcopy);
                }
            }
        }

        #endregion Methods


        #region Component Designer generated code

        /// <summary>
        /// Nesting: panel5 (3px padding) holds panel4 (3D border). panel4 contains header panel1,
        /// docked top, and panel6, which fills the rest. panel6 holds panel7 with the add button
        /// and panel3 with the tree. Tree hot tracking shows a hand cursor and an underline.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTree.Override treeOverride = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance hotTrackAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance titleAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance buttonAppearance = new Infragistics.Win.Appearance();
            this.myPorTree = new UltraTree();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.label1 = new Label();
            this.ultraLabel2 = new UltraLabel();
            this.myAddFormButton = new UltraButton();
            this.panel3 = new Panel();
            this.panel4 = new Panel();
            this.panel6 = new Panel();
            this.panel7 = new Panel();
            this.panel5 = new Panel();
            ((ISupportInitialize)(this.myPorTree)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            //
            // myPorTree
            //
            this.myPorTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.myPorTree.BorderStyle = UIElementBorderStyle.None;
            this.myPorTree.Location = new Point(6, 11);
            this.myPorTree.Margin = new Padding(0);
            this.myPorTree.Name = "myPorTree";
            treeOverride.HotTracking = DefaultableBoolean.True;
            hotTrackAppearance.Cursor = Cursors.Hand;
            hotTrackAppearance.FontData.UnderlineAsString = "True";
            treeOverride.HotTrackingNodeAppearance = hotTrackAppearance;
            this.myPorTree.Override = treeOverride;
            this.myPorTree.Size = new Size(274, 458);
            this.myPorTree.TabIndex = 3;
            this.myPorTree.Click += new EventHandler(this.myPorTree_Click);
            this.myPorTree.KeyPress += new KeyPressEventHandler(this.myPorTree_KeyPress);
            //
            // panel1
            //
            this.panel1.BackColor = Color.FromArgb(240, 240, 240);
            this.panel1.BackgroundImage = Intuit.Dalvevik.Wte.Service.Forms.Properties.Resources.img_tile_myforms_header;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(280, 45);
            this.panel1.TabIndex = 4;
            //
            // panel2
            //
            this.panel2.BackColor = Color.Transparent;
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.ultraLabel2);
            this.panel2.Dock = DockStyle.Left;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(121, 45);
            this.panel2.TabIndex = 2;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(10, 5);
            this.label1.Name = "label1";
            this.label1.Size = new Size(63, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "Forms in";
            //
            // ultraLabel2
            //
            titleAppearance.FontData.BoldAsString = "True";
            titleAppearance.FontData.Name = "Arial";
            titleAppearance.FontData.SizeInPoints = 13.5F;
            titleAppearance.ForeColor = Color.Black;
            titleAppearance.TextHAlignAsString = "Left";
            titleAppearance.TextVAlignAsString = "Middle";
            this.ultraLabel2.Appearance = titleAppearance;
            this.ultraLabel2.AutoSize = true;
            this.ultraLabel2.Location = new Point(10, 18);
            this.ultraLabel2.Margin = new Padding(0);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.Size = new Size(97, 23);
            this.ultraLabel2.TabIndex = 1;
            this.ultraLabel2.Text = "My Return";
            //
            // myAddFormButton
            //
            buttonAppearance.BackColor = Color.Transparent;
            buttonAppearance.BackColorAlpha = Alpha.Transparent;
            buttonAppearance.BorderAlpha = Alpha.Transparent;
            buttonAppearance.FontData.Name = "Arial";
            buttonAppearance.FontData.SizeInPoints = 9F;
            buttonAppearance.ForeColor = Color.Black;
            buttonAppearance.ImageBackground = Intuit.Dalvevik.Wte.Service.Forms.Properties.Resources.btn_formnav_off;
            buttonAppearance.ImageBackgroundStretchMargins = new ImageBackgroundStretchMargins(9, 7, 9, 6);
            buttonAppearance.ImageHAlign = HAlign.Left;
            buttonAppearance.ImageVAlign = VAlign.Middle;
            buttonAppearance.TextHAlignAsString = "Center";
            this.myAddFormButton.Appearance = buttonAppearance;
            this.myAddFormButton.ButtonStyle = UIElementButtonStyle.Borderless;
            this.myAddFormButton.ImageSize = new Size(12, 14);
            this.myAddFormButton.Location = new Point(10, 10);
            this.myAddFormButton.Name = "myAddFormButton";
            this.myAddFormButton.Padding = new Size(8, 0);
            this.myAddFormButton.ShowFocusRect = false;
            this.myAddFormButton.ShowOutline = false;
            this.myAddFormButton.Size = new Size(142, 24);
            this.myAddFormButton.TabIndex = 1;
            this.myAddFormButton.Text = "Add or View Form";
            this.myAddFormButton.UseAppStyling = false;
            this.myAddFormButton.UseOsThemes = DefaultableBoolean.True;
            this.myAddFormButton.Click += new EventHandler(this.myAddFormButton_Click);
            //
            // panel3
            //
            this.panel3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel3.BackColor = Color.White;
            this.panel3.Controls.Add(this.myPorTree);
            this.panel3.ForeColor = Color.White;
            this.panel3.Location = new Point(0, 32);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new Padding(6, 0, 0, 0);
            this.panel3.Size = new Size(280, 469);
            this.panel3.TabIndex = 5;
            //
            // panel4
            //
            this.panel4.BackColor = Color.FromArgb(240, 240, 240);
            this.panel4.BorderStyle = BorderStyle.Fixed3D;
            this.panel4.Controls.Add(this.panel6);
            this.panel4.Controls.Add(this.panel1);
            this.panel4.Dock = DockStyle.Fill;
            this.panel4.Location = new Point(3, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(284, 550);
            this.panel4.TabIndex = 6;
            //
            // panel6
            //
            this.panel6.Controls.Add(this.panel7);
            this.panel6.Controls.Add(this.panel3);
            this.panel6.Dock = DockStyle.Fill;
            this.panel6.Location = new Point(0, 45);
            this.panel6.Name = "panel6";
            this.panel6.Size = new Size(280, 501);
            this.panel6.TabIndex = 6;
            //
            // panel7
            //
            this.panel7.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel7.BackColor = Color.White;
            this.panel7.Controls.Add(this.myAddFormButton);
            this.panel7.Location = new Point(0, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new Size(280, 40);
            this.panel7.TabIndex = 7;
            //
            // panel5
            //
            this.panel5.BackColor = Color.FromArgb(240, 240, 240);
            this.panel5.Controls.Add(this.panel4);
            this.panel5.Dock = DockStyle.Fill;
            this.panel5.Location = new Point(0, 0);
            this.panel5.Margin = new Padding(0);
            this.panel5.Name = "panel5";
            this.panel5.Padding = new Padding(3);
            this.panel5.Size = new Size(290, 556);
            this.panel5.TabIndex = 7;
            //
            // OpenFormsView
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.panel5);
            this.MinimumSize = new Size(172, 4);
            this.Name = "OpenFormsView";
            this.Size = new Size(290, 556);
            this.Load += new EventHandler(this.OpenFormsView_Load);
            ((ISupportInitialize)(this.myPorTree)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
