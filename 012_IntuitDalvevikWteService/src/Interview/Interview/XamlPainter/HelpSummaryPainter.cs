using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Paints the help summary of a screen as wrapped text in the help summary style.
    /// </summary>
    public class HelpSummaryPainter : IControlPainter
    {
        private readonly Screens.HelpSummary myHelpSummary;
        private readonly Screens.Cell myCell;

        public HelpSummaryPainter(Screens.HelpSummary helpSummary, Screens.Cell cell)
        {
            myHelpSummary = helpSummary;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            TextBlock text = new TextBlock
            {
                Text = EasyStep.TextProcessor.ProcessText(myHelpSummary.Text ?? string.Empty),
                TextWrapping = TextWrapping.Wrap
            };
            Style style = text.TryFindResource("interviewHelpSummaryStyle") as Style;
            if (style != null)
            {
                text.Style = style;
            }

            PainterUtil.AddGridAttributes(text, myCell);
            PainterUtil.AddAlignment(text, myCell);
            return text;
        }
    }
}
