/*
 * Collects a password entered twice, a phone number and an email address, and preloads the phone
 * and email from easy-step values when constructed. The continue command runs three checks in
 * order (first password, confirmation password, then phone number) and stops at the first failure,
 * which publishes one alert through CommandMediator. Only when all three pass are the password,
 * phone and email written back as easy-step values and the Button1 result code set. The back
 * command sets the back code without checking or saving anything, and the email is never
 * validated.
 */
using System;
using System.Text;
using System.Windows.Input;

using Intuit.Dalvevik.Wte.Kernel;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ProReview
{
    public class ProReviewReadyToTransmitViewModel : ViewModelBase
    {
        private string myFirstPassword;
        /// <summary>
        /// The two password setters raise no change notification; the view writes them, and this
        /// class never changes them itself.
        /// </summary>
        public string FirstPassword 
        { 
            get 
            {
                return myFirstPassword;
            }
            set 
            {
                myFirstPassword = value;
            }
        }

        private string mySecondPassword;
        public string SecondPassword
        {
            get
            {
                return mySecondPassword;
            }
            set
            {
                mySecondPassword = value;
            }
        }

        private string myPhoneNumber;
        public string PhoneNumber
        {
            get
            {
                return myPhoneNumber;
            }
            set
            {
                myPhoneNumber = value;

                // Phone and email raise change notification, so the values loaded in the
                // constructor appear in the view.
                OnPropertyChanged("PhoneNumber");
            }
        }

        private string myEmailAddress;
        public string EmailAddress
        {
            get
            {
                return myEmailAddress;
            }
            set
            {
                myEmailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
        }

        #region Command
        /// <summary>
        /// Built lazily on the first read of ActionCommand and reused afterwards.
        /// </summary>
        private RelayCommand<string> myActionCommand;       /// <summary>
        /// Returns action command.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>((o) => { ExecuteAction(o); });
                }
                return myActionCommand;
            }
        }
        #endregion Command

        /// <summary>
        /// These keys are used both for loading in the constructor and for saving on continue; the
        /// password is only ever saved, never loaded.
        /// </summary>
        private const string kPassword = "ProReview.Password";
        private const string kPhoneNumber = "ProReview.PhoneNumber";
        private const string kEmail = "ProReview.Email";

        /// <summary>
        /// The bounds are inclusive, so 6 through 12 characters pass; the phone length must be
        /// exactly 10.
        /// </summary>
        private const int kMinPasswordLength = 6;
        private const int kMaxPasswordLength = 12;
        private const int kRequiredPhoneNumberLength = 10;

        #region Process Events
        private void ExecuteAction(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(String.Format("Execute Action: {0}", param));
            }

            // Parameters are matched exactly and case-sensitively; other values only reach the
            // trace log.
            if (param == "ProReviewTransmitBack")  // "ProReviewTransmitBack"
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(ResultCodes.kEPRC_Back); //back
            }
            else if (param == "ProReviewTransmitContinue")  // "ProReviewTransmitContinue"
            {
                // When validation fails, nothing is saved and no result code is set.
                if (IsAllValid())
                {
                    // FirstPassword is stored; by this point it equals SecondPassword.
                    Ioc.Resolve<IInterview>().SetEasyStepValue(kPassword, FirstPassword);
                    Ioc.Resolve<IInterview>().SetEasyStepValue(kPhoneNumber, PhoneNumber);
                    Ioc.Resolve<IInterview>().SetEasyStepValue(kEmail, EmailAddress);

                    // Continue reports Button1 rather than the done code.
                    Ioc.Resolve<IInterview>().SetUserControlResultCode(ResultCodes.kEPRC_Button1); //next
                }
            }
        }
        #endregion Process Events

        #region Constructor
        public ProReviewReadyToTransmitViewModel()
        {
            // Both setters notify, so preloaded values reach the view; an empty stored value
            // leaves the field empty.
            this.PhoneNumber = Ioc.Resolve<IInterview>().GetEasyStepValue(kPhoneNumber);
            this.EmailAddress = Ioc.Resolve<IInterview>().GetEasyStepValue(kEmail);
        }
        #endregion Constructor

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so only the first failing check publishes an alert.
        /// For example, a 3-character first password gives the length alert, and the confirmation
        /// and phone are never checked. Calling this method therefore has the side effect of
        /// alerting.
        /// </summary>
        internal bool IsAllValid()
        {
            return IsFirstPasswordValid() && IsSecondPasswordValid() && IsPhoneNumberValid();
        }

        #region Password/Phone Number Checking
        private const string kMissingPassword = "Please enter a password. Select OK to enter password.";
        private const string kInvalidPasswordLength = "Please enter 6 to 12 letters or numbers for your first password. Select OK to re-enter password.";
        private const string kInvalidPasswordCharacters = "Please enter only letters or numbers for your first password. Select OK to re-enter password.";
        /// <summary>
        /// Checks run in order: presence, then length, then characters, and each failure publishes
        /// its own message. For example, "abc12" (5 characters) gets the length alert, and "abc
        /// 1234" (8 characters) gets the characters alert because of the space.
        /// </summary>
        private bool IsFirstPasswordValid()
        {
            bool retVal = false;

            if (!String.IsNullOrEmpty(this.FirstPassword))
            {
                if ((this.FirstPassword.Length >= kMinPasswordLength) && (this.FirstPassword.Length <= kMaxPasswordLength))
                {
                    // Char.IsLetterOrDigit accepts any Unicode letter or digit, so accented
                    // letters such as in "pässwort1" pass.
                    if (IsAlphaNumeric(this.FirstPassword))
                    {
                        retVal = true;
                    }
                    else    // Alpah numeric
                    {
                        CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kInvalidPasswordCharacters.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
                    }
                }
                else    // Length
                {
                    CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kInvalidPasswordLength.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
                }
            }
            else
            {
                // A null or empty first password gets the missing-password alert.
                CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kMissingPassword.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
            }

            return retVal;
        }

        private const string kMissingSecondPassword = "Please enter a confirmation password. Select OK to re-enter confirmation password.";
        private const string kInvalidSecondPasswordLength = "Please enter 6 to 12 letters or numbers for the confirmation password. Select OK to re-enter confirmation password.";
        private const string kInvalidSecondPasswordCharacters = "Please enter only letters or numbers for the confirmation password. Select OK to re-enter confirmation password.";
        private const string kMismatchPassword = "There is a mismatch between your first password and confirmation password. Select OK to re-enter passwords.";
        /// <summary>
        /// Applies the same presence, length and character rules as the first password, then
        /// requires an exact match.
        /// </summary>
        private bool IsSecondPasswordValid()
        {
            bool retVal = false;

            if (!String.IsNullOrEmpty(this.SecondPassword))
            {
                if ((this.SecondPassword.Length >= kMinPasswordLength) && (this.SecondPassword.Length <= kMaxPasswordLength))
                {
                    if (IsAlphaNumeric(this.SecondPassword))
                    {
                        // string.Equals here is ordinal and case-sensitive, so "Abc123" and
                        // "abc123" mismatch; the mismatch is reported only once the confirmation
                        // itself passes the format checks.
                        if (this.SecondPassword.Equals(this.FirstPassword))
                        {
                            retVal = true;
                        }
                        else    // Doesn't match
                        {
                            CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kMismatchPassword.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
                        }
                    }
                    else    // Alphanumeric
                    {
                        CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kInvalidSecondPasswordCharacters.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
                    }
                }
                else    // Length
                {
                    CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kInvalidSecondPasswordLength.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
                }
            }
            else
            {
                CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kMissingSecondPassword.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
            }

            return retVal;
        }

        private const string kInvalidPhoneNumber = "Please enter numbers only for your phone number. Select OK to re-enter phone number.";
        private const string kInvalidPhoneNumberLength = "Please enter 10 numbers for your phone number. Select OK to re-enter phone number.";
        private const string kMissingPhoneNumber = "Please enter a phone number. Select OK to enter phone number.";
        /// <summary>
        /// Matched after ToLower, so "TTXFAKE" is accepted too; any of these four words passes
        /// without the length and digit checks.
        /// </summary>
        private const string kstrttxfake = "ttxfake";
        private const string kstrttxretn = "ttxretn";
        private const string kstrttxrept = "ttxrept";
        private const string kstrttxsoap = "ttxsoap";
        private bool IsPhoneNumberValid()
        {
            bool retVal = false;

            if (!String.IsNullOrEmpty(this.PhoneNumber))
            {
                // ToLower uses the current culture; the lowered copy is used only for the word
                // comparison, and the checks below use the original.
                string phoneNumber = this.PhoneNumber.ToLower();

                if (phoneNumber.Equals(kstrttxfake) ||
                    phoneNumber.Equals(kstrttxretn) ||
                    phoneNumber.Equals(kstrttxrept) ||
                    phoneNumber.Equals(kstrttxsoap))
                {
                    retVal = true;
                }
                else if (this.PhoneNumber.Length == kRequiredPhoneNumberLength)
                {
                    if (IsNumeric(this.PhoneNumber))
                    {
                        retVal = true;
                    }
                    else    // Non-numeric
                    {
                        CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kInvalidPhoneNumber.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
                    }
                }
                else    // Invalid length
                {
                    CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kInvalidPhoneNumberLength.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
                }
            }
            else    // Missing phone number
            {
                // A null or empty phone number gets the missing-phone alert.
                CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(kMissingPhoneNumber.ToString(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation));
            }

            return retVal;
        }
        #endregion Password/Phone Number Checking

        #region Helpers
        /// <summary>
        /// Returns true for an empty string; callers reach it only with a non-empty value, and a
        /// null value would throw on Length.
        /// </summary>
        private bool IsAlphaNumeric(string value)
        {
            bool nIsValid = true;

            StringBuilder strBuff = new StringBuilder(value.Length);

            // Stops at the first character that is not a letter or digit.
            for (int nPos = 0; nPos < value.Length; nPos++)
            {
                if (!Char.IsLetterOrDigit(value, nPos))
                {
                    nIsValid = false;

                    break;
                }
            }
            return nIsValid;
        }

        /// <summary>
        /// Char.IsDigit accepts any Unicode decimal digit, so non-ASCII digits such as Arabic-Indic
        /// ones also count as numeric.
        /// </summary>
        private bool IsNumeric(string value)
        {
            bool nIsValid = true;

            StringBuilder strBuff = new StringBuilder(value.Length);

            for (int nPos = 0; nPos < value.Length; nPos++)
            {
                if (!Char.IsDigit(value, nPos))
                {
                    nIsValid = false;

                    break;
                }
            }
            return nIsValid;
        }
        #endregion Helpers
    }
}
