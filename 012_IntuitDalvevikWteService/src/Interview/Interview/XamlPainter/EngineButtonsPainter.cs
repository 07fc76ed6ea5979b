/*
 * Renders a screen's engine buttons as a single row below a styled separator border. PaintButtons
 * adds the separator and then one DockPanel, docks each button in it left or right, and appends
 * the panel to the caller's StackPanel. Each button's Command is a one-time binding to a named
 * command property on whatever DataContext the button inherits. Most types also get a
 * CommandParameter that BindHelper.GetParameter builds from an id and a text entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Interview.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Button = System.Windows.Controls.Button;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class EngineButtonsPainter
    {

        public void PaintButtons(StackPanel s, EngineButtons engineButtons)
        {

            AddSeparator(s, 2);
            DockPanel dp = new DockPanel();
            // With LastChildFill off, the last docked button keeps its natural width instead of
            // stretching over the free space, so left- and right-docked groups stay apart.
            dp.LastChildFill = false;
            // Buttons are docked in list order. With Dock.Right each one takes the rightmost free
            // slot, so the first right-aligned button ends up at the far right.
            foreach (EngineButton button in engineButtons.EngineButtonList)
            {
                PaintButton(dp, button);

            }
            s.Children.Add(dp);
        }

        private void PaintButton(DockPanel dp, EngineButton button)
        {
            // Styles are looked up from a button that has no parent yet, so only application or
            // theme resources can match. A missing key leaves the default style.
            Button buttonControl = new Button();

            //----Styles----
            var interviewButtonStyle = buttonControl.TryFindResource("interviewButtonStyle") as Style;
            var interviewBackButtonStyle = buttonControl.TryFindResource("interviewBackButtonStyle") as Style;
            

            if (interviewButtonStyle != null)
            {
                buttonControl.Style = interviewButtonStyle;
            }

            // Buttons dock right unless HAlign is LEFT, so any other alignment value ends up on
            // the right.
            Dock veticalAlign = Dock.Right;
            if (button.HAlign == EngineButtonHAlign.LEFT)
            {
                veticalAlign = Dock.Left;
            }
            DockPanel.SetDock(buttonControl, veticalAlign);

            // BACK and EASY_STEP_BACK swap in the back style, and HIGHLIGHT_BUTTON swaps in the
            // orange style. A type that matches no branch gets no Command binding at all.
            if (button.Type == EngineButtonType.BACK)
            {
                if (interviewBackButtonStyle != null)
                {
                    buttonControl.Style = interviewBackButtonStyle;
                }
                // OneTime reads the command when the binding resolves against the DataContext.
                // Later changes to that property on the same context are not picked up.
                Binding engineButtonCommand = new Binding { Path = new PropertyPath("BackCommand"), Mode = BindingMode.OneTime };
                BindingOperations.SetBinding(buttonControl, Button.CommandProperty, engineButtonCommand);
            }
            else if (button.Type == EngineButtonType.NEXT)
            {
                Binding engineButtonCommand = new Binding { Path = new PropertyPath("NextCommand"), Mode = BindingMode.OneTime };
                BindingOperations.SetBinding(buttonControl, Button.CommandProperty, engineButtonCommand);
            }
            else if (button.Type == EngineButtonType.PRINT_VERSION)
            {
                Binding printButtonCommand = new Binding { Path = new PropertyPath("PrintEngineButtonCommand"), Mode = BindingMode.OneTime };
                BindingOperations.SetBinding(buttonControl, Button.CommandProperty, printButtonCommand);

                // Print, skip and highlight buttons need a non-empty TextList. Entry 0, which is
                // also the caption, goes into the parameter together with ControlId.
                string parameter = BindHelper.GetParameter(button.ControlId, button.TextList[0]);
                buttonControl.SetValue(Button.CommandParameterProperty, parameter);
            }
            else if (button.Type == EngineButtonType.SKIP)
            {
                Binding engineButtonCommand = new Binding { Path = new PropertyPath("EngineButtonCommand"), Mode = BindingMode.OneTime };
                BindingOperations.SetBinding(buttonControl, Button.CommandProperty, engineButtonCommand);

                string parameter = BindHelper.GetParameter(button.ControlId, button.TextList[0]);
                buttonControl.SetValue(Button.CommandParameterProperty, parameter);
            }
            else if (button.Type == EngineButtonType.HIGHLIGHT_BUTTON)
            {
                var interviewOrangeButton = buttonControl.TryFindResource("interviewOrangeButtonStyle") as Style;
                if (interviewOrangeButton != null)
                {
                    buttonControl.Style = interviewOrangeButton;
                }

                Binding engineButtonCommand = new Binding { Path = new PropertyPath("EngineButtonCommand"), Mode = BindingMode.OneTime };
                BindingOperations.SetBinding(buttonControl, Button.CommandProperty, engineButtonCommand);

                string parameter = BindHelper.GetParameter(button.ControlId, button.TextList[0]);
                buttonControl.SetValue(Button.CommandParameterProperty, parameter);

            }
            else if (button.Type == EngineButtonType.EASY_STEP)
            {

                Binding engineEasyStepButtonCommand = new Binding { Path = new PropertyPath("EasyStepButtonCommand"), Mode = BindingMode.OneTime };
                BindingOperations.SetBinding(buttonControl, Button.CommandProperty, engineEasyStepButtonCommand);

                // EasyStep buttons key their parameter on the button's Id with empty text, not on
                // ControlId.
                string parameter = BindHelper.GetParameter(button.Id, "");
                buttonControl.SetValue(Button.CommandParameterProperty, parameter);

            } 
            else if (button.Type == EngineButtonType.EASY_STEP_BACK)
            {
                if (interviewBackButtonStyle != null)
                {
                    buttonControl.Style = interviewBackButtonStyle;
                }

                Binding engineEasyStepButtonCommand = new Binding { Path = new PropertyPath("EasyStepButtonCommand"), Mode = BindingMode.OneTime };
                BindingOperations.SetBinding(buttonControl, Button.CommandProperty, engineEasyStepButtonCommand);

                string parameter = BindHelper.GetParameter(button.Id, "");
                buttonControl.SetValue(Button.CommandParameterProperty, parameter);

            } 
            else if (button.Type == EngineButtonType.GENERIC_BUTTON)
            {               
                Binding genericButtonCommand = new Binding { Path = new PropertyPath("GenericButtonCommand"), Mode = BindingMode.OneTime };
                BindingOperations.SetBinding(buttonControl, Button.CommandProperty, genericButtonCommand);
                
                // Generic buttons read TextList[1], so their list needs at least two entries. The
                // first entry is still the caption.
                string parameter = BindHelper.GetParameter(button.ControlId, button.TextList[1]);
                buttonControl.SetValue(Button.CommandParameterProperty, parameter);           
            }



            //sets the caption of the button
            if (button.TextList != null)
            {
                // A null TextList leaves the button with no content.
                buttonControl.Content = button.TextList[0];
            }
            dp.Children.Add(buttonControl);

        }

        private void AddSeparator(StackPanel s, int height)
        {

            // The separator is a bare Border whose look comes only from the
            // StyleEngineButtonSeparator resource, if one is found.
            Border sepBorder = new Border();

            //----Styles----
            var StyleEngineButtonSeparator = sepBorder.TryFindResource("StyleEngineButtonSeparator") as Style;

            if (StyleEngineButtonSeparator != null)
            {
                sepBorder.Style = StyleEngineButtonSeparator;
            }

            s.Children.Add(sepBorder);
        }

    }

}
