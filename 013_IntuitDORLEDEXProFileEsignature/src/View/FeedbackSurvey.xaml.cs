/*
 * Window bound to a new FeedbackSurveyViewModel; it closes itself when that view model sets Close
 * to true.
 */
using System.Windows;

namespace Intuit.DORLEDEX.ProFile.Esignature.View
{
    public partial class FeedbackSurvey : Window
    {
        public FeedbackSurvey()
        {
            InitializeComponent();
            DataContext = new ViewModel.FeedbackSurveyViewModel();
            ViewCloser.CloseWhenRequested(this);
        }
    }
}
