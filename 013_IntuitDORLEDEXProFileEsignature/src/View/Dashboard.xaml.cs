/*
 * Window that closes itself when its data context sets Close to true.
 */
using System.Windows;

namespace Intuit.DORLEDEX.ProFile.Esignature.View
{
    public partial class Dashboard : Window
    {
        public Dashboard()
        {
            InitializeComponent();
            ViewCloser.CloseWhenRequested(this);
        }
    }
}
