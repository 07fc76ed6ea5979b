// Stand-in for the web player's host-capability interfaces: logging, help, tooltips and images, which the application shell implements and registers for the player.
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities
{
    public enum LoggerLevel
    {
        All,
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
        Off
    }

    public interface ILogger
    {
        LoggerLevel Level { get; set; }

        bool IsTraceEnabled { get; }

        bool IsDebugEnabled { get; }

        bool IsInfoEnabled { get; }

        bool IsWarnEnabled { get; }

        bool IsErrorEnabled { get; }

        bool IsFatalEnabled { get; }

        void Trace(object message);

        void Trace(object message, Exception t);

        void Debug(object message);

        void Debug(object message, Exception t);

        void Info(object message);

        void Info(object message, Exception t);

        void Warn(object message);

        void Warn(object message, Exception t);

        void Error(object message);

        void Error(object message, Exception t);

        void Fatal(object message);

        void Fatal(object message, Exception t);
    }

    /// <summary>
    /// The kinds of help a player screen asks its host for.
    /// </summary>
    public enum HelpType
    {
        None,
        GeneralLibrary,
        ActionableHelp,
        Credits,
        Hyperlink,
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

    public interface IHelp
    {
        void DisplayHelp(HelpType type, string parameter, bool showPopup = true);
    }

    public interface IToolTip
    {
        void ShowTooltip(Control Control, string message, int width);

        void HideTooltip();
    }

    public interface IImageLoader
    {
        BitmapImage FindImage(string imageName);
    }
}
