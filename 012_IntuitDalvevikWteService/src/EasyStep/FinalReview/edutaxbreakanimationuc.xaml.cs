/*
 * Plays a chained progress animation over four bars. On load the expenses label darkens and bar 1
 * fills, and each bar's completion darkens the next label and starts the next bar. After the
 * fourth bar the completion text fades in, and the end of that fade starts a fade for the continue
 * prompt. myBarCount chooses each step, and firstAnimationComplete lets only the first bottom-text
 * fade chain onward.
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
    /// Interaction logic for EduTaxBreakAnimationUC.xaml
    /// </summary>
    public partial class EduTaxBreakAnimationUC : UserControl
    {
        /// <summary>
        /// Counts finished bars. It starts at 1 because Loaded starts bar 1 before any completion
        /// fires, and it rises by one on each completion.
        /// </summary>
        internal int myBarCount = 1;
        /// <summary>
        /// Set once the completion text's fade has its handler attached, so the continue prompt's
        /// fade ends the chain.
        /// </summary>
        private bool firstAnimationComplete;

        public EduTaxBreakAnimationUC()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(EduTaxBreakAnimationUC_Loaded);
            this.DataContext = new EduTaxBreakAnimationViewModel();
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
            // All four bars share this handler, so the step order lives only in myBarCount.
            myDoubleAnimation.Completed += new EventHandler(myDoubleAnimation_Completed);
            currentBar.BeginAnimation(ProgressBar.ValueProperty, myDoubleAnimation);
        }

        /// <summary>
        /// Once a loading bar is completed, animates the corresponding text and sets up the next loading bar.
        /// </summary>
        internal void myDoubleAnimation_Completed(object sender, EventArgs e)
        {
            // Trace: bar 1 done is handled as 1 (bar 2 starts), then 2 (bar 3), then 3 (bar 4),
            // then 4 falls to default.
            switch (myBarCount)
            {
                case 1:
                    myBreakText.Foreground = new SolidColorBrush(Color.FromRgb(49, 49, 49)); 
                    this.progressBar2.Visibility = Visibility.Visible;
                    RunAnimationOnProgressBar(this.progressBar2);
                    break;
                case 2:
                    this.myAmountText.Foreground = new SolidColorBrush(Color.FromRgb(49, 49, 49));
                    this.progressBar3.Visibility = Visibility.Visible;
                    RunAnimationOnProgressBar(this.progressBar3);
                    break;
                case 3:
                    this.mySavingsText.Foreground = new SolidColorBrush(Color.FromRgb(49, 49, 49));
                    this.progressBar4.Visibility = Visibility.Visible;
                    RunAnimationOnProgressBar(this.progressBar4);
                    break;
                // Reached on the fourth completion and on any higher count.
                default:
                    this.myAnalysisCompleteText.Visibility = Visibility.Visible;
                    this.AnimateBottomText(this.myAnalysisCompleteText, 102, 102, 102);
                    break;
            }
            // Incremented after the switch, so each completion sees the number of the bar that
            // just finished.
            myBarCount++;
        }

        /// <summary>
        /// Animates the text below the loading bars.
        /// </summary>
        private void AnimateBottomText(TextBlock text, byte r, byte g, byte b)
        {
            DoubleAnimation myDoubleAnimation = new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromSeconds(1.0)));
            // Only the first call hooks the completion handler. The second call comes from that
            // handler and finds the flag set, so the continue prompt's fade starts nothing more.
            if (!firstAnimationComplete)
            {
                myDoubleAnimation.Completed += new EventHandler(opacityAnimation_Completed);
                this.firstAnimationComplete = true;
            }

            // Each call makes a new brush, so its Opacity animation fades only this text from 0 to
            // 1 over one second.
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
        internal void EduTaxBreakAnimationUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts the chain; the expenses label is darkened here because no completion step
            // covers it.
            this.myExpensesText.Foreground = new SolidColorBrush(Color.FromRgb(49, 49, 49));
            this.progressBar1.Visibility = Visibility.Visible;
            RunAnimationOnProgressBar(this.progressBar1);
        }
    }
}
