using System;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// The presenter of the interview: what the screens of the interview ask of the window that
    /// holds them (help, feedback, the e-file service messages). Registered in Ioc by the start;
    /// callers do nothing when none is registered.
    /// </summary>
    public class InterviewPresenter
    {
        public InterviewPresenter(IInterview interview)
        {
            Interview = interview;
            EnableSearch = true;
        }

        public IInterview Interview { get; private set; }

        /// <summary>Whether the interview shows the keyword search box.</summary>
        public bool EnableSearch { get; set; }

        /// <summary>Shows help of the type for the id, in a popup or in the help pane.</summary>
        public void ShowHelp(HelpType type, string id, bool popup)
        {
            DisplayHelpEventArgs args = new DisplayHelpEventArgs
            {
                Type = type,
                ScreenId = id,
                PopupHelp = popup
            };
            ServiceMediator.EventMediator.Publish(DisplayHelp.DisplayHelpNotification, this, args);
        }

        /// <summary>A keyword search found nothing and the user chose to tell us: the feedback dialog opens.</summary>
        public void SendKeywordFeedback()
        {
            UseCaseMeditor.CommandMediator.Publish(Commands.Feedback, this, new FeedbackEventArgs(FeedbackStartContext.Normal));
        }

        /// <summary>Asks for the e-file customer service messages to be shown.</summary>
        public void ShowEFCustomerServiceMessage(bool isPseudoEx2)
        {
            ServiceMediator.CommandMediator.Publish(FilingCommands.ElectronicCustomerServiceMessage, this, new CustomerServiceMessageEventArgs(isPseudoEx2));
        }
    }

    /// <summary>The e-file customer service messages are to be shown (FilingCommands.ElectronicCustomerServiceMessage).</summary>
    public class CustomerServiceMessageEventArgs : EventArgs
    {
        public CustomerServiceMessageEventArgs(bool isPseudoEx2)
        {
            IsPseudoEx2 = isPseudoEx2;
        }

        public bool IsPseudoEx2 { get; private set; }
    }
}
