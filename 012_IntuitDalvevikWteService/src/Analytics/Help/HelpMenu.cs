/*
 * Help metric for a menu choice; Option holds the chosen entry, and the four constants hold fixed
 * menu-name strings for it.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Help
{
    public class HelpMenu : Help
    {
        public const string IRSPublicationMenuName = "IRS Publications";
        public const string HelpCenterMenuName = "TurboTax Help Center";
        public const string AskTaxExpertMenuName = "Ask a Tax Expert";
        public const string TellUsMenuName = "Tell Us What You Think";
        public string Option { get; set; }
    }
}
