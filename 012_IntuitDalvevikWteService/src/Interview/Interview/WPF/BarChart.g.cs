#pragma warning disable 1591

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF {
    using Infragistics.Windows.Chart;
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// BarChart
    /// </summary>
    public partial class BarChart : System.Windows.Controls.UserControl {
        
        private Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel.ChartViewModel myCvm;
        
        /// <summary>
        /// BarChart Constructor
        /// </summary>
        public BarChart(Intuit.Dalvevik.Wte.Service.Interview.Screens.Chart chart) {
            myCvm = new Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel.ChartViewModel(chart);
            myCvm.ChartType = Infragistics.Windows.Chart.ChartType.BarChart;
            this.DataContext = myCvm;
            InitializeComponent();
        }
    }
}

#pragma warning restore 1591
