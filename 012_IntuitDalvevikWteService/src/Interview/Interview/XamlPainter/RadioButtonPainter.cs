/*
 * Paints one screen radio button as a WPF RadioButton, either alone or as a member of a radio
 * group. Single style ties the button to a CheckedValueViewModel for the button's field. Group
 * style, chosen by RadioGroupPainter, uses a SelectionCheckedValueViewModel built with the
 * button's position ButtonId. Both styles share sizing from the cell width and ContentWidth. Both
 * pick a RadioButtonGroupBehavior name from the group's control id, the button's GroupName or its
 * GroupId, and both use a text block painted by TextBlockPainter as content.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter {
    //===============================================================
    //  Public class
    //===============================================================
    public class RadioButtonPainter : IControlPainter {
        #region Fields
        private Screens.RadioButton myRadioButton;
        private Cell myCell;
        #endregion //Fields
        
        #region Constructors
        public RadioButtonPainter(Screens.RadioButton radioButton, Cell cell) {
            myRadioButton = radioButton;
            myCell = cell;
            
            // A ButtonId of -1 means no position in a group and suppresses the indexed m_ names;
            // RadioGroupPainter sets 0, 1, 2 and so on.
            ButtonId = -1;
            this.Style = RadioButtonStyle.Single;
        }
        #endregion //Constructors
        
        #region Properties
        public RadioGroup RadioGroup { get; set; }
        public int ButtonId { get; set; }

        public RadioButtonStyle Style { get; set; }
        #endregion //Properties
        
        #region Public Methods
        public FrameworkElement PaintControl(FrameworkElement parent) {
            System.Windows.Controls.RadioButton rb = new System.Windows.Controls.RadioButton();
            Style rbStyle = (Style) rb.TryFindResource("interviewRadioButtonStyle");

            if (rbStyle != null) {
                rb.Style = rbStyle;
            }
            
            // Cell width is a percentage of ContentWidth, less 6 pixels: 50 with a content width
            // of 757 gives 378.5 - 6 = 372.5. A result of 6 or less is kept as is, and a cell
            // width of zero leaves the width automatic.
            int buttonWidth = myCell.Width;
            if (buttonWidth > 0) {
                rb.Width = (PainterUtil.ContentWidth * buttonWidth) / 100;
                if (rb.Width > 6) {
                    rb.Width -= 6;
                }
            }
            
            if (this.Style == RadioButtonStyle.Single) {
                PaintSingleStyleButton(rb);
            }
            else {
                PaintGroupStyleButton(rb);
            }

            // add text content
            if (myRadioButton.TextBlock != null) {
                // Row, column and span of -1 fall below every threshold in
                // PainterUtil.AddGridAttributes, which leaves such values unset.
                Cell textCell = new Cell() {
                    Row = -1,
                    Col = -1,
                    Span = -1
                };

                IControlPainter painter = new TextBlockPainter(myRadioButton.TextBlock, textCell);
                System.Windows.Controls.TextBlock tb = painter.PaintControl(rb) as System.Windows.Controls.TextBlock;
                if (tb != null) {
                    // set margins to shrink text i.e. line spacing
                    Thickness marginT = tb.Margin;
                    marginT.Top = 0;
                    marginT.Bottom = 0;
                    tb.Margin = marginT;
                    tb.LineHeight = 16;

                    rb.Content = tb;
                }
            }
            
            return rb;
        }

        
        public enum RadioButtonStyle { Single, Group };
        #endregion //Public Methods
        
        
        #region Private Methods
        private void PaintSingleStyleButton(System.Windows.Controls.RadioButton rb) {
            // Single style keeps its checked state in a view model built from the button's own
            // core control id and field.
            CheckedValueViewModel vm = new CheckedValueViewModel(myRadioButton.CoreControlId, true, myRadioButton.Field);
            Binding b = new Binding { Path = new PropertyPath("CheckedState"), Source = vm };
            // On a runtime with major version 2 or lower, IsChecked is bound to CheckedState. On
            // later runtimes the button takes CheckedState once at paint time, with no binding.
            if (Environment.Version.Major <= 2) {
                rb.SetBinding(System.Windows.Controls.RadioButton.IsCheckedProperty, b);
            }
            else {
                rb.IsChecked = vm.CheckedState;
            }

            RadioButtonGroupBehavior.SetValueChanged(rb, vm.ValueChangedCommand);
            PainterUtil.AddGridAttributes(rb, myCell);
            PainterUtil.AddAlignment(rb, myCell);
            
            // Grouping name priority is a group with a non-empty control id first, then the
            // button's GroupName, then its GroupId. The group path registers m_ plus the group id
            // plus the position, so the third button of group id g becomes m_g_2.
            if (RadioGroup != null && RadioGroup.HasControlId) {
                if (!string.IsNullOrEmpty(RadioGroup.ControlId)) {
                    RadioButtonGroupBehavior.SetName(rb, RadioGroup.ControlId);
                    if (ButtonId >= 0) {
                        rb.Name = "m_" + RadioGroup.ControlId + "_" + ButtonId.ToString();
                        PainterUtil.RegisterName(rb.Name, rb);
                    }
                }
            }
            else {
                // was using group name with id, now try to use explicit GroupName given in screen
                if (!string.IsNullOrEmpty(myRadioButton.GroupName)) {
                    RadioButtonGroupBehavior.SetName(rb, myRadioButton.GroupName);
                    if (ButtonId >= 0) {
                        rb.Name = "m_" + myRadioButton.GroupName + "_" + ButtonId.ToString();
                    }
                }
                    // else use GroupId for grouping
                else if (!string.IsNullOrEmpty(myRadioButton.GroupId)) {
                    RadioButtonGroupBehavior.SetName(rb, myRadioButton.GroupId);
                    // Only this path also sets the WPF GroupName, so the platform groups these
                    // buttons as well.
                    rb.GroupName = myRadioButton.GroupId;
                    if (myRadioButton.HasControlId && !string.IsNullOrEmpty(myRadioButton.ControlId)) {
                        // sometimes controlId is not unique in the dialog
                        rb.Name = "m_" + myRadioButton.ControlId;
                        PainterUtil.RegisterName(rb.Name, rb);
                    }
                }
            }

            rb.SetValue(AutomationProperties.AutomationIdProperty, PainterUtil.ControlName("rdb", myRadioButton.CoreControlId));
        }
        
        private void PaintGroupStyleButton(System.Windows.Controls.RadioButton rb) {
            // Group style builds its view model from the core control id and the button's position
            // ButtonId, so buttons of one group differ only by that position.
            SelectionCheckedValueViewModel vm = new SelectionCheckedValueViewModel(myRadioButton.CoreControlId, ButtonId, "na");
            Binding b = new Binding { Path = new PropertyPath("CheckedState"), Source = vm };
            if (Environment.Version.Major <= 2) {
                rb.SetBinding(System.Windows.Controls.RadioButton.IsCheckedProperty, b);
            }
            else {
                rb.IsChecked = vm.CheckedState;
            }
            RadioButtonGroupBehavior.SetValueChanged(rb, vm.ValueChangedCommand);
            PainterUtil.AddGridAttributes(rb, myCell);
            PainterUtil.AddAlignment(rb, myCell);

            // Same naming rules as single style, with one extra case: a group flagged with a
            // control id that is empty falls back to the button's GroupName for the behavior name.
            // Unlike single style, the GroupId path leaves the WPF GroupName unset.
            if (RadioGroup != null && RadioGroup.HasControlId) {
                if (!string.IsNullOrEmpty(RadioGroup.ControlId)) {
                    RadioButtonGroupBehavior.SetName(rb, RadioGroup.ControlId);
                    if (ButtonId >= 0) {
                        rb.Name = "m_" + RadioGroup.ControlId + "_" + ButtonId.ToString();
                        PainterUtil.RegisterName(rb.Name, rb);
                    }
                }
                else {
                    if (!string.IsNullOrEmpty(myRadioButton.GroupName)) {
                        RadioButtonGroupBehavior.SetName(rb, myRadioButton.GroupName);
                    }
                }
            }
            else {
                // was using group name with id, now try to use explicit GroupName given in screen
                if (!string.IsNullOrEmpty(myRadioButton.GroupName)) {
                    RadioButtonGroupBehavior.SetName(rb, myRadioButton.GroupName);
                    if (ButtonId >= 0) {
                        rb.Name = "m_" + myRadioButton.GroupName + "_" + ButtonId.ToString();
                    }
                }
                    // else use GroupId for grouping
                else if (!string.IsNullOrEmpty(myRadioButton.GroupId)) {
                    RadioButtonGroupBehavior.SetName(rb, myRadioButton.GroupId);
                    if (myRadioButton.HasControlId && !string.IsNullOrEmpty(myRadioButton.ControlId)) {
                        // sometimes controlId is not unique in the dialog
                        rb.Name = "m_" + myRadioButton.ControlId;
                        PainterUtil.RegisterName(rb.Name, rb);
                    }
                }
            }

            // Automation ids come from the core control id rather than the dialog names, so they
            // exist even when no m_ name is assigned.
            rb.SetValue(AutomationProperties.AutomationIdProperty, PainterUtil.ControlName("rdb", myRadioButton.CoreControlId));
        }
        #endregion //Private Methods
    }
}
