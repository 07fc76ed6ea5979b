/*
 * Shows the OS retirement overlay a limited number of times and keeps the number of showings in
 * the preferences configuration. Both methods read and raise the same counter key, so they share
 * one budget. ShowOSRetireMessage shows the overlay only on Windows 8.1 and only while the counter
 * is below 1. The other method shows it on any OS flagged for retirement while the counter is
 * below 2.
 */
using System;
using System.Windows.Controls;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Kernel;
namespace Intuit.Dalvevik.Wte.Service.Overlay
{
    public static class OSRetireMessageHandler
    {
        private const string OSRetireMessageCounter = "Intuit.Dalvevik.Wte.Service.Overlay.OSRetireMessageHandler";
        public static string ShowOSRetireMessage()
        {
            try
            {
                if (OSInfo.IsWin8dot1)
                {
                    IBaseConfiguration installerConfig = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                    // A missing setting reads as 0, so the first call shows the overlay and stores
                    // 1.
                    double counterVal = installerConfig.GetDouble(OSRetireMessageCounter, 0);
                    if (counterVal < 1) //Show message only once.
                    {
                        counterVal++;
                        // The overlay is published before the counter is saved; if storing fails,
                        // the exception is logged and the message can show again on the next call.
                        ServiceMediator.CommandMediator.Publish(ServiceCommands.ShowAppOverlay, null, new ShowAppOverlayEventArgs { OverlayContent = new OSRetireMessageUC() });
                        installerConfig.SetDouble(OSRetireMessageCounter, counterVal);
                        ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, installerConfig);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info("Exception in showing Win8 retire message while reading/setting config.", e);
            }
            // Always returns an empty string.
            return "";
        }

        public static void ShowOSRetireMessageIfCurrentOSSetToBeRetired()
        {
            try
            {
                if (OSInfo.IsOSSetToBeRetired())
                {
                    IBaseConfiguration installerConfig = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                    double counterVal = installerConfig.GetDouble(OSRetireMessageCounter, 0);
                    // Example: counter 0 shows and stores 1, the next call shows and stores 2, and
                    // later calls show nothing; a count of 1 left by ShowOSRetireMessage leaves
                    // one more showing.
                    if (counterVal < 2) //Show message only upto two times.
                    {
                        counterVal++;
                        ServiceMediator.CommandMediator.Publish(ServiceCommands.ShowAppOverlay, null, new ShowAppOverlayEventArgs { OverlayContent = new OSRetireMessageUC() });
                        installerConfig.SetDouble(OSRetireMessageCounter, counterVal);
                        ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, installerConfig);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info("Exception in showing OS retire message while reading/setting config.", e);
            }
        }
    }
}
