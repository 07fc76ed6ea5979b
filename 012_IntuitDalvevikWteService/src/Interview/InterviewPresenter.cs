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
    public class InterviewPresenter : IEasyStepResults
    {
        private string myTitle;
        private string myLiveCommunityTags;

        public InterviewPresenter(IInterview interview)
        {
            Interview = interview;
            EnableSearch = true;
            if (interview != null)
            {
                interview.Navigated += Interview_Navigated;
            }
        }

        /// <summary>What the view shows and how it scrolls: raised for the InterviewView.</summary>
        public event EventHandler<SizeChangedEventArgs> SizeChanged = delegate { };
        public event EventHandler<HeadingChangedEventArgs> HeadingChanged = delegate { };
        public event EventHandler<HeadingChangedEventArgs> SubheadingChanged = delegate { };
        public event EventHandler<HeadingChangedEventArgs> GraphicHeadingChanged = delegate { };
        public event EventHandler<EventArgs> ShowTaxFormView = delegate { };
        public event EventHandler<EventArgs> HideTaxFormView = delegate { };
        public event EventHandler<EventArgs> ProhibitTaxFormView = delegate { };
        public event EventHandler<EventArgs> CreateTaxFormView = delegate { };
        public event EventHandler<EventArgs> DestroyTaxFormView = delegate { };
        public event EventHandler<ScrollViewEventArgs> ScrollIntoView = delegate { };
        public event EventHandler<MouseWheelEventArgs> MouseWheel = delegate { };
        public event EventHandler<ScrollPosEventArgs> GetScrollPos = delegate { };
        public event EventHandler<ScrollPosEventArgs> SetScrollPos = delegate { };
        public event EventHandler<ShowUserControlEventArgs> ShowUserControl = delegate { };
        public event EventHandler<EventArgs> DestroyUserControl = delegate { };

        public IInterview Interview { get; private set; }

        /// <summary>A new screen: its title becomes the view's heading.</summary>
        private void Interview_Navigated(object sender, NavigationChangeEventArgs e)
        {
            myTitle = e.Title;
            myLiveCommunityTags = e.LiveCommunityTags;
            HeadingChanged(this, new HeadingChangedEventArgs { Title = e.Title, Visible = e.IsInterview && !string.IsNullOrEmpty(e.Title) });
        }

        public void ShowTaxForm()
        {
            ShowTaxFormView(this, EventArgs.Empty);
        }

        public void HideTaxForm()
        {
            HideTaxFormView(this, EventArgs.Empty);
        }

        /// <summary>More information about the screen shown: its help.</summary>
        public void ShowMoreInfo()
        {
            ShowHelp(HelpType.Screen, myTitle, true);
        }

        /// <summary>What others asked about the screen shown, found by its community tags.</summary>
        public void ShowLiveCommunity()
        {
            ShowHelp(HelpType.WebPage, myLiveCommunityTags, false);
        }

        public void SetUserControlResultCode(int resultCode)
        {
            if (Interview != null)
            {
                Interview.SetUserControlResultCode(resultCode);
            }
        }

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
