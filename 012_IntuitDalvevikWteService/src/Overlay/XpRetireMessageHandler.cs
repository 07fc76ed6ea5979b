using System;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Overlay
{
    /// <summary>
    /// Provides handling for showing an XP retire message a limited number of times.
    /// </summary>
    public static class XpRetireMessageHandler
    {
        private const string XpRetireMessageCounter = "Intuit.Dalvevik.Wte.Service.Overlay.XpRetireMessageCounter";

        /// <summary>
        /// call to tell the user about a possible XP side-effect from upgrading.
        /// Only shows the overlay on XP, and at most twice, counted in the preferences.
        /// </summary>
        /// <returns>An empty string.</returns>
        public static string ShowXpRetireMessage()
        {
            try
            {
                if (OSInfo.IsXP)
                {
                    IBaseConfiguration configuration = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                    // The count is stored as a double in preferences; a missing value reads as 0.
                    double counter = configuration.GetDouble(XpRetireMessageCounter, 0);

                    // The overlay is shown at most twice: counts 0 and 1 pass, and after the
                    // second showing the stored value is 2.
                    if (counter < 2)
                    {
                        counter++;
                        ServiceMediator.CommandMediator.Publish(
                            ServiceCommands.ShowAppOverlay,
                            null,
                            new ShowAppOverlayEventArgs { OverlayContent = new XpRetireMessageUC() });
                        // The count is stored only after the overlay is published, so a publish
                        // failure leaves the count unchanged for a later retry.
                        configuration.SetDouble(XpRetireMessageCounter, counter);
                        ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, configuration);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info("Exception in showing xp retire message while reading/setting config.", e);
            }
            // Always returns an empty string, whether or not the overlay was shown.
            return "";
        }
    }
}
