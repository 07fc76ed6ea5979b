/*
 * Code-behind that binds the comparison chart view to its view model and closes the view when the
 * view model raises RequestClose.
 */
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF
{
	/// <summary>
	/// Interaction logic for UpgradeComparisonChart.xaml
	/// </summary>
	public partial class UpgradeComparisonChart
	{
        public UpgradeComparisonChartViewModel ViewModel { get; private set; }

        public UpgradeComparisonChart()
		{
			InitializeComponent();
		}

        public UpgradeComparisonChart(UpgradeComparisonChartViewModel vm, bool isEasyStepMode) : this()
        {
            // A null view model is logged, and the view stays without a DataContext while
            // ViewModel is left null.
            if(vm == null)
            {
                Map.Logger.Instance().Error("UpgradeComparisonChart::ctor(). ViewModel object is null.");
                return;
            }
            this.DataContext = vm;
            vm.RequestClose += (a, b) =>
            {
                this.Close();
            };
            vm.IsEasyStepMode = isEasyStepMode;
            ViewModel = vm;
        }
    }
}
