using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// Shows help for a screen: asks for it through the help request event (DisplayHelp.DisplayHelpNotification).
    /// </summary>
    public class HelpService : IHelpService
    {
        private static readonly HelpService sInstance = new HelpService();

        public static HelpService Instance
        {
            get { return sInstance; }
        }

        public void DisplayHelp(HelpType type, string screenId, bool showPopup, bool isFormsMode = false)
        {
            ServiceMediator.EventMediator.Publish(Intuit.Dalvevik.Wte.Service.Help.DisplayHelp.DisplayHelpNotification, this,
                new DisplayHelpEventArgs { Type = type, ScreenId = screenId, PopupHelp = showPopup });
        }
    }
}
