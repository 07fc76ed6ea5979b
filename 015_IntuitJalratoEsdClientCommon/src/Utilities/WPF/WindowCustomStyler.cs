/*
 * Applies product branding to WPF windows from a ViewConfiguration: the title, window icon, body
 * background and an optional banner background. The configuration comes in two kinds. In the WPF
 * kind, values are already WPF objects and are cast directly; in the WinForms kind, the
 * System.Drawing icon and colors are converted first. Any configuration that is not the WPF kind
 * is handled as the WinForms kind. Unset values fall back to the icon associated with the
 * executing assembly's file, a light grey body and a white banner.
 */
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Map.Features.Reporter;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities.WPF
{
    internal class WindowCustomStyler
    {
        /// <summary>
        /// Both shown callers run this on window load, after ViewConfiguration is set;
        /// GetProductIconImage repeats the icon choice for the in-window image.
        /// </summary>
        public static void Configure(Window window, Panel banner, ViewConfiguration viewConfiguration)
        {
            // A null or empty title keeps the window's existing title.
            if (!string.IsNullOrEmpty(viewConfiguration.Title))
            {
                window.Title = viewConfiguration.Title;
            }

            WpfViewConfiguration wpfConfig = viewConfiguration as WpfViewConfiguration;
            if (wpfConfig != null)
            {
                if (wpfConfig.ProductIcon != null)
                {
                    // The cast requires the stored icon to be a WPF ImageSource; a value of any
                    // other type throws.
                    window.Icon = (ImageSource)wpfConfig.ProductIcon;
                }
                else
                {
                    window.Icon = GetCurrentExeIcon();
                }

                if (wpfConfig.BodyBackgroundBrush != null)
                {
                    window.Background = (Brush)wpfConfig.BodyBackgroundBrush;
                }
                else
                {
                    // Opaque (alpha 255) light grey, 240 on each channel, the same default used by
                    // both configuration kinds.
                    Color bodyBackgroundColor = Color.FromArgb(255, 240, 240, 240);
                    window.Background = new SolidColorBrush(bodyBackgroundColor);
                }

                // With a null banner panel, only the window itself is styled.
                if (banner != null)
                {
                    if (wpfConfig.BannerBackgroundBrush != null)
                    {
                        banner.Background = (Brush)wpfConfig.BannerBackgroundBrush;
                    }
                    else
                    {
                        banner.Background = Brushes.White;
                    }
                }
            }
            else
            {
                // The as-cast yields null for any other type, so the configuration must be one of
                // the two kinds.
                WinFormsViewConfiguration winFormsConfig = viewConfiguration as WinFormsViewConfiguration;

                if (winFormsConfig.ProductIcon != null)
                {
                    window.Icon = ConvertIconToImageSource(winFormsConfig.ProductIcon);
                }
                else
                {
                    window.Icon = GetCurrentExeIcon();
                }

                if (winFormsConfig.BodyBackgroundColor != null)
                {
                    // The nullable color is copied channel by channel, so A=255, R=0, G=120, B=215
                    // gives the same opaque WPF color.
                    Color bodyBackgroundColor = Color.FromArgb(
                        winFormsConfig.BodyBackgroundColor.Value.A,
                        winFormsConfig.BodyBackgroundColor.Value.R,
                        winFormsConfig.BodyBackgroundColor.Value.G,
                        winFormsConfig.BodyBackgroundColor.Value.B);
                    window.Background = new SolidColorBrush(bodyBackgroundColor);
                }
                else
                {
                    Color bodyBackgroundColor = Color.FromArgb(255, 240, 240, 240);
                    window.Background = new SolidColorBrush(bodyBackgroundColor);
                }

                if (banner != null)
                {
                    if (winFormsConfig.BannerBackgroundColor != null)
                    {
                        Color bannerBackgroundColor = Color.FromArgb(
                            winFormsConfig.BannerBackgroundColor.Value.A,
                            winFormsConfig.BannerBackgroundColor.Value.R,
                            winFormsConfig.BannerBackgroundColor.Value.G,
                            winFormsConfig.BannerBackgroundColor.Value.B);

                        banner.Background = new SolidColorBrush(bannerBackgroundColor);
                    }
                    else
                    {
                        banner.Background = Brushes.White;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the same choice as the icon branch of Configure, so the image inside the window
        /// matches its title-bar icon.
        /// </summary>
        public static ImageSource GetProductIconImage(ViewConfiguration viewConfiguration)
        {
            WpfViewConfiguration wpfConfig = viewConfiguration as WpfViewConfiguration;
            if (wpfConfig != null)
            {
                if (wpfConfig.ProductIcon != null)
                {
                    return (ImageSource)wpfConfig.ProductIcon;
                }
                else
                {
                    return GetCurrentExeIcon();
                }
            }
            else
            {
                WinFormsViewConfiguration winFormsConfig = viewConfiguration as WinFormsViewConfiguration;

                if (winFormsConfig.ProductIcon != null)
                {
                    return ConvertIconToImageSource(winFormsConfig.ProductIcon);
                }
                else
                {
                    return GetCurrentExeIcon();
                }
            }
        }

        public static ImageSource GetCurrentExeIcon()
        {
            try
            {
                // Uses the file location of the assembly that contains this code, as returned by
                // GetExecutingAssembly.
                System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(Assembly.GetExecutingAssembly().Location);

                // The rectangle covers the whole icon at its own width and height.
                var imageSource = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new Int32Rect(0, 0, icon.Width, icon.Height), BitmapSizeOptions.FromEmptyOptions());

                return imageSource;
            }
            catch (Exception ex)
            {
                ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType).Error("Error while getting current executable Icon", ex);
                // Returning null lets callers assign no icon instead of failing the window; the
                // error is only logged.
                return null;
            }
        }

        public static ImageSource ConvertIconToImageSource(System.Drawing.Icon icon)
        {
            ImageSource returnedSource;
            // Int32Rect.Empty converts the full icon; the icon must be non-null, which both
            // callers check first.
            returnedSource = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            return returnedSource;
        }
    }
}
