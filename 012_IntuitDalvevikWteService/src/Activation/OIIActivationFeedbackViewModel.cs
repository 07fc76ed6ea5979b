/*
 * Collects a feedback comment for activation and acts through a single command that takes a string
 * parameter. "NoThanks" closes the dialog and publishes a "Feedback No Thanks" metrics event.
 * "SendFeedback" publishes the comment as "Send Feedback" only if it is not blank, then clears it
 * and closes. Both paths publish through EventMediator with SendToSplunk set. Closing is signalled
 * by RequestClose for the window to handle.
 */
using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Analytics.Activation;
using Intuit.Dalvevik.Wte.Service.Reporter;

#nullable enable
namespace Intuit.Dalvevik.Wte.Service.Activation
{
	public class OIIActivationFeedbackViewModel : ViewModelBase
	{
		private IFeedbackService myFeedbackService = FeedbackService.Instance;
		private FeedbackUserData myFeedbackUserData = new FeedbackUserData();
		internal FeedbackUserData FeedbackUserData
		{
			get { return myFeedbackUserData; }
			set { myFeedbackUserData = value; }
		}

		/// <summary>
		/// Starts with an empty delegate, so Invoke does not throw when no window has subscribed.
		/// </summary>
		public event EventHandler RequestClose = delegate { };


		private static OIIActivationFeedbackViewModel? instance;

		public static OIIActivationFeedbackViewModel Instance {
			get {
				if (instance == null)
				{
					instance = new OIIActivationFeedbackViewModel();
				}
				return instance;
			}
		}

		public string Comments {
			get { return FeedbackUserData.Comment; }
			set
			{
				FeedbackUserData.Comment = value;
				OnPropertyChanged(nameof(Comments));
			}
		}

		internal void SetFeedbackConfirmation()
		{
			var improvedData = new ActivationFeedbackData()
			{
				Comments = this.Comments,
				FeedBackAction = "Send Feedback"
			}; 
			EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(improvedData) { SendToSplunk = true });
		}

		private RelayCommand<string>? myActionCommand;
		public ICommand ActionCommand {
			get {
				if (this.myActionCommand == null)
				{
					this.myActionCommand = new RelayCommand<string>((string o) => ExecuteAction(o));
				}
				return myActionCommand;
			}
		}

		private void ExecuteAction(string param)
		{
			// Ordinal comparison, so only the exact strings "NoThanks" and "SendFeedback" do
			// anything; any other parameter, including null, is ignored.
			if (String.Equals(param, "NoThanks", System.StringComparison.Ordinal))
			{
				// Close is requested before publishing, and the comment is still read afterwards
				// because this path does not clear it.
				RequestClose.Invoke(this, new System.EventArgs());
				var improvedData = new ActivationFeedbackData()
				{
					Comments = this.Comments,
					FeedBackAction = "Feedback No Thanks"
				};
				EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(improvedData) { SendToSplunk = true });
				return;
			}
			if (String.Equals(param, "SendFeedback", System.StringComparison.Ordinal))
			{
				if (!string.IsNullOrWhiteSpace(this.Comments))
				{
					SetFeedbackConfirmation();
				}
				// Cleared on every send, even a blank one, so a reused instance starts empty next
				// time.
				this.Comments = string.Empty;
				RequestClose.Invoke(this, new System.EventArgs());
			}
		}
	}
}
