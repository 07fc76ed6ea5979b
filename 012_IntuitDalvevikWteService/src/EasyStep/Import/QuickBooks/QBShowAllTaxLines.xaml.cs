using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// Interaction logic for QBShowAllTaxLines.xaml: lists every tax line of the return's form set
    /// (its DataContext is a QBShowAllTaxLinesViewModel); OK closes it with a true dialog result.
    /// </summary>
    public partial class QBShowAllTaxLines : Window
    {
        public QBShowAllTaxLines()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
