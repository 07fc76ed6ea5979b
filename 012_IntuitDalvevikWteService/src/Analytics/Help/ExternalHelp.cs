namespace Intuit.Dalvevik.Wte.Service.Analytics.Help
{
    /// <summary>
    /// Records a help link that opened an outside page, with its address.
    /// </summary>
    public class ExternalHelp : Help
    {
        public string URL { get; set; }
    }

    /// <summary>
    /// Records a contact-us link of the help panel, with its address.
    /// </summary>
    public class ContactUsHelp : Help
    {
        public string URL { get; set; }
    }
}
