/*
 * Drives the diagnostics dialog through its states. It opens in Start. Send moves it to Progress
 * and runs the service's sendDiagnosticFiles on a worker thread. The continuation runs back on the
 * caller's synchronization context, fills in RecordId or ErrorMessage, and ends in Success or
 * Failure. The view follows State, RecordId and ErrorMessage through property-change
 * notifications. Closing the window is left to whoever handles RequestCloseDiagnostics. Each
 * finished send, and each cancel from Start, publishes a SendDiagnosticCopy metric.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Analytics;
using Intuit.Dalvevik.Wte.Service.Analytics.OnlineMenuItems;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Reporter.Reporter
{
    /// <summary>
    /// The diagnostics dialog: sends the sanitized return (and, when asked, keeps the sanitized copy)
    /// on a worker thread, then shows the case number or what went wrong.
    /// </summary>
    public class DiagnosticsViewModel : ViewModelBase
    {
        private readonly PersistTaxReturnProjectContext myContext;
        private readonly DiagnosticService myService = new DiagnosticService();
        /// <summary>
        /// Progress disables SendCommand so that a second send cannot start while one is running;
        /// Success and Failure enable it again for Retry.
        /// </summary>
        private DialogState myState = DialogState.Start;
        private string myRecordId;
        private string myErrorMessage;
        private RelayCommand mySendCommand;
        private RelayCommand myCloseCommand;

        public DiagnosticsViewModel(PersistTaxReturnProjectContext context)
        {
            myContext = context;
            // Called once, before any send can happen.
            myService.setFeatureFlow();
        }

        /// <summary>
        /// Starts with an empty handler so it can be raised with no subscribers without a null
        /// check.
        /// </summary>
        public event EventHandler RequestCloseDiagnostics = delegate { };

        public DialogState State
        {
            get { return myState; }
            private set { myState = value; OnPropertyChanged("State"); }
        }

        public bool SaveSanitizedCopy { get; set; }

        public string RecordId
        {
            get { return myRecordId; }
            set { myRecordId = value; OnPropertyChanged("RecordId"); }
        }

        public string ErrorMessage
        {
            get { return myErrorMessage; }
            set { myErrorMessage = value; OnPropertyChanged("ErrorMessage"); }
        }

        /// <summary>
        /// Send (and Retry): the dialog shows progress until the service answers.
        /// </summary>
        public ICommand SendCommand
        {
            get { return mySendCommand = mySendCommand ?? new RelayCommand(Send, () => State != DialogState.Progress); }
        }

        /// <summary>
        /// Cancel, Close and Done.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return myCloseCommand = myCloseCommand ?? new RelayCommand(() =>
                {
                    // Only a close from Start counts as a cancel; closes after a send publish
                    // nothing, because Send already counted those.
                    if (State == DialogState.Start)
                    {
                        SendMetric(SendDiagnosticCopyActions.CancelClick, null);
                    }

                    RequestCloseDiagnostics(this, EventArgs.Empty);
                });
            }
        }

        private void Send()
        {
            State = DialogState.Progress;
            // Copied at click time, so ticking the box during Progress does not change this send.
            bool save = SaveSanitizedCopy;
            // FromCurrentSynchronizationContext needs a synchronization context, so Send must run
            // on the UI thread; the continuation then updates bound properties there.
            Task.Run(() => myService.sendDiagnosticFiles(myContext, save)).ContinueWith(task =>
            {
                int caseId;
                // The send counts as done only when the answer parses as an int. "12345" is a
                // success; "Network unavailable", or a number past the int range, is a failure.
                bool sent = !task.IsFaulted && int.TryParse(task.Result, out caseId);
                if (sent)
                {
                    RecordId = task.Result;
                }
                else
                {
                    // IsFaulted is checked first because reading Result on a faulted task would
                    // throw.
                    ErrorMessage = task.IsFaulted ? task.Exception.GetBaseException().Message : task.Result;
                }

                // State is set after RecordId or ErrorMessage, so the view has the text ready when
                // it switches panels.
                State = sent ? DialogState.Success : DialogState.Failure;
                SendMetric(SendDiagnosticCopyActions.ButtonClick, sent ? SendDiagnosticCopyResult.Success : SendDiagnosticCopyResult.Failure);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void SendMetric(SendDiagnosticCopyActions action, SendDiagnosticCopyResult? result)
        {
            var metric = new SendDiagnosticCopy
            {
                IsSaveMyCopy = SaveSanitizedCopy,
                Action = action.ToString(),
                Result = result == null ? null : result.ToString(),
                ItemName = "SendDiagnosticCopy"
            };
            // Result is null for a cancel, which has no outcome.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(metric));
        }
    }
}
