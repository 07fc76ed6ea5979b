// Stand-in for the authorization SDK's client: sign-in against an in-process user list (empty until AddUser), bearer tokens per app group.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;
using System.Security;
using System.Threading.Tasks;

namespace Intuit.Jalrato.Authorization
{
    public enum DataStorageScope { Application, User }

    public enum IdentityEnvironment { Prod, Pre_Prod, QA3 }

    public enum AuthorizationState { NotAuthorized, SignedIn }

    public class IntuitAppGroup
    {
        public IntuitAppGroup(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class CheckAuthorizationResult
    {
        public NameValueCollection WebRequestAuthorizationHeaders { get; set; }
    }

    public class WebSignInResult
    {
        public string Username { get; set; }
    }

    public class WebSessionHydrationUrlResult
    {
        public Uri HydrationUrl { get; set; }
    }

    public class SignInCompletedEventArgs : AsyncCompletedEventArgs
    {
        public SignInCompletedEventArgs(Exception error) : base(error, false, null) { }
    }

    public class ActivationCompletedEventArgs : AsyncCompletedEventArgs
    {
        public ActivationCompletedEventArgs(Exception error) : base(error, false, null) { }
    }

    public class CheckAuthorizationCompletedEventArgs : AsyncCompletedEventArgs
    {
        public CheckAuthorizationCompletedEventArgs(AuthorizationState state, Exception error, object userState) : base(error, false, userState)
        {
            AuthorizationState = state;
        }
        public AuthorizationState AuthorizationState { get; private set; }
    }

    public class AuthorizationClient
    {
        private class Session
        {
            public string Username;
            public string Token;
            public DateTime Expires;
        }

        private static readonly Dictionary<string, string> sUsers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> sCodes = new Dictionary<string, string>();
        private static readonly Dictionary<string, Session> sSessions = new Dictionary<string, Session>();
        private readonly string mGroup;
        private readonly IdentityEnvironment mEnvironment;

        public AuthorizationClient(DataStorageScope storageScope, IdentityEnvironment environment, string appToken, string offeringId, IntuitAppGroup appGroup, IEnumerable<string> scopes)
        {
            mGroup = storageScope + "/" + (appGroup == null ? "" : appGroup.Name);
            mEnvironment = environment;
            Scopes = new ReadOnlyCollection<string>(new List<string>(scopes));
        }

        /// <summary>
        /// The scopes the client asks for.
        /// </summary>
        public ReadOnlyCollection<string> Scopes { get; private set; }

        public static TimeSpan SessionLength = TimeSpan.FromHours(1);

        /// <summary>
        /// Makes a user known to the stand-in (what creating an account does).
        /// </summary>
        public static void AddUser(string username, string password)
        {
            lock (sUsers) sUsers[username] = password;
        }

        /// <summary>
        /// What the identity web page does when the user signs in there: a one-time code for the redirect, or null.
        /// </summary>
        public static string IssueWebSignInCode(string username, string password)
        {
            lock (sUsers)
            {
                string known;
                if (username == null || !sUsers.TryGetValue(username, out known) || known != password)
                    return null;
                string code = Guid.NewGuid().ToString("N");
                sCodes[code] = username;
                return code;
            }
        }

        public event EventHandler<SignInCompletedEventArgs> SignInCompleted;
        public event EventHandler<ActivationCompletedEventArgs> ActivationCompleted;
        public event EventHandler<CheckAuthorizationCompletedEventArgs> CheckAuthorizationCompleted;

        private Session Current
        {
            get
            {
                lock (sUsers)
                {
                    Session session;
                    if (sSessions.TryGetValue(mGroup, out session) && session.Expires > DateTime.UtcNow)
                        return session;
                    sSessions.Remove(mGroup);
                    return null;
                }
            }
        }

        private void Start(string username)
        {
            lock (sUsers)
                sSessions[mGroup] = new Session { Username = username, Token = Guid.NewGuid().ToString("N"), Expires = DateTime.UtcNow + SessionLength };
        }

        public void SignInAsync(string username, SecureString password, Collection<string> scopes)
        {
            Exception error = null;
            string known;
            string entered = password == null ? null : new NetworkCredential(string.Empty, password).Password;
            lock (sUsers)
            {
                if (username != null && sUsers.TryGetValue(username, out known) && known == entered)
                    Start(username);
                else
                    error = new UnauthorizedAccessException("Unknown user or wrong password.");
            }
            Task.Run(() => SignInCompleted?.Invoke(this, new SignInCompletedEventArgs(error)));
        }

        public Task<WebSignInResult> SignInWithWebAuthorizationResponseAsync(Uri authorizationResponse)
        {
            string code = null;
            foreach (string pair in authorizationResponse.Query.TrimStart('?').Split('&'))
                if (pair.StartsWith("code="))
                    code = Uri.UnescapeDataString(pair.Substring(5));
            string username;
            lock (sUsers)
            {
                if (code == null || !sCodes.TryGetValue(code, out username))
                {
                    Exception error = new UnauthorizedAccessException("Unknown authorization code.");
                    Task.Run(() => SignInCompleted?.Invoke(this, new SignInCompletedEventArgs(error)));
                    return Task.FromException<WebSignInResult>(error);
                }
                sCodes.Remove(code);
                Start(username);
            }
            Task.Run(() => SignInCompleted?.Invoke(this, new SignInCompletedEventArgs(null)));
            return Task.FromResult(new WebSignInResult { Username = username });
        }

        public Task<Uri> CreateWebSignInRequestAsync(bool signIn, NameValueCollection extraParameters)
        {
            string host = mEnvironment == IdentityEnvironment.Pre_Prod ? "signin-preprod.invalid" : "signin.invalid";
            return Task.FromResult(new Uri("https://" + host + "/" + (signIn ? "signin" : "signup") + "?state=" + Guid.NewGuid().ToString("N")));
        }

        public Task<string> GetUsernameAsync()
        {
            Session session = Current;
            return Task.FromResult(session == null ? null : session.Username);
        }

        public Task<AuthorizationState> GetAuthorizationStateAsync()
        {
            return Task.FromResult(Current == null ? AuthorizationState.NotAuthorized : AuthorizationState.SignedIn);
        }

        public Task<CheckAuthorizationResult> CheckAuthorizationAsync()
        {
            Session session = Current;
            if (session == null)
                return Task.FromException<CheckAuthorizationResult>(new UnauthorizedAccessException("Not signed in."));
            return Task.FromResult(new CheckAuthorizationResult { WebRequestAuthorizationHeaders = new NameValueCollection { { "Authorization", "Bearer " + session.Token } } });
        }

        public void CheckAuthorizationAsync(object userState)
        {
            AuthorizationState state = Current == null ? AuthorizationState.NotAuthorized : AuthorizationState.SignedIn;
            Task.Run(() => CheckAuthorizationCompleted?.Invoke(this, new CheckAuthorizationCompletedEventArgs(state, null, userState)));
        }

        public void ActivateAsync()
        {
            Task.Run(() => ActivationCompleted?.Invoke(this, new ActivationCompletedEventArgs(null)));
        }

        public Task<TimeSpan> GetTimeUntilAutomaticSignOutAsync()
        {
            Session session = Current;
            return Task.FromResult(session == null ? TimeSpan.Zero : session.Expires - DateTime.UtcNow);
        }

        public Task<WebSessionHydrationUrlResult> RetrieveWebSessionHydrationUrlAsync(IntPtr owner, Uri url, object options)
        {
            return Task.FromResult(new WebSessionHydrationUrlResult { HydrationUrl = url });
        }

        public Task SignOutAsync()
        {
            lock (sUsers) sSessions.Remove(mGroup);
            return Task.FromResult(0);
        }

        public Task DeleteAllDataAsync()
        {
            return SignOutAsync();
        }
    }
}
