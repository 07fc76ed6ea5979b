/*
 * Plays a chained progress animation. On load the first label darkens and the first bar fills, and
 * each bar's completion darkens the next label and starts the next bar. After the third bar the
 * completion text fades in, and the end of that fade starts a second fade for the continue prompt.
 * myBarCount picks each step, and firstAnimationComplete lets only the first bottom-text fade
 * chain onward.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview
{
    /// <summary>
    /// Interaction logic for DeductionsCreditsProcessingUC.xaml
    /// </summary>
    public partial class DeductionsCreditsProcessingUC : UserControl
    {
        /// <summary>
        /// Counts finished bars. It starts at 1 because the Loaded handler starts bar 1 before any
        /// completion fires, and it rises by one on each completion.
        /// </summary>
        private int myBarCount = 1;
        /// <summary>
        /// Set once the completion text's fade has its handler attached, so the continue prompt's
        /// fade ends the chain.
        /// </summary>
        private bool firstAnimationComplete;

        public DeductionsCreditsProcessingUC()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DeductionsCreditsProcessingUC_Loaded);
            this.DataContext = new DeductionsCreditsProcessingViewModel();
        }

        /// <summary>
        /// Manages all animations for the progress bars.
        /// </summary>
        private void RunAnimationOnProgressBar(ProgressBar currentBar)
        {
            DoubleAnimation myDoubleAnimation = new DoubleAnimation();
            myDoubleAnimation.From = 0;
            myDoubleAnimation.To = 1;
            myDoubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(1.5));
            // Every bar reuses this one handler, so the order of steps lives only in myBarCount.
            myDoubleAnimation.Completed += new EventHandler(myDoubleAnimation_Completed);
            currentBar.BeginAnimation(ProgressBar.ValueProperty, myDoubleAnimation);
        }

        /// <summary>
        /// Once a loading bar is completed, animates the corresponding text and sets up the next loading bar.
        /// </summary>
        internal void myDoubleAnimation_Completed(object sender, EventArgs e)
        {
            switch (myBarCount)
            {
                case 1:
                    this.myCreditsText.Foreground = new SolidColorBrush(Color.FromRgb(49, 49, 49));
                    this.progressBar2.Visibility = Visibility.Visible;
                    RunAnimationOnProgressBar(this.progressBar2);
                    break;
                case 2:
                    this.myProcessingText.Foreground = new SolidColorBrush(Color.FromRgb(49, 49, 49));
                    this.progressBar3.Visibility = Visibility.Visible;
                    RunAnimationOnProgressBar(this.progressBar3);
                    break;
                // Reached on the third completion (myBarCount 3) and on any later value.
                default:
                    this.myAnalysisCompleteText.Visibility = Visibility.Visible;
                    this.AnimateBottomText(this.myAnalysisCompleteText, 102, 102, 102);
                    break;
            }
            // Incremented after the switch: bar 1 finishing is handled as 1 and sets 2, bar 2 as
            // 2, and bar 3 as 3, which falls to default.
            myBarCount++;
        }

        /// <summary>
        /// Animates the text below the loading bars.
        /// </summary>
        private void AnimateBottomText(TextBlock text, byte r, byte g, byte b)
        {
            DoubleAnimation myDoubleAnimation = new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromSeconds(1.0)));
            // Only the first call wires the completion handler. The second call, made from that
            // handler, finds the flag set, so the fades do not repeat.
            if (!firstAnimationComplete)
            {
                myDoubleAnimation.Completed += new EventHandler(opacityAnimation_Completed);
                this.firstAnimationComplete = true;
            }

            // Each call makes a fresh brush, so animating its Opacity from 0 to 1 over one second
            // fades only this text.
            SolidColorBrush textBrush = new SolidColorBrush(Color.FromRgb(r, g, b));
            text.Foreground = textBrush;
            textBrush.BeginAnimation(SolidColorBrush.OpacityProperty, myDoubleAnimation);
            
        }

        /// <summary>
        /// Once the All Done text has been animated, animates the Select Continue text.
        /// </summary>
        internal void opacityAnimation_Completed(object sender, EventArgs e)
        {
            this.mySelectContinueText.Visibility = Visibility.Visible;
           this.AnimateBottomText(this.mySelectContinueText, 49, 49, 49);
        }

        /// <summary>
        /// Initial text and loading bar animation.
        /// </summary>
        internal void DeductionsCreditsProcessingUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts the chain; the first label is darkened here because no completion step covers
            // it.
            this.myDeductionsText.Foreground = new SolidColorBrush(Color.FromRgb(49, 49, 49));
            this.progressBar1.Visibility = Visibility.Visible;
            RunAnimationOnProgressBar(this.progressBar1);
        }
    }
}
