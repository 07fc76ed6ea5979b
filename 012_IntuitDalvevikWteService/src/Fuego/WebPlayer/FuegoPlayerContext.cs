/*
 * Settable data holders for the Fuego player's context: language, locale, form, recipe, tax year,
 * version strings, resume and direction values, navigation data, and a nested capabilities object.
 */
namespace Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer
{
    public class FuegoPlayerCapabilities
    {
        public bool canInputFile { get; set; }
        public bool hasOCR { get; set; }
        public bool isTTUApp { get; set; }
        public bool isMobile { get; set; }
    }

    public class FuegoPlayerContext
    {
        public string lang { get; set; }
        public string locale { get; set; }
        public string form { get; set; }
        public string recipe { get; set; }
        public string taxYear { get; set; }
        public string jsonSchemaVersion { get; set; }
        public string offeringVersion { get; set; }
        public string offering { get; set; }
        public string fuegoJSVersion { get; set; }
        /// <summary>
        /// resume, direction, fromTopic and curuuid share their names with the contentContext keys
        /// that PlayTopic reads.
        /// </summary>
        public string resume { get; set; }
        public string direction { get; set; }
        public string FROM_BACK { get; set; }
        /// <summary>
        /// Declared dynamic, so its members are bound at runtime and are not checked at compile
        /// time.
        /// </summary>
        public dynamic navData { get; set; }
        public string fromTopic { get; set; }
        public string curuuid { get; set; }
        public FuegoPlayerCapabilities capabilities { get; set; }
    }
}
