using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.ControlStyles
{
    /// <summary>
    /// Interaction logic for BackgroundUC.xaml: paints a background style (frame, dashed outline
    /// and layered fills) through its BackgroundUCViewModel, rebuilt at the control's size.
    /// </summary>
    public partial class BackgroundUC : UserControl
    {
        public BackgroundUC(BackgroundStyle style)
        {
            InitializeComponent();
            BackgroundUCViewModel viewModel = new BackgroundUCViewModel(style);
            DataContext = viewModel;
            SizeChanged += (s, e) => viewModel.UpdateSize(e.NewSize.Width, e.NewSize.Height);
            // An aligned image larger than the control grows the view model's size; the control follows.
            viewModel.RequestUpdateSize += (s, e) =>
            {
                MinWidth = viewModel.Width;
                MinHeight = viewModel.Height;
            };
        }
    }
}
