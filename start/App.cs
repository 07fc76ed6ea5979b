using System;
using System.Windows;
using Intuit.Dalvevik.Map;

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
            app.Run(new MainWindow());
        }
    }
}
