using System;
using System.Globalization;
using Intuit.Jalrato.Foundations.Portability.Text;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Text
{
    internal class SpcfLocaleInfoUtility
    {
        /// <summary>
        /// Gets the Microsoft CultureInfo object that corresponds to the user's portable locale information.
        /// </summary>
        /// <param name="localeInfo">Thep portable locale representation of the user's information, which can vary stupidly from Microsoft.</param>
        /// <returns>The Microsoft CultureInfo object where applicable, based on the users language (lang) and country (country).  If the language
        /// is explicit, we will retrieve the 2-character ISOLanguageName equivalent.  All SpcfLocaleInfo objects, however, have the Language
        /// and Country properties.</returns>
        public static CultureInfo GetCultureInfo(SpcfLocaleInfo localeInfo)
        {
            CultureInfo cultureInfo;

            // A null locale falls back to the current culture.
            if (localeInfo == null)
            {
                cultureInfo = CultureInfo.CurrentCulture;
            }
            else
            {
                // Check for the presence of country, since we will only have a 2-character language prefix in that case
                if (localeInfo.Country != null)
                {
                    // Builds a name such as "en-US"; CultureInfo throws CultureNotFoundException
                    // for an unknown name.
                    cultureInfo = new CultureInfo(localeInfo.Language + "-" + localeInfo.Country);
                }
                else
                {
                    cultureInfo = new CultureInfo(localeInfo.Language);
                }
            }

            return cultureInfo;
        }

        /// <summary>
        /// Gets the default language.
        /// </summary>
        /// <value>The default language, as defined by the CurrentCulture's TwoLetterISOLanguageName.</value>
        public static string DefaultLanguage
        {
            get
            {
                // We want the two character ISO 639-1 language encoding here
                return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            }
        }

        /// <summary>
        /// Gets the default country, where applicable.
        /// </summary>
        /// <value>The default country, as the part of the CurrentCulture's Name after the first dash.  If we cannot determine the value, we
        /// return null, since the locale info object allows the country to be null, though its not acceptable to have the language null in the pair.</value>
        public static string DefaultCountry
        {
            get
            {
                // We want the culture name se we have a chance of parsing out the country.  We will guide this off the dash '-' assumption that Microsoft has.
                CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                string cultureName = cultureInfo.Name;
                // Only the first dash is split on, so "zh-Hans-CN" gives "Hans-CN", and the
                // invariant culture's empty name gives null.
                int indexOfCountry = cultureName.IndexOf("-");
                string country;

                // Check whether or not we actually have a country or not.  JavaScript must start with language always.
                if (indexOfCountry < 0)
                {
                    country = null;
                }
                else
                {
                    // Retrieve the uppercase ISO 3166-1 alpha-2
                    country = cultureName.Substring(indexOfCountry + 1);
                }

                return country;
            }
        }

        /// <summary>
        /// Gets the display name, which is always presented in English, as per the JavaScript convention.
        /// </summary>
        /// <param name="localeInfo">The portable locale information.  May be null.</param>
        /// <returns>The English name of the corresponding culture, or null if localeInfo is null.</returns>
        public static string GetDisplayName(SpcfLocaleInfo localeInfo)
        {
            string displayName;
            // Null in gives null out here, unlike GetCultureInfo, which falls back to the current
            // culture.
            if (localeInfo == null)
            {
                displayName = null;
            }
            else
            {
                CultureInfo cultureInfo = GetCultureInfo(localeInfo);
                displayName = cultureInfo.EnglishName;
            }

            return displayName;
        }
    }
}
