/*
 * Turns a screen check box definition into a WPF check box whose state is kept by the interview
 * engine through a CheckedValueViewModel. Any text becomes the check box's content, painted by
 * TextBlockPainter. A definition with a control id also registers the box under a name, so other
 * painted controls can find it.
 */
using System.Windows;
using System.Windows.Automation;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Paints a check box whose state the interview engine keeps; its text is painted as a text
    /// block. A toggle panel finds it by the name "m_" and its control id.
    /// </summary>
    public class CheckBoxPainter : IControlPainter
    {
        private readonly Screens.CheckBox myCheckBox;
        private readonly Screens.Cell myCell;

        public CheckBoxPainter(Screens.CheckBox checkBox, Screens.Cell cell)
        {
            myCheckBox = checkBox;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            System.Windows.Controls.CheckBox cb = new System.Windows.Controls.CheckBox();
            Style style = cb.TryFindResource("interviewCheckBoxStyle") as Style;
            if (style != null)
            {
                cb.Style = style;
            }

            PainterUtil.AddGridAttributes(cb, myCell);
            PainterUtil.AddAlignment(cb, myCell);

            // The view model supplies the initial state, and every toggle after that is sent
            // through its ValueChangedCommand with the new value.
            CheckedValueViewModel vm = new CheckedValueViewModel(myCheckBox.CoreControlId, true, myCheckBox.Field);
            // The initial state is set before the handlers are attached, so this assignment does
            // not send a value back to the engine.
            cb.IsChecked = vm.CheckedState;
            cb.Checked += (sender, e) => vm.ValueChangedCommand.Execute(true);
            cb.Unchecked += (sender, e) => vm.ValueChangedCommand.Execute(false);

            if (myCheckBox.TextBlock != null)
            {
                // The text is painted with negative row, column and span and the check box cell's
                // width, then used as the check box's content rather than as a separate grid
                // child.
                Screens.Cell textCell = new Screens.Cell { Row = -1, Col = -1, Span = -1, Width = myCell.Width };
                cb.Content = new TextBlockPainter(myCheckBox.TextBlock, textCell).PaintControl(cb);
            }

            if (myCheckBox.HasControlId)
            {
                // Registers the box under "m_" plus its control id, so a toggle panel can look it
                // up by that name.
                cb.Name = "m_" + myCheckBox.ControlId;
                PainterUtil.RegisterName(cb.Name, cb);
            }

            // Gives UI automation an id built from "chk" and the core control id.
            cb.SetValue(AutomationProperties.AutomationIdProperty, PainterUtil.ControlName("chk", myCheckBox.CoreControlId));
            return cb;
        }
    }
}
