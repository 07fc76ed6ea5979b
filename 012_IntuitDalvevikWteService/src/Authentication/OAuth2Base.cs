namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// The product's own OAuth2 client-credentials token, through the order lookup's activate-client and
    /// bearer-token exchange. Never null: a failed exchange gives a token with no access_token.
    /// </summary>
    public class OAuth2Base
    {
        public BearerTokenResponse GetAuthToken()
        {
            return new Entitlement.Entitlement.OrderDetails(null).GetAuthToken() ?? new BearerTokenResponse();
        }
    }
}
