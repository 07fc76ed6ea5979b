using System.Globalization;

namespace Intuit.Jalrato.Esd.Core.Util
{
    /// <summary>
    /// The locale of the product that hosts the update client; its dialogs use it for their texts.
    /// </summary>
    public static class LocalisationUtilities
    {
        private static string sProductLocale;

        /// <summary>
        /// The product's locale name (e.g. "en-US"); the user interface culture until the product sets it.
        /// </summary>
        public static string ProductLocale
        {
            get { return string.IsNullOrEmpty(sProductLocale) ? CultureInfo.CurrentUICulture.Name : sProductLocale; }
            set { sProductLocale = value; }
        }
    }
}
