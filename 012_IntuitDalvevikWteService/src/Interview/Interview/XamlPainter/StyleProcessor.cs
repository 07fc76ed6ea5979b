using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Logging;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Turns a style written in a screen, "name:value" pairs split by ';' (for example
    /// "font-size:14;font-weight:bold;color:#336699"), into a WPF style of text setters.
    /// </summary>
    public static class StyleProcessor
    {
        /// <summary>
        /// A text block's style: a named display style, else an inline description, else a
        /// resource of that name; null when none of them is found.
        /// </summary>
        public static Style ProcessTextBlockStyle(string style)
        {
            if (string.IsNullOrEmpty(style))
            {
                return null;
            }

            Style s = InterviewDisplayStyles.Instance.GetStyle(style);
            if (s != null)
            {
                return s;
            }

            if (style.Contains(":"))
            {
                return ProcessStyle(style);
            }

            return Application.Current == null ? null : Application.Current.TryFindResource(style) as Style;
        }

        /// <summary>Unknown names and values that do not convert are logged and skipped.</summary>
        public static Style ProcessStyle(string style)
        {
            Style result = new Style();
            foreach (string part in style.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = part.IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }

                string name = part.Substring(0, colon).Trim().ToLowerInvariant();
                string value = part.Substring(colon + 1).Trim();
                try
                {
                    Setter setter = CreateSetter(name, value);
                    if (setter != null)
                    {
                        result.Setters.Add(setter);
                    }
                    else
                    {
                        Logger.Instance().Log(LogLevel.Warn, "Unknown style property: " + name);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance().Log(LogLevel.Warn, "Failed to convert style value: " + part + " Details: " + ex.Message);
                }
            }

            return result;
        }

        private static Setter CreateSetter(string name, string value)
        {
            switch (name)
            {
                case "font-size":
                case "size":
                    return new Setter(TextElement.FontSizeProperty, double.Parse(value.Replace("px", string.Empty), System.Globalization.CultureInfo.InvariantCulture));
                case "font-weight":
                case "weight":
                    return new Setter(TextElement.FontWeightProperty, new FontWeightConverter().ConvertFromInvariantString(value));
                case "font-style":
                    return new Setter(TextElement.FontStyleProperty, new FontStyleConverter().ConvertFromInvariantString(value));
                case "font-family":
                case "font":
                    return new Setter(TextElement.FontFamilyProperty, new FontFamily(value));
                case "color":
                case "foreground":
                    return new Setter(TextElement.ForegroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString(value)));
                case "background":
                    return new Setter(TextElement.BackgroundProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString(value)));
            }

            return null;
        }
    }
}
