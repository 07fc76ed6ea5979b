using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// The extra help of an interview topic (the "extrahelp" button of a screen).
    /// </summary>
    public interface IExtraHelp
    {
        void DisplayExtraHelp(string topic);
    }

    /// <summary>
    /// Asks for the topic's help in a popup, through the help request event (DisplayHelp.DisplayHelpNotification).
    /// </summary>
    public class ExtraHelpService : IExtraHelp
    {
        public void DisplayExtraHelp(string topic)
        {
            ServiceMediator.EventMediator.Publish(DisplayHelp.DisplayHelpNotification, this,
                new DisplayHelpEventArgs { Type = HelpType.Topic, ScreenId = topic, PopupHelp = true });
        }
    }
}
