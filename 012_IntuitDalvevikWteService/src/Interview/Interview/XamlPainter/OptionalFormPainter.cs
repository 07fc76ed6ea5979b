/*
 * Builds the visual for an optional form from a FormContext, always wrapped in an auto-sized
 * Border. When an IFormsService can be resolved from Ioc, the viewer from GetFormViewer goes
 * inside a dark-gray bordered Grid and is stored in the static FormView. When no service is
 * available, FormView is cleared, OptionalFormManager is given null, and a rounded placeholder
 * shows "Optional Form" with the form address.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;
using Grid = System.Windows.Controls.Grid;
using LineBreak = System.Windows.Documents.LineBreak;
using Run = System.Windows.Documents.Run;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public static class OptionalFormPainter
    {
        /// <summary>
        /// Static and shared by all callers; each PaintFormContent call overwrites it, and it is
        /// null when the service is missing or returns no viewer.
        /// </summary>
        public static UserControl FormView { get; set; }
        const double kInitialFormZoomFactor = 1.0;

        public static UIElement PaintFormContent(FormContext formContext, double zoomLevel)
        {
            var border = new Border();
            // NaN width and height let the border size itself from its content and layout.
            border.Width = double.NaN;
            border.Height = double.NaN;

            var formsService = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<IFormsService>();
            if (formsService != null)
            {
                var mainGrid = new Grid();
                var formBorder = new Border();
                formBorder.BorderBrush = new SolidColorBrush(Colors.DarkGray);
                formBorder.BorderThickness = new Thickness(2d);
                mainGrid.Children.Add(formBorder);

                // The viewer is requested with the context's address, field index and element
                // index at the given zoom level.
                var formUI = formsService.GetFormViewer(formContext.Address, formContext.FieldIndex, formContext.ElementIndex, zoomLevel, false, false);
                FormView = formUI;
                // A null viewer leaves the gray border empty while the grid is still returned
                // inside the outer border.
                if (formUI != null)
                {
                    formUI.Name = "OptionalForm";
                    formBorder.Child = formUI;
                }

                border.Child = mainGrid;
            }
            else
            {
                FormView = null;
                // The manager is given null so it holds no viewer from an earlier form.
                OptionalFormManager.AddFormViewerControl(null);

                border.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkOrchid);
                border.BorderThickness = new System.Windows.Thickness(3);
                border.CornerRadius = new System.Windows.CornerRadius(5

                );

                var sp = new StackPanel();
                var sb = new System.Windows.Controls.TextBlock();
                Run titleRun = new Run();
                titleRun.Text = "Optional Form";
                sb.Inlines.Add(titleRun);
                LineBreak linebreak = new LineBreak();
                sb.Inlines.Add(linebreak);
                Run addressRun = new Run();
                addressRun.Text = formContext.Address;
                sb.Inlines.Add(addressRun);
                sp.Children.Add(sb);
                border.Child = sp;
            }

            return border;
        }
    }
}
