/*
 * Builds a single-line WPF TextBox for a screen text-box description and backs it with a new
 * TextBoxViewModel for that control id, field, type and edit descriptor. The style is chosen from
 * the description's read-only flag and the view model's editability, with a calendar variant for
 * editable day-bearing dates. Background, foreground, text, tooltip and enabled state are all
 * bound to the view model, and an InterviewEditingBehavior enforces the edit type. When the
 * interview reports the field as personal data, the box is registered with the field masker
 * singleton and unmasked on Unloaded.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class TextBoxPainter : IControlPainter
    {
        Screens.TextBox myTextBox;
        Screens.Cell myCell;
        private List<UIElement> listOfElementsToMask = new List<UIElement>();

        public TextBoxPainter(Screens.TextBox textBox, Screens.Cell cell)
        {
            myTextBox = textBox;
            myCell = cell;
        }

        /// <summary>
        /// Asks the IInterview resolved from the container for this control's field context. When
        /// no interview is registered, a default FieldContext is returned so PaintControl can still
        /// read IsPII.
        /// </summary>
        private FieldContext GetFieldContext()
        {
            IInterview interview = Ioc.TryResolve<IInterview>();
            if (interview == null)
            {
                return new FieldContext();
            }

            return interview.GetFieldContext(myTextBox.CoreControlId);
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            System.Windows.Controls.TextBox ctl = new System.Windows.Controls.TextBox();
            PainterUtil.AddGridAttributes(ctl, myCell);
            PainterUtil.AddAlignment(ctl, myCell);

            // ShowDebugToolTip and FieldContextMenu are static, so these values are shared by
            // every text box view model, not just this one.
            TextBoxViewModel.ShowDebugToolTip = PainterUtil.ShowDebugToolTips;
            ctl.Width = PainterUtil.ControlWidth(myTextBox.NumChars);

            if (!string.IsNullOrEmpty(myTextBox.Field))
                ctl.Name = PainterUtil.SanitizeName(myTextBox.Field);

            TextBoxViewModel viewModel = new TextBoxViewModel(myTextBox.CoreControlId, myTextBox.Field, myTextBox.Type, myTextBox.EditDescriptor);
            ctl.DataContext = viewModel;

            ctl.ContextMenu = TextBoxViewModel.FieldContextMenu;

            // A read-only description forces CanEditTextBox to false, which the IsEnabled binding
            // below turns into a disabled box. An editable-by-description box that the view model
            // still marks non-editable also gets the read-only style.
            if (myTextBox.ReadOnly) {
                Style s = ctl.TryFindResource("interviewTextBoxReadOnlyStyle") as Style;
                if (s != null)
                {
                    ctl.Style = s;
                }
                viewModel.CanEditTextBox = false;
            } else if (viewModel.CanEditTextBox) {
                Style s;
                // The calendar style needs all three: the view model allows the icon, the type is
                // DATE, and the edit descriptor contains "dd", meaning it has a day part.
                if (viewModel.IsDisplayCalendarIcon && myTextBox.Type == Screens.TextBoxType.DATE && myTextBox.EditDescriptor.Contains("dd"))
                {
                    s = ctl.TryFindResource("interviewCalendarTextBoxStyle") as Style;
                }
                else
                {
                    s = ctl.TryFindResource("interviewTextBoxStyle") as Style;
                }

                if (s != null)
                    ctl.Style = s;
            } else {
                Style s = ctl.TryFindResource("interviewTextBoxReadOnlyStyle") as Style;
                if (s != null)
                    ctl.Style = s;
            }

            if (PainterUtil.ShowDebugToolTips)
                viewModel.ToolTipCellInfo = PainterUtil.GetCellTip(myCell);

            Binding backgroundBinding = new Binding("FieldBackground") {
                Source = viewModel
            };
            ctl.SetBinding(Control.BackgroundProperty, backgroundBinding);

            Binding foregroundBinding = new Binding("FieldForeground") {
                Source = viewModel
            };
            ctl.SetBinding(Control.ForegroundProperty, foregroundBinding);

            // Two-way with PropertyChanged, so every keystroke is pushed to the view model's
            // Value, not only on focus loss.
            var txtContent = new Binding("Value") {
                Source = viewModel,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            ctl.SetBinding(System.Windows.Controls.TextBox.TextProperty, txtContent);

            // This binding has no Source and resolves against the DataContext set above, which is
            // the view model.
            var tipBinding = new Binding("ToolTipControl");
            ctl.SetBinding(FrameworkElement.ToolTipProperty, tipBinding);
            viewModel.ToolTipControl.PlacementTarget = ctl;
            viewModel.ToolTipControl.VerticalOffset = 1.0;
            // The tooltip is anchored to this box and shifted to its horizontal middle, for
            // example 60 for a width of 120. It relies on Width already being set.
            viewModel.ToolTipControl.HorizontalOffset = ctl.Width / 2.0;

            var canEdit = new Binding("CanEditTextBox") {
                Source = viewModel
            };
            ctl.SetBinding(UIElement.IsEnabledProperty, canEdit);

            ctl.TextWrapping = TextWrapping.NoWrap;
            ctl.AcceptsReturn = false;
            ctl.MaxLines = 1;
            // WPF treats a MaxLength of 0 as no limit.
            ctl.MaxLength = myTextBox.MaxChars;

            Interaction.GetBehaviors(ctl).Add(new InterviewEditingBehavior(InterviewEditingBehavior.MapEditType(myTextBox.Type), myTextBox.EditDescriptor));

            // The field context is looked up afresh on each paint, so masking follows the
            // interview's current view of the field.
            if (GetFieldContext().IsPII)
            {
                listOfElementsToMask.Add(ctl);
                GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
                ctl.Unloaded += GlanceScreenShareUnMaskElements_Unloaded;
            }
            return ctl;
        }
        
        private void GlanceScreenShareUnMaskElements_Unloaded(object sender, RoutedEventArgs e)
        {
            if (listOfElementsToMask.Count>0)
            {
            GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
            }
        }

    }
}
