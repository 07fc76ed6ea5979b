namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// One help FAQ of a screen: the kind of help it is and the screen it belongs to, which name its file.
    /// </summary>
    public class HelpFaqItem
    {
        public string Type { get; set; }

        public string ScreenID { get; set; }
    }
}
