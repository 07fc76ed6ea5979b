using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview
{
    /// <summary>
    /// Interaction logic for AnalyzingReturnUC.xaml
    /// </summary>
    public partial class AnalyzingReturnUC : UserControl
    {
        private bool firstAnimationComplete;

        public AnalyzingReturnUC()
        {
            InitializeComponent();
            // The parameterless view model creates DoneCommand lazily, so Done sets result code
            // 1005.
            AnimationViewModel viewModel = new AnimationViewModel();
            this.DataContext = viewModel;
        }

        public AnalyzingReturnUC(ViewExecutionContext env)
        {
            InitializeComponent();
            // With a context, the view model's Done command does nothing when run.
            this.DataContext = new AnimationViewModel(env);
        }


        /// <summary>
        /// Animates the text that appears below the loading bar.
        /// </summary>
        private void AnimateBottomText(TextBlock text, byte r, byte g, byte b)
        {
            DoubleAnimation myDoubleAnimation = new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromSeconds(1.0)));
            // Only the "All Done" fade chains to the "Select Continue" fade; the second fade ends
            // the sequence.
            if (!firstAnimationComplete)
            {
                myDoubleAnimation.Completed += new EventHandler(opacityAnimation_Completed);
                this.firstAnimationComplete = true;
            }

            SolidColorBrush textBrush = new SolidColorBrush(Color.FromRgb(r, g, b));
            text.Foreground = textBrush;
            textBrush.BeginAnimation(SolidColorBrush.OpacityProperty, myDoubleAnimation);
            
        }

        /// <summary>
        /// Animate the Select Continue text once All Done! has been animated.
        /// </summary>
        internal void opacityAnimation_Completed(object sender, EventArgs e)
        {
            this.mySelectContinueText.Visibility = Visibility.Visible;
            this.AnimateBottomText(this.mySelectContinueText, 49, 49, 49);
        }

        /// <summary>
        /// Animate the All Done! text after the loading bar has completed.
        /// </summary>
        internal void DoubleAnimation_Completed(object sender, EventArgs e)
        {
            // Raised by the storyboard's DoubleAnimation in the XAML once the 1.5 second bar fill
            // finishes.
            this.myAnalysisCompleteText.Visibility = Visibility.Visible;
            this.AnimateBottomText(this.myAnalysisCompleteText, 102, 102, 102);
        }
    }
}
