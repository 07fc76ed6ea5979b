/*
 * Paints a radio group as a StackPanel, horizontal when the group says so and vertical otherwise,
 * holding one group-style button per entry in the group's list.
 */
using System.Windows;
using System.Windows.Controls;

using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter {
    //===============================================================
    //  Public class
    //===============================================================
    public class RadioGroupPainter : IControlPainter {
        #region Fields
        private RadioGroup myRadioGroup;
        private Cell myCell;
        #endregion //Fields

        
        #region Constructors
        public RadioGroupPainter(RadioGroup group, Cell cell) {
            myRadioGroup = group;
            myCell = cell;
        }
        #endregion //Constructors
        
        #region Public Methods
        public FrameworkElement PaintControl(FrameworkElement parent) {
            StackPanel sp = new StackPanel();
            PainterUtil.AddGridAttributes(sp, myCell);
            
            if (myRadioGroup.Orientation == RadioGroupOrientation.Horizontal) {
                sp.Orientation = Orientation.Horizontal;
            }
            
            // Positions count from 0 in list order and become each painter's ButtonId, giving
            // names such as m_ plus the group id plus _0 for the first button. Every button
            // receives the group's cell, so the cell width applies to each button.
            int buttonId = 0;
            foreach (Screens.RadioButton button in myRadioGroup.RadioButtonList) {
                RadioButtonPainter painter = new RadioButtonPainter(button, myCell);
                painter.RadioGroup = myRadioGroup;
                painter.ButtonId = buttonId;
                painter.Style = RadioButtonPainter.RadioButtonStyle.Group;
                ++buttonId;
                
                FrameworkElement fe = painter.PaintControl(sp);
                // A painter that returns null adds nothing, though its position is still used up.
                if (fe != null) {
                    sp.Children.Add(fe);
                }
            }

            return sp;
        }
        #endregion //Public Methods
    }
}
