using System.Globalization;
using System.Resources;

namespace Intuit.Jalrato.Esd.Core.Util
{
    /// <summary>
    /// Texts of the update dialogs in the product's locale.
    /// </summary>
    public static class ViewerUtilities
    {
        /// <summary>
        /// Resources that hold localised texts of known error messages, under the message as key;
        /// the dialogs set theirs.
        /// </summary>
        public static ResourceManager ErrorMessageResources { get; set; }

        /// <summary>
        /// The text of an error message in the product's locale when one is known, else the
        /// message as it is (empty for none).
        /// </summary>
        public static string LocaliseErrorMessage(string errorMessage)
        {
            if (string.IsNullOrEmpty(errorMessage))
            {
                return "";
            }
            string localised = ErrorMessageResources == null ? null
                : ErrorMessageResources.GetString(errorMessage, new CultureInfo(LocalisationUtilities.ProductLocale));
            return localised ?? errorMessage;
        }
    }
}
