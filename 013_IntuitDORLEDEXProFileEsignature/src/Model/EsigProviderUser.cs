using System.Collections.Generic;

namespace Intuit.DORLEDEX.ProFile.Esignature.Model
{
    /// <summary>
    /// The provider user who signed in: the accounts they may link and the one chosen.
    /// </summary>
    public class EsigProviderUser
    {
        public List<EsigProviderAccount> AccountList { get; set; }
        public EsigProviderAccount DefaultAccount { get; set; }
    }

    public class EsigProviderAccount
    {
        public string EsigProviderAccountId { get; set; }
        public string EsigProviderAccountName { get; set; }
        public string ProviderBaseURI { get; set; }
    }
}
