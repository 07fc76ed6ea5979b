/*
 * Sign-in part of AuthenticationService. Each scope has its own identity client, created on first
 * use and then reused, and every query is forwarded to that scope's client. The class also
 * remembers the last scope that signed in successfully, which the parameterless GetCurrentUserId
 * uses. Token-lifetime overrides set through the debug interface are read on each SignInAsync of
 * their scope until they are reset.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Intuit.Dalvevik.Wte.Service.Authentication.Authentication.WPF;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// The user's sign-in: one identity client per scope, the sign-in window when a scope has no session.
    /// </summary>
    public partial class AuthenticationService : IAuthentication, IAuthenticationDebugConfiguration
    {
        /// <summary>
        /// Filled only by Client; reads and writes take a lock on the dictionary itself.
        /// </summary>
        private readonly Dictionary<ScopeType, IAuthenticationClient> myClients = new Dictionary<ScopeType, IAuthenticationClient>();
        /// <summary>
        /// Seconds per scope. When a scope has no entry, TryGetValue leaves 0, which is the default
        /// value of the client's expirationInSeconds.
        /// </summary>
        private readonly Dictionary<ScopeType, int> myExpirationOverrides = new Dictionary<ScopeType, int>();
        /// <summary>
        /// Starts at LoggedInUser, so before any successful sign-in GetCurrentUserId() asks the
        /// LoggedInUser client.
        /// </summary>
        private ScopeType myLastScope = ScopeType.LoggedInUser;

        private IAuthenticationClient Client(ScopeType scopeType)
        {
            lock (myClients)
            {
                IAuthenticationClient client;
                // Creating, initializing and storing the client all happen inside the lock, so two
                // threads asking for the same new scope get one shared client.
                if (!myClients.TryGetValue(scopeType, out client))
                {
                    client = new IAMOAuth20Client();
                    client.Initialize(scopeType);
                    myClients[scopeType] = client;
                }
                return client;
            }
        }

        public string GetCurrentUserId()
        {
            return GetCurrentUserId(myLastScope);
        }

        public string GetCurrentUserId(ScopeType scopeType)
        {
            return Client(scopeType).GetUserId();
        }

        public bool IsUserSignedIn(ScopeType scopeType)
        {
            return Client(scopeType).IsUserSignedIn();
        }

        public string GetAuthHeader(ScopeType scopeType)
        {
            return Client(scopeType).GetAuthHeader();
        }

        public bool ShowSignInDialog(ScopeType scopeType)
        {
            return ShowSignInDialog(scopeType, string.Empty);
        }

        /// <summary>
        /// True at once when the scope is signed in (as userId, when one is given); else the sign-in window decides.
        /// </summary>
        public bool ShowSignInDialog(ScopeType scopeType, string userId)
        {
            // An empty userId accepts whoever is signed in; otherwise the ids must match ignoring
            // case, e.g. "UserA" against "usera" returns true without showing the window.
            if (IsUserSignedIn(scopeType) && (string.IsNullOrEmpty(userId) || string.Equals(GetCurrentUserId(scopeType), userId, StringComparison.OrdinalIgnoreCase)))
                return true;
            IntuitAccountSignInWindow window = new IntuitAccountSignInWindow(scopeType, userId);
            // Modal: blocks until the window closes. Only a successful sign-in moves myLastScope
            // to this scope.
            window.ShowDialog();
            if (window.IsAuthenticated)
                myLastScope = scopeType;
            return window.IsAuthenticated;
        }

        public async Task<SignInResult> SignInAsync(string username, string password, ScopeType scopeType)
        {
            int expirationInSeconds;
            // The lock covers only the read. The value is copied before the await, so a later
            // override does not affect a sign-in already running.
            lock (myExpirationOverrides)
                myExpirationOverrides.TryGetValue(scopeType, out expirationInSeconds);
            SignInResult result = await Client(scopeType).SignInAsync(username, password, scopeType, expirationInSeconds);
            // A failed sign-in keeps the previous myLastScope.
            if (result.Success)
                myLastScope = scopeType;
            return result;
        }

        public void SignOut(ScopeType scopeType, Action signOutCompleted)
        {
            Client(scopeType).SignOut(signOutCompleted);
        }

        public string GetTicket(ScopeType scopeType)
        {
            return Client(scopeType).GetTicket();
        }

        public bool GetTokenExpirationTime(ScopeType scopeType, out DateTime expirationTime)
        {
            return Client(scopeType).GetTicketExpirationTime(out expirationTime);
        }

        /// <summary>
        /// The override stays until ResetTokenExpirationTime and applies only to later SignInAsync
        /// calls of that scope.
        /// </summary>
        public void OverrideTokenExpirationTime(ScopeType scopeType, int expirationInSeconds)
        {
            lock (myExpirationOverrides)
                myExpirationOverrides[scopeType] = expirationInSeconds;
        }

        public void ResetTokenExpirationTime(ScopeType scopeType)
        {
            lock (myExpirationOverrides)
                myExpirationOverrides.Remove(scopeType);
        }
    }
}
