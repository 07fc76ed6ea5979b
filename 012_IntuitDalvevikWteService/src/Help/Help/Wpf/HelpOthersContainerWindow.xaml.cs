using System;
using System.Windows;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Help.Help.Wpf
{
    #region using directives

    using Intuit.Dalvevik.Wte.Service.Entitlement;
    using Intuit.Dalvevik.Wte.Service.Help.Help.Model;
    using Intuit.Dalvevik.Map.Mediator;
    using static Intuit.Dalvevik.Wte.UseCase.UseCaseMeditor;

    #endregion

    /// <summary>
    /// Interaction logic for HelpOthersContainerWindow.xaml
    /// </summary>
    public partial class HelpOthersContainerWindow : Window
    {
        private HelpOthersSourceType sourceType;

        /// <summary>
		/// Initializes a new instance of the HelpOthersContainerWindow class
		/// </summary>
		/// <param name="source">help source type</param>
		public HelpOthersContainerWindow(HelpOthersSourceType source)
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;

			this.sourceType = source;
		
			this.SetTopAndLeft();

			// The handlers are removed only when a tax return closes; otherwise the main window
			// keeps a reference to this window.
			Application.Current.MainWindow.LocationChanged += this.MainWindow_ResetPosition;
			Application.Current.MainWindow.StateChanged += this.MainWindow_ResetPosition;
			Application.Current.MainWindow.SizeChanged += this.MainWindow_ResetPosition;

            CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.TaxReturnClosed", this.CloseTaxReturnHandler);
		}

		// Event handler for closing document
		//
		private object CloseTaxReturnHandler(object sender, EventArgs args)
		{
			Application.Current.MainWindow.LocationChanged -= this.MainWindow_ResetPosition;
			Application.Current.MainWindow.StateChanged -= this.MainWindow_ResetPosition;
			Application.Current.MainWindow.SizeChanged -= this.MainWindow_ResetPosition;

			CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.UseCase.Commands.TaxReturnClosed", this.CloseTaxReturnHandler);
			this.Close();
			return null;
		}

		private void MainWindow_ResetPosition(object sender, EventArgs e)
		{
			// Hidden windows are not moved; position catches up on the next main window move,
			// resize or state change.
			if (this.IsVisible)
			{
				this.SetTopAndLeft();
			}
		}

		/// <summary>
		/// SetTopAndLeft to set top and left of Tax help window
		/// </summary>
		public void SetTopAndLeft()
		{
			double mainTop = Application.Current.MainWindow.Top;
			double mainLeft = Application.Current.MainWindow.Left;
			// The window is placed inset by these offsets from the main window's lower-right
			// corner.
			double taxHelpBottomOffset = 39;
			double taxHelpRightOffset = 35;
			double taxHelpVerticalAdjustment = 0.0;
						
			// Need to move Tax Help up more to compensate for its anchoring differently than the other full panels
			//
            if (this.sourceType == HelpOthersSourceType.TaxHelp)
            {
                taxHelpVerticalAdjustment = 4;
            }

			// If we are maximized, we need to account for the differing height of the title bar
			//
			if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
			{
				// Maximized windows report Top and Left from before maximizing, so the screen
				// origin is used and the bottom inset grows by 7.
				mainTop = 0;
				mainLeft = 0;
				taxHelpBottomOffset += 7;
			}

			// Uses this.Height, not ActualHeight, so a Height left unset (NaN) gives a NaN Top.
			this.Top = mainTop + Application.Current.MainWindow.ActualHeight - this.Height - taxHelpBottomOffset - taxHelpVerticalAdjustment;
			this.Left = mainLeft + Application.Current.MainWindow.ActualWidth - this.Width - taxHelpRightOffset;
		}
    }
}
