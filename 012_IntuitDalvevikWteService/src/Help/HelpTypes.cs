using System;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// The kinds of help a screen, form or link asks for; the name also picks the help folder (see HelpDirectory).
    /// </summary>
    public enum HelpType
    {
        None,
        TaxHelp,
        Taxhelp,
        GovInst,
        Governmentinstructions,
        CrossReference,
        HyperHelp,
        HandRHelp,
        EfileInst,
        ProgramHelp,
        PROGRAM_HELP,
        Faq,
        Xrefer,
        Screen,
        AppHelp,
        AppFaq,
        FuegoScreens,
        WebPage,
        Index,
        Aid,
        Topic,
        POPUP,
        StandardEasyStepTTP,
        GeneralLibrary,
        ActionableHelp,
        Credits,
        HelpEtdc,
        Form,
        GeneralDropdown,
        InLine,
        InLineDropdown,
        Playlist,
        QuestionMarkImage,
        QuickHelpDropdown,
        SharedInLineLink,
        LearnMore
    }

    /// <summary>
    /// A request to show help, published on DisplayHelp.DisplayHelpNotification.
    /// </summary>
    public class DisplayHelpEventArgs : EventArgs
    {
        public HelpType Type { get; set; }

        public string ScreenId { get; set; }

        /// <summary>
        /// True to show the help in a popup rather than in the help pane.
        /// </summary>
        public bool PopupHelp { get; set; }
    }

    public static class DisplayHelp
    {
        /// <summary>
        /// The event that asks for help to be shown (DisplayHelpEventArgs).
        /// </summary>
        public const string DisplayHelpNotification = "Intuit.Dalvevik.Wte.Service.Help.DisplayHelp.DisplayHelpNotification";
    }

    /// <summary>
    /// Whether a help navigation button (back, forward) can be used.
    /// </summary>
    public class EnableEventArgs : EventArgs
    {
        public EnableEventArgs(bool enable)
        {
            Enable = enable;
        }

        public bool Enable { get; private set; }
    }

    /// <summary>
    /// A source of help that asks its view for the help dialog and the help popup.
    /// </summary>
    public interface IHelp
    {
        event EventHandler<EventArgs> CreateHelpDialog;

        event EventHandler<EventArgs> ShowHelpDialog;

        event EventHandler<EventArgs> CreatePopup;

        event EventHandler<EventArgs> ShowPopup;

        event EventHandler<EventArgs> ClosePopup;

        event EventHandler<EnableEventArgs> BackButtonEnable;

        event EventHandler<EnableEventArgs> ForwardButtonEnable;
    }

    /// <summary>
    /// The tax engine's help, the default source of the help presenters.
    /// </summary>
    public class TaxHelp : IHelp
    {
        public event EventHandler<EventArgs> CreateHelpDialog;

        public event EventHandler<EventArgs> ShowHelpDialog;

        public event EventHandler<EventArgs> CreatePopup;

        public event EventHandler<EventArgs> ShowPopup;

        public event EventHandler<EventArgs> ClosePopup;

        public event EventHandler<EnableEventArgs> BackButtonEnable;

        public event EventHandler<EnableEventArgs> ForwardButtonEnable;
    }
}
