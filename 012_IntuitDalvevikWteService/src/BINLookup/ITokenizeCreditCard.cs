using System.Security;

namespace Intuit.Dalvevik.Wte.Service.BINLookup
{
    /// <summary>
    /// Swaps a card number for the payment vault's token, so that only the token is kept and looked up.
    /// </summary>
    public interface ITokenizeCreditCard
    {
        bool IsToken(SecureString data);
        Intuit.Dalvevik.Wte.Service.Filing.TokenResult TokenizeCard(SecureString data);
    }
}

namespace Intuit.Dalvevik.Wte.Service.Filing
{
    /// <summary>
    /// The vault's answer: the token, or the error when there is none.
    /// </summary>
    public class TokenResult
    {
        public string Token { get; set; }
        public string Error { get; set; }
    }
}
