/*
 * A debug dialog that hosts an OpenAnyFormView inside a panel workspace and reacts to the view's
 * two events. Choosing a template passes the presenter, the event args and the workspace to a
 * CreateFormController that is created on first use. That controller's OpenCopy event goes to the
 * same copy handler as the view's. Choosing a copy stores it in Copy, records UseLegacyPopup and
 * closes the dialog. When the workspace reports that a control was removed, the held view is
 * disposed and is built again the next time WorkspaceControl is read.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms
{
    using System;
    using System.Windows.Forms;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Map.UI.WinForm;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel;

    public class OpenAnyFormDialog : Form
    {
        #region Constructors

        public OpenAnyFormDialog(OpenAnyFormPresenter presenter)
        {
            // The presenter is checked before any UI is built, because the hosted view is
            // constructed with it.
            if (presenter == null)
            {
                throw new ArgumentNullException("presenter");
            }

            myPresenter = presenter;
            this.InitializeComponent();
            myWorkspace = new PanelWorkspaceProxy(this.panelWorkspace);
            // The removal handler is registered before the first control is shown, so removing the
            // view is always handled by DisposeControl.
            myWorkspace.RegisterWorkspaceControlRemoved(this.DisposeControl);
            myWorkspace.ShowWorkspaceControl(new ControlWorkspaceControlProxy(this.WorkspaceControl));
        }

        #endregion

        #region Public Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region private Methods

        private void InitializeComponent()
        {
            this.panelWorkspace = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelWorkspace
            // 
            this.panelWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWorkspace.Location = new System.Drawing.Point(0, 0);
            this.panelWorkspace.Name = "panelWorkspace";
            this.panelWorkspace.Size = new System.Drawing.Size(709, 370);
            this.panelWorkspace.TabIndex = 0;
            // 
            // OpenAnyFormDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 370);
            this.Controls.Add(this.panelWorkspace);
            this.Name = "OpenAnyFormDialog";
            this.Text = "Open Forms (Debug Version)";
            this.ResumeLayout(false);

        }

        private CreateFormController Controller
        {
            get
            {
                if (myController == null)
                {
                    myController = new CreateFormController();
                    // Because OpenCopy goes to openView_OpenFormCopy, a copy raised while a
                    // template form is being created also sets Copy and closes this dialog.
                    myController.OpenCopy += new EventHandler<ContainerEventArgs>(openView_OpenFormCopy);
                }
                return myController;
            }
        }

        public ContainerCopy Copy
        {
            get { return myContainer; }
            set { myContainer = value; }
        }

        private Control WorkspaceControl
        {
            get
            {
                if (myWorkspaceControl == null)
                {
                    // Both events are wired once, when the view is created. A view built again
                    // after disposal is wired again here.
                    OpenAnyFormView view = new OpenAnyFormView(myPresenter);
                    view.OpenFormCopy += new EventHandler<ContainerEventArgs>(openView_OpenFormCopy);
                    view.OpenFormTemplate += new EventHandler<ContainerEventArgs>(openView_OpenFormTemplate);
                    myWorkspaceControl = view;
                }
                return myWorkspaceControl;
            }
        }

        private void DisposeControl(object sender, EventArgs args)
        {
            // Only the control this dialog created is disposed and cleared. Any other control that
            // is removed is ignored here.
            if (myWorkspaceControl != null && myWorkspaceControl == sender)
            {
                myWorkspaceControl.Dispose();
                myWorkspaceControl = null;
            }
        }

        #endregion

        #region EventHanding Methods

        internal void openView_OpenFormTemplate(object sender, ContainerEventArgs args)
        {
            // An args whose Template equals the default is treated as no selection, and no form is
            // created.
            if (args.Template != default(ContainerTemplate))
            {
                this.UseLegacyPopup = args.UseLegacyPopup;
                Controller.CreateForm(myPresenter, args, myWorkspace);
            }
        }

        internal void openView_OpenFormCopy(object sender, ContainerEventArgs args)
        {
            // A default Copy is ignored and the dialog stays open. Only a real copy is stored
            // before closing.
            if (args.Copy != default(ContainerCopy))
            {
                Copy = args.Copy;
                this.UseLegacyPopup = args.UseLegacyPopup;
                this.Close();
            }
        }



        #endregion

        #region Properties

        public bool UseLegacyPopup { get; set; }
        #endregion Properties

        #region Fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelWorkspace;
        private OpenAnyFormPresenter myPresenter;
        private IWorkspace myWorkspace;
        private CreateFormController myController;
        private ContainerCopy myContainer;
        private Control myWorkspaceControl;
        #endregion
    }
}
