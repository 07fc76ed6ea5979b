using System;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// The sign-in scopes the product asks tokens for; each scope keeps its own session.
    /// </summary>
    public enum ScopeType
    {
        Public,
        Private,
        Context,
        Session,
        LoggedInUser,
        Tax,
        QRL,
        SBG,
        IUS,
        IDO,
        IdsToPtat,
        CfpShortLived,
        CfpLongLived,
        DocumentService,
        EasyStep,
        ItsDeductible,
        OnlyoptOutLaterSignIn,
        REGISTER_INFORMATION,
        Restore,
        SAVE_TO_CLOUD
    }

    public class SignInResult
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// The user's sign-in, per scope: who is signed in, the authorization header for web calls, sign-in and out.
    /// </summary>
    public interface IAuthentication
    {
        string GetCurrentUserId();
        string GetCurrentUserId(ScopeType scopeType);
        bool IsUserSignedIn(ScopeType scopeType);
        string GetAuthHeader(ScopeType scopeType);
        bool ShowSignInDialog(ScopeType scopeType);
        bool ShowSignInDialog(ScopeType scopeType, string userId);
        Task<SignInResult> SignInAsync(string username, string password, ScopeType scopeType);
        void SignOut(ScopeType scopeType, Action signOutCompleted);
    }

    /// <summary>
    /// For the debug views: each scope's ticket and its expiry, and a shorter token lifetime for the next sign-in.
    /// </summary>
    public interface IAuthenticationDebugConfiguration
    {
        string GetTicket(ScopeType scopeType);
        bool GetTokenExpirationTime(ScopeType scopeType, out DateTime expirationTime);
        void OverrideTokenExpirationTime(ScopeType scopeType, int expirationInSeconds);
        void ResetTokenExpirationTime(ScopeType scopeType);
    }

    /// <summary>
    /// One sign-in session with the identity service.
    /// </summary>
    public interface IAuthenticationClient
    {
        bool Initialize(ScopeType scopeType);
        bool Initialize(ScopeType scopeType, bool resetData);
        Task<SignInResult> SignInAsync(string username, string password, ScopeType scopeType, int expirationInSeconds = 0);
        Task<SignInResult> SignInWithWebAuthResponseAsync(Uri oAuthResponseUri);
        void SignOut(Action signOutCompleted = null);
        bool IsUserSignedIn();
        string GetAuthHeader();
        TimeSpan GetRemainingTime();
        string GetUserId();
        Uri CreateWebSignInRequest(System.Collections.Specialized.NameValueCollection extraParameters);
        string RetrieveWebSessionHydrationUrl(string urlToBeHydrated);
        string GetTicket();
        bool GetTicketExpirationTime(out DateTime expirationTime);
        void DeleteAllData();
    }
}
