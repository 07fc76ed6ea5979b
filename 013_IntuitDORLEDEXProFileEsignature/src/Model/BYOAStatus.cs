namespace Intuit.DORLEDEX.ProFile.Esignature.Model
{
    /// <summary>
    /// The e-signature service's answer on the linked account.
    /// </summary>
    public class BYOAStatus
    {
        public BYOAConnectionStatus ConnectionStatus { get; set; }
        public bool ProviderAccountLinked { get; set; }
        public string ProviderAccountId { get; set; }
    }
}
