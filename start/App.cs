using System;
using System.Windows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Fuego;
using Intuit.Dalvevik.Wte.Service.Notification;
using Intuit.Dalvevik.Wte.Service.Overlay;

namespace Intuit.Dalvevik.Start
{
    /// <summary>
    /// The program: sets the product going, then shows the main window until it closes.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            Bootstrap.Start(AppDomain.CurrentDomain.BaseDirectory);
            App app = new App();
            app.DispatcherUnhandledException += (sender, e) => Logger.Instance().Error(e.Exception);
            // The web player's services; its content is played in the interview through IFuegoService.
            FuegoService fuego = (FuegoService)FuegoService.Instance;
            fuego.Initialize();
            app.Exit += (sender, e) => fuego.Shutdown();
            MainWindow window = new MainWindow();
            window.ContentRendered += (sender, e) => OSRetireMessageHandler.ShowOSRetireMessageIfCurrentOSSetToBeRetired();
            window.ContentRendered += (sender, e) => NotificationService.Instance.Refresh();
            app.Run(window);
        }
    }
}
