/*
 * Displays a refund or balance amount as an animated WPF gauge with a banner. Setting the Amount
 * text drives everything. Empty text clears the display. Text that converts to an integer is
 * animated towards its value, green for zero or more and red for negatives. Any other text is
 * shown as it is, in white. Storyboards are looked up by key from resources, and _CurrentAmount
 * keeps the last numeric value. On a sign change the gauge first runs AmountToZeroAnimation, and
 * OnAmountToZeroAnimationCompleted then counts up to the stored magnitude. The DisplayAmount
 * change callback rewrites the visible text only while a number is being shown.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel.Wpf
{
	public partial class RefundGauge : UserControl, INotifyPropertyChanged
	{
		#region Data Member Variables
		private bool showAmountPanel;
		/// <summary>
		/// Last value passed to AnimateAmountChange, sign included; it starts at 0, so the first
		/// non-negative amount animates directly and the first negative one goes through zero.
		/// </summary>
		private int _CurrentAmount = 0;
        /// <summary>
        /// True only while the text shows a converted number; UpdateDisplayAmount writes nothing
        /// while it is false.
        /// </summary>
        private bool _DisplayNumber = false;
		#endregion
		#region Static Readonly Member Variables

		public static readonly DependencyProperty BannerProperty = DependencyProperty.Register("Banner", typeof(string), typeof(RefundGauge));

		public static readonly DependencyProperty DisplayAmountProperty = DependencyProperty.Register( "DisplayAmount", typeof(int), typeof(RefundGauge), new PropertyMetadata(0, OnDisplayAmountChanged));
		public static readonly DependencyProperty AmountProperty = DependencyProperty.Register("Amount", typeof(string), typeof(RefundGauge), new PropertyMetadata("", OnAmountChanged));
		#endregion Static Readonly Member Variables
		#region Member Properties

		/// <summary>
		/// PropertyChanged is raised on every set, even when the value is unchanged.
		/// </summary>
		public bool ShowAmountPanel
		{
			get { return this.showAmountPanel; }
			set
			{
				this.showAmountPanel = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs("ShowAmountPanel"));
			}
		}

		#endregion
		#region Member Events

		/// <summary>
		/// Initialised with an empty delegate so the ShowAmountPanel setter can invoke it without a
		/// null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		#endregion
		#region Constructors

		public RefundGauge()
		{
            // Set before InitializeComponent, so the change notification is raised before the XAML
            // content is loaded.
            this.ShowAmountPanel = true; 
			this.InitializeComponent();
		}

		#endregion
		#region Wrapper Properties

		public string Banner
		{
			get { return (string)this.GetValue(RefundGauge.BannerProperty); }
			set { this.SetValue(RefundGauge.BannerProperty, value); }
		}

		public int DisplayAmount
		{
			get { return (int)this.GetValue(RefundGauge.DisplayAmountProperty); }
			set { this.SetValue(RefundGauge.DisplayAmountProperty, value); }
		}

		private static void OnDisplayAmountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RefundGauge gauge = (RefundGauge)d;

			gauge.UpdateDisplayAmount();
		}

		public string Amount
		{
			get { return (string)this.GetValue(RefundGauge.AmountProperty); }
			set { this.SetValue(RefundGauge.AmountProperty, value); }
		}

		private static void OnAmountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RefundGauge gauge = (RefundGauge)d;

			gauge.UpdateAmount();
		}

		#endregion
		#region Member Functions
        private void UpdateDisplayAmount()
        {
            if (_DisplayNumber == false)
            {
                return;
            }
			// Formats with thousands separators and no decimals, e.g. 1234567 shows as
			// "1,234,567".
			this._AmountText.Text = string.Format("{0:#,##0}", this.DisplayAmount);
		}

		private void UpdateAmount()
        {
            // Before we convert we have to see if it is a number.
            if (string.IsNullOrEmpty(Amount))
            {
                _AmountText.Text = "";
                DisplayAmount = 0;
                _DisplayNumber = false;
                TransitionAmountToWhite();
            }
            else
            {
                bool success = false;
                // Starts from the current DisplayAmount so value holds a defined number even when
                // the conversion throws.
                int value = DisplayAmount;

                try
                {
                    // Convert.ToInt32 throws FormatException for non-numeric text such as "$1,200"
                    // and OverflowException outside the Int32 range; either one lands in the
                    // catch.
                    value = Convert.ToInt32(Amount);
                }
                catch (Exception)
                {
                    success = true;
                }

                // success is true here when the conversion failed, so this branch shows the raw
                // text unformatted in white and stops number updates.
                if (success == true)
                {
                    _AmountText.Text = Amount;
                    _DisplayNumber = false;
                    TransitionAmountToWhite();
                }
                else
                {
                    _DisplayNumber = true;
                    this.AnimateAmountChange(value);
                }
            }
		}

		/// <summary>
		/// Counts straight to the new magnitude when the sign is unchanged and runs to zero first
		/// when it changed; zero counts as positive. For example, going from 500 to 800 sets the
		/// count target to 800 and stays green, while going from 500 to -200 runs
		/// AmountToZeroAnimation and turns red.
		/// </summary>
		private void AnimateAmountChange(int newValue)
		{
			Storyboard story = null;//For here we go
			if (newValue >= 0)//Ding! Good!
			{
				if (this._CurrentAmount >= 0)//Well, I was winning.
				{
					story = (Storyboard)this.FindResource("ChangeAmountAnimation");
					SetAnimationValue(story, newValue);
				}
				else//I was losing!
				{
					story = (Storyboard)this.FindResource("AmountToZeroAnimation");
				}
				//Either way we are green now.
				TransitionAmountToGreen();
			}
			else//Ding! bad!
			{
				if (this._CurrentAmount < 0)//Ouch! that hurt!
				{
					story = (Storyboard)this.FindResource("ChangeAmountAnimation");
					// Animation targets are magnitudes, so a growing negative balance counts
					// upwards and only the color marks the sign.
					SetAnimationValue(story, Math.Abs(newValue));
				}
				else//I was winning!
				{
					story = (Storyboard)this.FindResource("AmountToZeroAnimation");
				}
				//Either way we are red now.
				TransitionAmountToRed();
			}
			// Stored before the storyboards start; OnAmountToZeroAnimationCompleted reads it to
			// pick the magnitude to count up to.
			this._CurrentAmount = newValue;//And now we are at
			if (null != story)
			{
				this.RunAnimation("AmountSizeAnimation");//Size will always change, so just watch it!
				story.Begin();
			}
		}

		/// <summary>
		/// Sets To only on the storyboard's first child, which must be an Int32Animation; any other
		/// type there makes the cast throw InvalidCastException.
		/// </summary>
		private void SetAnimationValue(Storyboard animation, int newValue)
        {
            if ((null != animation) && (animation.Children.Count > 0))
            {
                Int32Animation myanimation = (Int32Animation)animation.Children[0];

                if (null != myanimation)
                {
                    myanimation.To = newValue;
                }
            }
        }
		#endregion Member Functions
	    #region Animation Functions
		
        /// <summary>
        /// Second half of a sign change: counts from zero up to the magnitude held in
        /// _CurrentAmount.
        /// </summary>
        private void OnAmountToZeroAnimationCompleted(object sender, EventArgs e)
		{
			Storyboard story = (Storyboard)this.FindResource("ChangeAmountAfterZeroAnimation");
			SetAnimationValue(story, Math.Abs(this._CurrentAmount));
			if (null != story)
			{
				story.Begin();
			}
		}

        private void TransitionAmountToGreen()
        {
			this.RunAnimation("TransitionColorAnimationToGreen");
        }

        private void TransitionAmountToRed()
        {
			this.RunAnimation("TransitionColorAnimationToRed");
        }

        private void TransitionAmountToWhite()
        {
			this.RunAnimation("TransitionColorAnimationToWhite");
        }
        /// <summary>
        /// FindResource searches this control's resources and then those further up the tree and in
        /// the application; the lookup runs on every call.
        /// </summary>
        private void RunAnimation(string key)
        {
            Storyboard story = (Storyboard)this.FindResource(key);
            
            if (null != story)
			{
				story.Begin();
			}
        }
        #endregion Animation Functions
    }
}
