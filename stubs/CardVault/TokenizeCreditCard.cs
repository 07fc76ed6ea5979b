// Stand-in for the payment vault's card tokenizer (a billing service): no vault answers here, so no card is tokenized and the caller takes its failure path.
using System.Security;
using Intuit.Dalvevik.Wte.Service.Filing;

namespace Intuit.Dalvevik.Wte.Service.BINLookup
{
    public class TokenizeCreditCard : ITokenizeCreditCard
    {
        public bool IsToken(SecureString data)
        {
            return false;
        }

        public TokenResult TokenizeCard(SecureString data)
        {
            return new TokenResult { Error = "The payment vault is not available." };
        }
    }
}
