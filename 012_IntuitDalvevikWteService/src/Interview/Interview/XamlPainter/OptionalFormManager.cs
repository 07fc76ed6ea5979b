using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Keeps the form viewer that the optional form of the interview screen shows, or null when
    /// the screen has none.
    /// </summary>
    public static class OptionalFormManager
    {
        public static UserControl FormViewerControl { get; private set; }

        public static void AddFormViewerControl(UserControl formViewer)
        {
            FormViewerControl = formViewer;
        }
    }
}
