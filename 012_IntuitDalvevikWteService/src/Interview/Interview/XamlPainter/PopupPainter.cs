/*
 * Paints a popup field as a WPF ComboBox, with a new PopupViewModel built from the popup's core
 * control id and field as its data context. The combo takes its grid placement and alignment from
 * the cell and its width from the longest item text. Its items, display text and selection come
 * through bindings on the data context. Behaviors route selection changes and Tab presses to the
 * view model's commands.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter {
    //===============================================================
    //  Public class
    //===============================================================
    public class PopupPainter : IControlPainter {
        #region Fields
        private Popup myPopup;
        private Cell myCell;
        #endregion //Fields

        
        #region Constructors
        public PopupPainter(Popup popup, Cell cell) {
            myPopup = popup;
            myCell = cell;
        }
        #endregion //Constructors
        
        
        #region Public Methods
        public FrameworkElement PaintControl(FrameworkElement parent) {
            ComboBox combo = new ComboBox();
            // This fallback name is replaced below when the popup has a control id.
            combo.Name = PainterUtil.ControlName("Popup", myPopup.CoreControlId);
            PainterUtil.AddGridAttributes(combo, myCell);
            PainterUtil.AddAlignment(combo, myCell);

            PopupViewModel vm = new PopupViewModel(myPopup, myPopup.CoreControlId, myPopup.Field);

            combo.DataContext = vm;
            // The combo has no parent yet, so the lookup can reach only application and theme
            // resources; a missing style leaves the default look.
            Style comboBoxStyle = (Style) combo.TryFindResource("interviewComboBoxStyle");
            if (comboBoxStyle != null) {
                combo.Style = comboBoxStyle;
            }

            Style cbiStyle = new Style(typeof(ComboBoxItem));
            // Each generated item gets its automation id from its own Name property.
            Setter setter = new Setter() { Property = AutomationProperties.AutomationIdProperty, Value = new Binding("Name") };
            
            cbiStyle.Setters.Add(setter);
            combo.ItemContainerStyle = cbiStyle;

            Typeface poFace = new Typeface(combo.FontFamily, combo.FontStyle, combo.FontWeight, combo.FontStretch);
            FormattedText ftext = new FormattedText(vm.MaxText, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, poFace, combo.FontSize, combo.Foreground, VisualTreeHelper.GetDpi(combo).PixelsPerDip);

            // add name if there is a control_id
            if (myPopup.HasControlId && !string.IsNullOrEmpty(myPopup.ControlId)) {
                // sometimes controlId is not unique in the dialog
                combo.Name = "m_" + myPopup.ControlId + "_XX";
                // The dialog name is m_ plus the control id plus _XX. It is registered so the
                // combo can be found through PainterUtil.FindName, and a repeated id makes
                // RegisterName throw.
                PainterUtil.RegisterName(combo.Name, combo);
            }

            combo.SetValue(AutomationProperties.AutomationIdProperty, PainterUtil.ControlName("ComboBox", myPopup.CoreControlId));
            
            // Width is the measured width of the longest item text plus 35, with a floor of 27% of
            // ContentWidth. Text measuring 120 gives 155, which the floor of 204 from a 757
            // content width raises to 204.
            combo.Width = ftext.Width + 35;
            double deflt_min = Math.Floor((PainterUtil.ContentWidth * 27) / 100);
            if (combo.Width < deflt_min) {
                combo.Width = deflt_min;
            }

            Binding itemsBinding = new Binding { Path = new PropertyPath("Items") };
            combo.SetBinding(ItemsControl.ItemsSourceProperty, itemsBinding);

            // Items show their Name, the same property their automation ids come from.
            combo.DisplayMemberPath = "Name";

            Binding selectedItemBinding = new Binding { Path = new PropertyPath("SelectedItem") };
            combo.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, selectedItemBinding);

            SelectionBehavior.SetSelectionChanged(combo, vm.SelectedItemChangedCommand);
            PopupTabBehavior.SetTabBehavior(combo, vm.TabPressedCommand);

            return combo;
        }
        #endregion //Public Methods
    }
}
