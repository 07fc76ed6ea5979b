/*
 * Builds the form view in code: a title that falls back to the address, a line naming the field in
 * focus, and a bottom bar. The page is scaled by a transform bound to the view model's ZoomLevel
 * through DataContext. The bar's Print, Delete Form and Close buttons raise RequestPrintForm,
 * RequestRemoveForm and RequestCloseForm, and the host that subscribes acts on them.
 * HilightFieldElement records the current field and element, and the remove and close requests
 * carry them with the address and display name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
using Intuit.Dalvevik.Wte.Service.Help;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    /// <summary>
    /// Shows one form of the return at the view model's zoom level, with the field in focus, and
    /// a bottom bar whose buttons ask the host to print, remove or close the form.
    /// </summary>
    public class WpfFormView : UserControl, IDisposable
    {
        /// <summary>
        /// Rewritten by HilightFieldElement each time the field in focus changes.
        /// </summary>
        private readonly TextBlock myFieldText = new TextBlock { Margin = new Thickness(10, 4, 10, 4) };
        /// <summary>
        /// Kept as a field so ShowBottomBar can hide or show it.
        /// </summary>
        private readonly StackPanel myBottomBar = new StackPanel { Orientation = Orientation.Horizontal };

        public WpfFormView(string formAddress, int fieldIndex, int elementIndex, string displayName)
            : this(formAddress, fieldIndex, elementIndex, null, null, displayName)
        {
        }

        /// <summary>
        /// A null view model or interaction model is replaced by a new one.
        /// </summary>
        public WpfFormView(string formAddress, int fieldIndex, int elementIndex, WpfFormViewModel viewModel, IFormInteractionModel interactionModel, string displayName)
        {
            FormAddress = formAddress;
            DisplayName = displayName;
            ViewModel = viewModel ?? new WpfFormViewModel();
            InteractionModel = interactionModel ?? new FormInteractionModel();
            // The zoom bindings name no source, so they resolve against this DataContext.
            DataContext = ViewModel;

            TextBlock title = new TextBlock { Text = string.IsNullOrEmpty(displayName) ? formAddress : displayName, FontWeight = FontWeights.Bold, Margin = new Thickness(10) };
            StackPanel page = new StackPanel { Children = { title, myFieldText } };
            ScaleTransform zoom = new ScaleTransform();
            // Both axes follow the same ZoomLevel, which keeps the page's proportions; at 1.5 it
            // is drawn at 150% each way. As a LayoutTransform it also grows the layout size, so
            // the scroll viewer scrolls.
            BindingOperations.SetBinding(zoom, ScaleTransform.ScaleXProperty, new Binding("ZoomLevel"));
            BindingOperations.SetBinding(zoom, ScaleTransform.ScaleYProperty, new Binding("ZoomLevel"));
            page.LayoutTransform = zoom;

            myBottomBar.Children.Add(BarButton("Print", () => RequestPrintForm(this, EventArgs.Empty)));
            myBottomBar.Children.Add(BarButton("Delete Form", () => RequestRemoveForm(this, DisplayArgs())));
            myBottomBar.Children.Add(BarButton("Close", () => RequestCloseForm(this, DisplayArgs())));
            // The bar must be added to the DockPanel first: the panel's last child fills the
            // remaining space, and that child is the scroll viewer.
            DockPanel.SetDock(myBottomBar, Dock.Bottom);
            Content = new DockPanel { Children = { myBottomBar, new ScrollViewer { Content = page, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto } } };

            // Sets FieldIndex and ElementIndex. ShowAddressToolTips is still false here, so the
            // first tooltip is always null.
            HilightFieldElement(fieldIndex, elementIndex);
        }

        /// <summary>
        /// Each event starts with an empty handler so it can be raised without a null check. Of
        /// these events, only print, remove and close are raised in this class.
        /// </summary>
        public event EventHandler<FormsDisplayEventArgs> RequestDisplayForm = delegate { };
        public event EventHandler<ItemizationDisplayEventArgs> RequestDisplayItemization = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestCloseForm = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestRemoveForm = delegate { };
        public event EventHandler<EventArgs> RequestPrintForm = delegate { };
        public event EventHandler<FormsDisplayEventArgs> RequestLinkForm = delegate { };
        public event EventHandler<DisplayHelpEventArgs> RequestDisplayHelp = delegate { };

        public string FormAddress { get; private set; }
        public string DisplayName { get; private set; }
        public WpfFormViewModel ViewModel { get; private set; }
        public IFormInteractionModel InteractionModel { get; private set; }
        public int FieldIndex { get; private set; }
        public int ElementIndex { get; private set; }
        public bool ShowAddressToolTips { get; set; }
        public bool SetInitialFocus { get; set; }

        public bool ShowBottomBar
        {
            get { return myBottomBar.Visibility == Visibility.Visible; }
            // Collapsed rather than Hidden, so the hidden bar takes no space.
            set { myBottomBar.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>Marks the field and element of the form that the user works on.</summary>
        public void HilightFieldElement(int fieldIndex, int elementIndex)
        {
            FieldIndex = fieldIndex;
            ElementIndex = elementIndex;
            myFieldText.Text = string.Format("Field {0}, element {1}", fieldIndex, elementIndex);
            // ShowAddressToolTips is read only here, so changing it takes effect at the next
            // highlight; for address ADDR, field 3 and element 0 the tooltip reads "ADDR$3$0".
            myFieldText.ToolTip = ShowAddressToolTips ? FormAddress + "$" + fieldIndex + "$" + elementIndex : null;
        }

        /// <summary>Moves the focus to a field and element, and marks them.</summary>
        public void SetActiveFieldElementFocus(int fieldIndex, int elementIndex)
        {
            HilightFieldElement(fieldIndex, elementIndex);
            // The field is marked either way; keyboard focus moves only when SetInitialFocus is
            // set.
            if (SetInitialFocus)
            {
                Focus();
            }
        }

        /// <summary>Lets go of the view model's subscriptions.</summary>
        public void Dispose()
        {
            ViewModel.Release();
        }

        private FormsDisplayEventArgs DisplayArgs()
        {
            // Built at click time, so the request carries the field and element in focus at that
            // moment.
            return new FormsDisplayEventArgs { FormAddress = FormAddress, DisplayName = DisplayName, FieldIndex = FieldIndex, ElementIndex = ElementIndex };
        }

        private static Button BarButton(string text, Action click)
        {
            Button button = new Button { Content = text, Margin = new Thickness(4), Padding = new Thickness(8, 2, 8, 2) };
            // The handler drops the sender and arguments, so each button action is a plain
            // callback.
            button.Click += (sender, e) => click();
            return button;
        }
    }
}
