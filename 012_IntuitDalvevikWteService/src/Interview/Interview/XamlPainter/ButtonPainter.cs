/*
 * Turns a screen button definition into a WPF button. It applies an optional style, places the
 * button in its grid cell, and shows the definition's text fragments joined together. A click
 * forwards the button's core control id and that same text to the interview engine.
 */
using System.Windows;
using System.Windows.Automation;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Paints a button of the screen; a click is pushed to the interview engine with the button's
    /// text.
    /// </summary>
    public class ButtonPainter : IControlPainter
    {
        private readonly Screens.Button myButton;
        private readonly Screens.Cell myCell;

        public ButtonPainter(Screens.Button button, Screens.Cell cell)
        {
            myButton = button;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            System.Windows.Controls.Button button = new System.Windows.Controls.Button();
            // If the style resource is not found, the button keeps its default look.
            Style style = button.TryFindResource("interviewButtonStyle") as Style;
            if (style != null)
            {
                button.Style = style;
            }

            PainterUtil.AddGridAttributes(button, myCell);
            PainterUtil.AddAlignment(button, myCell);

            // Text fragments are joined with single spaces; the same string is shown and sent on
            // click.
            string text = string.Join(" ", myButton.TextList);
            button.Content = text;
            int coreControlId = myButton.CoreControlId;
            button.Click += (sender, e) =>
            {
                // The interview is resolved at click time, not paint time; if none is registered,
                // the click does nothing.
                IInterview interview = Ioc.TryResolve<IInterview>();
                if (interview != null)
                {
                    interview.ButtonPush(coreControlId, text);
                }
            };

            // Gives UI automation an id built from "btn" and the core control id.
            button.SetValue(AutomationProperties.AutomationIdProperty, PainterUtil.ControlName("btn", coreControlId));
            return button;
        }
    }
}
