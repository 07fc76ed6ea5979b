/*
 * Extension methods that switch the native window hosting a Window or UserControl to software-only
 * rendering.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public static class DisableHardwareAcceleration
    {
        //Disables Hardware Acceleration entirely for Controls
        public static void disableHardwareAcceleration(this System.Windows.Window window)
        {
            try
            {
                // The setting applies to the whole HwndSource, so for a UserControl it affects
                // every element in its window. Before the element is connected to a presentation
                // source nothing happens; any exception is logged and rethrown.
                var hwndSource = PresentationSource.FromVisual(window) as HwndSource;

                if (hwndSource != null)
                    hwndSource.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
                throw;
            }
        }

        //Disables Hardware Acceleration entirely for UserControls
        public static void disableHardwareAcceleration(this System.Windows.Controls.UserControl userControl)
        {
            try
            {
                var hwndSource = PresentationSource.FromVisual(userControl) as HwndSource;

                if (hwndSource != null)
                    hwndSource.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
                throw;
            }
        }
    }
}
