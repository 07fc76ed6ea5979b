/*
 * Backs a view that collects a password for a review report. On construction it reads two values
 * from the interview core, keeping the order number, then handles button actions that the view
 * passes as string parameters. Back and reset-password only set a result code. Continue first
 * validates the password and, only when it is valid, writes the order number and password to the
 * core before setting its result code. A failed check publishes an alert naming the first rule
 * broken.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ProReview
{
    public class ProReviewGetReviewReportViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Keys into the interview core's EasyStep value store. The initialize key is only read,
        /// and its value is discarded.
        /// </summary>
        private const string kInitializeOrder = "ProReviewGetReviewReport.Initialize";
        private const string kOrderNumber = "ProReviewGetReviewReport.OrderNumber";
        /// <summary>
        /// Inclusive bounds: 6 and 12 characters pass, while 5 and 13 fail.
        /// </summary>
        private const int kMinPasswordLength = 6;
        private const int kMaxPasswordLength = 12;
        /// <summary>
        /// Alert texts published by IsFirstPasswordValid, one for each rule it checks.
        /// </summary>
        private const string kMissingPassword = "Please enter a password. Select OK to enter password.";
        private const string kInvalidPasswordLength = "Please enter 6 to 12 letters or numbers for your password. Select OK to re-enter password.";
        private const string kInvalidPasswordCharacters = "Please enter only letters or numbers for your password. Select OK to re-enter password.";
        private const string kPassword = "ProReviewGetReviewReport.Password";

        #endregion

        #region Member Variables

        /// <summary>
        /// Filled by the view binding. Setting it raises no PropertyChanged, unlike OrderNumber.
        /// </summary>
        private string myFirstPassword;
        private string myOrderNumber;
        private RelayCommand<string> myActionCommand;
        #endregion

        #region Constructors/Destructors

        public ProReviewGetReviewReportViewModel()
        {
            // Notify core about view creation
            Ioc.Resolve<IInterview>().GetEasyStepValue(kInitializeOrder);
            // Get order number from core
            OrderNumber = Ioc.Resolve<IInterview>().GetEasyStepValue(kOrderNumber);
        }

        #endregion

        #region Properties

        public string FirstPassword
        {
            get { return myFirstPassword; }
            set { myFirstPassword = value;}
        }

        public string OrderNumber
        {
            get { return myOrderNumber; }
            set 
            { 
                myOrderNumber = value;
                OnPropertyChanged("OrderNumber");
            }

        }

        #endregion

        #region Commands

        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    // Created on first read and reused afterwards, so every binding gets the same
                    // command instance.
                    myActionCommand = new RelayCommand<string>((o) => { this.ExecuteAction(o); });
                }

                return myActionCommand;
            }
        }

        /// <summary>
        /// Dispatches on the parameter string from the view, and any other value does nothing. Only
        /// continue can stop early: on an invalid password nothing is written and no result code is
        /// set.
        /// </summary>
        private void ExecuteAction(string param)
        {
            // The check skips building the formatted string when tracing is off.
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("Execute Action: {0}", param));
            }
            if (param == "ProReviewReportBack")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode((int)ResultCode.ProReviewReportBack);
            }
            else if (param == "ProReviewReportContinue")
            {
                if (IsFirstPasswordValid())
                {
                    // Both values are stored before the result code is set.
                    Ioc.Resolve<IInterview>().SetEasyStepValue(kOrderNumber, OrderNumber);
                    Ioc.Resolve<IInterview>().SetEasyStepValue(kPassword, FirstPassword);
                    Ioc.Resolve<IInterview>().SetUserControlResultCode((int)ResultCode.ProReviewReportContinue);
                }
            }
            else if (param == "ProReviewReportResetPassword")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode((int)ResultCode.ProReviewResetPassword);
            }
            

        }

        /// <summary>
        /// Checks the rules in order: non-empty, then length 6 to 12, then letters or digits only.
        /// Only the first failure raises an alert. For example, "abc" gets the length alert, while
        /// "abc 1234" (8 characters) passes the length check but fails on the space.
        /// </summary>
        internal bool IsFirstPasswordValid()
        {
            bool isValid = false;
            if (!string.IsNullOrEmpty(FirstPassword))
            {
                if (FirstPassword.Length >= kMinPasswordLength && FirstPassword.Length <= kMaxPasswordLength)
                {
                   
                    if (IsAlphaNumeric(FirstPassword))
                    {
                        isValid = true;
                    }
                    else
                    {
                        ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this,
                            new AlertEventArgs(kInvalidPasswordCharacters.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning));
                    }

                }
                else
                {
                    ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this,
                            new AlertEventArgs(kInvalidPasswordLength.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning));
                }
            }
            else
            {
                // ERROR MESSAGE NO PASSWORD ENTERED
                ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this,
                                new AlertEventArgs(kMissingPassword.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning));
            }
            return isValid;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Scans each character with Char.IsLetterOrDigit and stops at the first failure. Unicode
        /// letters and digits, such as accented letters, also pass. An empty string returns true,
        /// but the caller rejects empty input before calling this.
        /// </summary>
        private bool IsAlphaNumeric(string value)
        {
            bool isAlphaNumeric = true;
            for (int i = 0; i < value.Length; i++)
            {
                if (!Char.IsLetterOrDigit(value, i))
                {
                    isAlphaNumeric = false;
                    break;
                }
            }
            return isAlphaNumeric;
        }
        #endregion
    }
}
