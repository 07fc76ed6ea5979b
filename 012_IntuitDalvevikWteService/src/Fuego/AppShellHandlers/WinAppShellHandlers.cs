/*
 * Registers the Windows host implementations of the Fuego player's services with the Ioc
 * container. Register creates one logger, help, tooltip and image loader and stores each under its
 * interface, so later Ioc lookups for those interfaces return these instances.
 */
using Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities;
using ILogger = Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities.ILogger;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.UXPlayer;
using Intuit.Dalvevik.Wte.Service.UXPlayer.Help;
using Intuit.Dalvevik.Wte.Service.UXPlayer.Image;

namespace Intuit.Dalvevik.Wte.Service.Fuego.AppShellHandlers
{
    public class WinAppShellHandlers
    {
        /// <summary>
        /// Registering all the static app hosting services for fuego library
        /// </summary>
        public static void Register()
        {
            WinAppShellLogger logger = new WinAppShellLogger();
            // ILogger here is the alias declared above for the Fuego capabilities interface, so
            // the logger is registered under that type rather than any other ILogger in scope.
            Ioc.Register<ILogger>(logger);

            AppShellHelp help = new AppShellHelp();
            Ioc.Register<IHelp>(help);

            AppShellToolTip tooltip = new AppShellToolTip();
            Ioc.Register<IToolTip>(tooltip);

            AppShellImageLoader imageLoader = new AppShellImageLoader();
            Ioc.Register<IImageLoader>(imageLoader);
        }

        public static void UnRegister()
        {

        }
    }
}
