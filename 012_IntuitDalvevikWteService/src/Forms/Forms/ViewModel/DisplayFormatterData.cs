using Intuit.Dalvevik.Map.UI.Editing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel
{
    /// <summary>
    /// The data structure that holds context needed for deciding which editing format and
    /// behavior to activate and deactivate.
    /// </summary>
    public class DisplayFormatterData
    {
        public string Formatter { get; set; }

        public EditType FormatterType { get; set; }

        public string BindingPathForEdit { get; set; }

        public string BindingPathForDisplay { get; set; }

    }

    /// <summary>
    /// This behavior swaps the binding path of a textbox's Text property between edit-friendly format and its
    /// normal display format based on the keyboard focus of the textbox.
    /// </summary>
    public class TextBoxDisplayBehavior
    {
        /// <summary>
        /// Attached <see cref="DependencyProperty"/> of type <see cref="DisplayFormatterData"/>
        /// </summary>
        public static readonly DependencyProperty DisplayFormatterDataProperty =
                DependencyProperty.RegisterAttached(
                    "DisplayFormatterData",
                    typeof(DisplayFormatterData),
                    typeof(TextBoxDisplayBehavior),
                    new UIPropertyMetadata(OnDisplayFormatterDataPropertyChanged));

        /// <summary>
        /// This is the getter method of the attached property - "DisplayFormatterData".
        /// Invoking this method gets the current <see cref="DisplayFormatterData"/> of the given element's.
        /// </summary>
        /// <param name="obj">The element to which the property is attached.</param>
        /// <returns>The current edit display formatter data of the given element.</returns>
        public static DisplayFormatterData GetDisplayFormatterData(DependencyObject obj)
        {
            return (DisplayFormatterData)obj.GetValue(DisplayFormatterDataProperty);
        }

        /// <summary>
        /// This is the setter method of the attached property - "DisplayFormatterData".
        /// Invoking this method sets the <see cref="DisplayFormatterData"/> of an element.
        /// </summary>
        /// <param name="obj">The element to which the property is attached.</param>
        /// <param name="value">The <see cref="DisplayFormatterData"/> needs to be set for the given element.</param>
        public static void SetDisplayFormatterData(DependencyObject obj, DisplayFormatterData value)
        {
            obj.SetValue(DisplayFormatterDataProperty, value);
        }

        /// <summary>
        /// The method is invoked when the attached property - "DisplayFormatterData" gets changed.
        /// It has two jobs -
        /// 1. Setting up event handler if it is a new attached property
        /// 2. Update the current editing behavior based on the new attached property.
        /// </summary>
        /// <param name="target">The element to which attached the property</param>
        /// <param name="e">TheInformation about updated property.</param>
        private static void OnDisplayFormatterDataPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TextBox element = target as TextBox;
            if (element == null)
            {
                // Attaching to any element other than a TextBox throws immediately.
                throw new System.InvalidOperationException("This behavior can be attached to TextBox item only.");
            }

            // Handlers are hooked only on the transition from null to non-null, and unhooked only
            // on the reverse. Replacing one non-null value with another keeps the existing
            // handlers, so none are doubled.
            if (e.NewValue != null && e.OldValue == null)
            {
                element.GotFocus += new RoutedEventHandler(element_GotFocus);
                element.LostFocus += new RoutedEventHandler(element_LostFocus);
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                element.GotFocus -= new RoutedEventHandler(element_GotFocus);
                element.LostFocus -= new RoutedEventHandler(element_LostFocus);
            }

            // The formatter data is also pushed to the TextBox's view model, when Tag holds one,
            // so it tracks the attached value.
            TextBoxViewModel textBoxViewModel = element.Tag as TextBoxViewModel;
            if (textBoxViewModel != null)
            {
                textBoxViewModel.DisplayValueData = GetDisplayFormatterData(element);
            }
        }

        /// <summary>
        ///  The method is invoked when any text box that has the attached property - "DisplayFormatterData"
        /// enabled loses focus.
        /// When the method is invoked, it changes the binding path of the text box's Text property to "normal display" 
        /// format.
        /// </summary>
        /// <param name="sender">the TextBox, which send the loses focus event</param>
        /// <param name="e">An empty routed event args</param>
        private static void element_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox element = sender as TextBox;
            if (element != null)
            {
                SetNewBindingPath(element, GetDisplayFormatterData(element).BindingPathForDisplay);
            }
        }

        /// <summary>
        ///  The method is invoked when any text box that has the attached property - "DisplayFormatterData"
        /// enabled gets focus.
        /// When the method is invoked, it changes the binding path of text box's Text property from to "edit" 
        /// format.
        /// </summary>
        /// <param name="sender">the TextBox, which send the gets focus event</param>
        /// <param name="e">An empty routed event args</param>
        private static void element_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox element = sender as TextBox;
            if (element != null)
            {
                SetNewBindingPath(element, GetDisplayFormatterData(element).BindingPathForEdit);
            }
        }

        /// <summary>
        /// Sets the text box's binding to a different binding path. It creates a new binding that
        /// keeps the source, mode and update trigger of the current one.
        /// </summary>
        /// <param name="tb">The text box whose binding path needs to be changed</param>
        /// <param name="path">The new binding path.</param>
        private static void SetNewBindingPath(TextBox tb, string path)
        {
            if (tb == null)
            {
                return;
            }

            // The TextBox must already have a Text binding, because its source, mode and update
            // trigger are copied into the replacement binding.
            Binding oldBinding = BindingOperations.GetBinding(tb, TextBox.TextProperty);
            Binding newBinding = new Binding();
            if (newBinding != null)
            {
                newBinding.Source = oldBinding.Source;
                newBinding.Path = new PropertyPath(path);
                newBinding.Mode = oldBinding.Mode;
                newBinding.UpdateSourceTrigger = oldBinding.UpdateSourceTrigger;
                // Setting the new binding replaces the old one. The Text value is then re-read
                // through the new path.
                tb.SetBinding(TextBox.TextProperty, newBinding);
            }
        }
    }

}
