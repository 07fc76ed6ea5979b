using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Paints the form of a screen inside the screen, under its content, at the painter's zoom.
    /// </summary>
    public static class InlineFormPainter
    {
        public static UIElement PaintFormContent(Screens.Screen screen)
        {
            FormContext formContext = new FormContext { Address = screen.FormContext == null ? string.Empty : screen.FormContext.Address };
            return OptionalFormPainter.PaintFormContent(formContext, PainterUtil.ZoomLevel > 0 ? PainterUtil.ZoomLevel : 1.0);
        }
    }
}
