/*
 * Builds a form view for one form, field and element and connects the view's request events. Link,
 * itemization and help requests are republished on the event mediator, while display, close,
 * remove and print requests are ignored. The view exists from BuildFormViewer until ClosedCommand
 * detaches the same handlers and disposes it. SetContext and ClosedCommand do nothing before the
 * view is built or after it is closed. With autoClose set, the view's own close behavior runs
 * ClosedCommand.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF;
using Intuit.Dalvevik.Wte.Service.Help;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms
{
    public class FormViewer
    {
        #region Constructor

        /// <summary>
        /// Only stores the settings. Nothing is created until BuildFormViewer is called.
        /// </summary>
        public FormViewer(string formAddress, int fieldIndex, int elementIndex, double initialZoom, bool autoClose, bool setInitialFocus)
        {
            FormAddress = formAddress;
            myFieldIndex = fieldIndex;
            myElementIndex = elementIndex;
            myInitialZoom = initialZoom;
            myAutoClose = autoClose;
            mySetInitialFocus = setInitialFocus;
        }

        #endregion
       
        #region Actions and Properties

        public UserControl BuildFormViewer()
        {
            WpfFormView view = new WpfFormView(FormAddress, myFieldIndex, myElementIndex, "");
            view.ShowAddressToolTips = false;

            view.RequestDisplayForm += new EventHandler<FormsDisplayEventArgs>(OnRequestDisplayForm);
            view.RequestDisplayItemization += new EventHandler<ItemizationDisplayEventArgs>(OnRequestDisplayItemization);
            view.RequestCloseForm += new EventHandler<FormsDisplayEventArgs>(OnRequestCloseForm);
            view.RequestRemoveForm += new EventHandler<FormsDisplayEventArgs>(OnRequestRemoveForm);
            view.RequestPrintForm += new EventHandler<EventArgs>(OnRequestPrintForm);
            view.RequestLinkForm += new EventHandler<FormsDisplayEventArgs>(OnRequestLinkForm);
            view.RequestDisplayHelp += new EventHandler<DisplayHelpEventArgs>(OnRequestDisplayHelp);

            view.ShowBottomBar = false;
            view.ViewModel.ZoomLevel = myInitialZoom;
            view.SetInitialFocus = this.mySetInitialFocus;

            // Let's see if there's some mapping type other than Many-to-One
            // that we need to consider.
            var startingFieldToDisplay = new FieldDescriptor
                {
                    ElementIndex = myElementIndex,
                    FieldIndex = myFieldIndex,
                    FormAddress = FormAddress,
                };
            // The interaction model may map the requested field to a different one. When the
            // returned field or element index differs, focus moves to that field instead; only the
            // indexes are compared, not the form address.
            var firstAssociatedField =
                view.InteractionModel.GetFirstAssociatedField(FormAddress, startingFieldToDisplay);
            if (firstAssociatedField.FieldIndex != startingFieldToDisplay.FieldIndex
                || firstAssociatedField.ElementIndex != startingFieldToDisplay.ElementIndex)
            {
                // We went with a different field...
                view.SetActiveFieldElementFocus(
                    firstAssociatedField.FieldIndex,
                    firstAssociatedField.ElementIndex);
            }

            if (myAutoClose)
            {
                // Attaches ClosedCommand so the view's own close runs the cleanup. FormsService
                // does not track viewers built this way.
                Map.ViewModel.CloseBehavior.SetClosed(view, ClosedCommand);
            }

            // Each build replaces the stored view, so later SetContext and close calls act on the
            // most recent one.
            myFormView = view;
           
            return view;
        }

        public void SetContext(string formAddress, int fieldIndex, int elementIndex)
        {
            // Only the field and element indexes are used, and the formAddress argument does not
            // change which form is shown.
            if (myFormView != null)
                myFormView.HilightFieldElement(fieldIndex, elementIndex);

        }
        public string FormAddress { get; set; }

        private RelayCommand myClosedCommand;
        public ICommand ClosedCommand
        {
            get
            {
                // Created once, so the close behavior and any caller share the same command
                // instance.
                if (myClosedCommand == null)
                    myClosedCommand = new RelayCommand(() => this.ExecuteClosed());

                return myClosedCommand;
            }
        }

        private void ExecuteClosed()
        {
            if (myFormView != null)
            {
                // New delegates for the same method and target compare equal, so these lines
                // remove the handlers added in BuildFormViewer.
                myFormView.RequestDisplayForm -= new EventHandler<FormsDisplayEventArgs>(OnRequestDisplayForm);
                myFormView.RequestDisplayItemization -= new EventHandler<ItemizationDisplayEventArgs>(OnRequestDisplayItemization);
                myFormView.RequestCloseForm -= new EventHandler<FormsDisplayEventArgs>(OnRequestCloseForm);
                myFormView.RequestRemoveForm -= new EventHandler<FormsDisplayEventArgs>(OnRequestRemoveForm);
                myFormView.RequestPrintForm -= new EventHandler<EventArgs>(OnRequestPrintForm);
                myFormView.RequestLinkForm -= new EventHandler<FormsDisplayEventArgs>(OnRequestLinkForm);
                myFormView.RequestDisplayHelp -= new EventHandler<DisplayHelpEventArgs>(OnRequestDisplayHelp);

                myFormView.Dispose();
                // Clearing the reference makes a second close a no-op.
                myFormView = null;
            }
        }

        #endregion
        
        #region Request Handlers

        private void OnRequestLinkForm(object sender, FormsDisplayEventArgs e)
        {
            // Republished with the view as sender so other listeners can handle the link;
            // FormViewer itself takes no further action.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Service.Forms.RequestLink", sender, e);
        }

        private void OnRequestPrintForm(object sender, EventArgs e)
        {
            // Print, remove, close and display-form requests are accepted and ignored here.
            return;
        }

        private void OnRequestRemoveForm(object sender, FormsDisplayEventArgs e)
        {
            return;
        }

        private void OnRequestCloseForm(object sender, FormsDisplayEventArgs e)
        {
            return;
        }

        private void OnRequestDisplayItemization(object sender, ItemizationDisplayEventArgs e)
        {
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Service.Forms.ItemizationDisplay", sender, e);
        }

        private void OnRequestDisplayForm(object sender, FormsDisplayEventArgs e)
        {
            return;
        }

        void OnRequestDisplayHelp(object sender, DisplayHelpEventArgs e)
        {
            // Unlike the link and itemization handlers, help is republished with this FormViewer
            // as sender rather than the view.
            ServiceMediator.EventMediator.Publish(DisplayHelp.DisplayHelpNotification, this, e);
            return;
        }
        #endregion

        #region Privates

        private int myFieldIndex = 0;
        private int myElementIndex = 0;
        private double myInitialZoom;
        private bool myAutoClose = false;
        private bool mySetInitialFocus;
        /// <summary>
        /// Null until BuildFormViewer runs, and null again after ExecuteClosed.
        /// </summary>
        private WpfFormView myFormView;

        #endregion

    }
}
