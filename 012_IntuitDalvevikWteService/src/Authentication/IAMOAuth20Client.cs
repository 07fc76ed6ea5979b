using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Jalrato.Authorization;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    public class IAMOAuth20Client : IAuthenticationClient
    {
        // OAuth scope values
        private const string ScopeForCfpShortLivedScope = "cfp00";
        private const string ScopeForCfpLongLivedScope = "cfp01";
        private const string ScopeForIUSScope = "n6Hgo";
        private const string ScopeForIDOScope = "cgido";

        // OAuth server base url
        private const string OAuthServerBaseUrlConfigKey = "Endpoint.Auth.OAuth20.ServerBaseURL";
        private Intuit.Jalrato.Authorization.AuthorizationClient myOAuthSDKClient;
        private readonly string OAuthServerBaseUrl;
        private readonly string TTWinAppToken;
        private ScopeType myScopeType;
        private readonly string serverEnv;
        private readonly string offering_id;

        public IAMOAuth20Client()
        {
            OAuthServerBaseUrl = ConfigManager.GetString(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductUrlConfiguration, OAuthServerBaseUrlConfigKey, string.Empty);
            serverEnv = ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration).GetString("Intuit.Dalvevik.Wte.Service.Authentication.ServerEnvironment", "Prod");
            TTWinAppToken = string.Compare(serverEnv, "preprod", StringComparison.OrdinalIgnoreCase) == 0 ? "<PREPROD_APP_SECRET>" : "<PROD_APP_SECRET>";
            offering_id = ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration).GetString(DataStoreConstants.OfferingIDKey);
        }

        /// <summary>
        /// Initializes OAuth 2.0 SDK Account Manager
        /// </summary>
        /// <param name="scopeType">long-lived or short-lived</param>
        /// <returns>true if initialize succeeded</returns>
        public bool Initialize(ScopeType scopeType)
        {
            return Initialize(scopeType, false);
        }

        /// <summary>
        /// Initializes OAuth 2.0 SDK Account Manager
        /// </summary>
        /// <param name="scopeType">long-lived or short-lived</param>
        /// <param name="resetData">set to true if making a clean SignIn making sure no cached data is remained from earlier usage</param>
        /// <returns>true if initialize succeeded</returns>
        public bool Initialize(ScopeType scopeType, bool resetData)
        {
            myScopeType = scopeType;

            myOAuthSDKClient = CreateAuthorizationClient(scopeType);
            if (myOAuthSDKClient == null)
            {
                return false;
            }

            if (resetData)
            {
                Task.Run(async () => await myOAuthSDKClient.DeleteAllDataAsync());
            }

            return true;
        }
        /// <summary>
        /// SignIn to Account
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="scopeType"></param>
        /// <returns></returns>
        public async Task<SignInResult> SignInAsync(string username, string password, ScopeType scopeType, int expirationInSeconds = 0)
        {
            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentNullException(username);
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException(password);
            }

            // Initialize() method should be called first
            if(myOAuthSDKClient == null)
            {
                throw new Exception("OAuth SDK Client is null. Initialize() should be invoked before call");
            }

            // SignOut current user. The OAuth SDK will throw exception if there is a different user account currently cached
            var authorizedUsername = await myOAuthSDKClient.GetUsernameAsync();

            if (!string.IsNullOrEmpty(authorizedUsername) && authorizedUsername != username)
            {
                await myOAuthSDKClient.SignOutAsync();
            }

            var result = new SignInResult();
            try
            {
                result.Success = await myOAuthSDKClient.SignInAsyncAsTask(username, new System.Net.NetworkCredential(string.Empty, password).SecurePassword, new System.Collections.ObjectModel.Collection<string>());
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Auth::IAMOAuth20Client.SignInAsync() => SignIn failed - See details in the exception raised by OAuth SDK API: ", ex);
                result.Success = false;
                result.ErrorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// More details at TT CFP Design Doc at /WebBrowser/OAuthHandler/DeepLinkInvoker.cs
        /// </summary>
        /// <param name="oAuthResponseUri"></param>
        /// <returns></returns>
        public async Task<SignInResult> SignInWithWebAuthResponseAsync(Uri oAuthResponseUri)
        {
            if (string.IsNullOrEmpty(oAuthResponseUri.AbsoluteUri))
            {
                throw new ArgumentNullException(oAuthResponseUri.AbsoluteUri);
            }

            var result = new SignInResult();
            try
            {
                // oAuthResponseUri is the redirect URL sent by IAM server upon sign-in
                // this redirect URL contains the result of the sign-in
                var signinResult = await myOAuthSDKClient.SignInWithWebAuthorizationResponseAsync(oAuthResponseUri);
                result.Success = signinResult != null && !string.IsNullOrEmpty(signinResult.Username);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Auth::IAMOAuth20Client.SignInWithWebAuthResponseAsync() => SignIn failed - See details in the exception raised by OAuth SDK API: ", ex);
                result.Success = false;
                result.ErrorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Sign out from the OAuth SDK. The user needs to be re-authenticated in a new call.
        /// </summary>
        public void SignOut(Action signOutCompleted = null)
        {
            try
            {
                if (myOAuthSDKClient != null)
                {
                    Task.Run(async () => await myOAuthSDKClient.SignOutAsync())
                    .ContinueWith(o =>
                    {
                        if (signOutCompleted != null)
                        {
                            signOutCompleted();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Don't propagate this error to the user since this is a fire and forget method and user is already signed out
                Logger.Instance().Error("Auth::IAMOAuth20Client.SignOut() => OAuth SDK threw exception; but this is harmless " +
                    "because the exception indicates that access token expired and hence has the same effect as sign out. " +
                    "Exception Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Check if the user is currently signed-in
        /// </summary>
        /// <returns></returns>
        public bool IsUserSignedIn()
        {
            if (myOAuthSDKClient == null)
            {
                return false;
            }

            var authState = Task.Run(async () => await myOAuthSDKClient.GetAuthorizationStateAsync());
            return  authState != null && authState.Result == AuthorizationState.SignedIn;
        }

        /// <summary>
        /// Returns Auth Header formatted as "Bearer {accessToken}"
        /// </summary>
        /// <returns></returns>
        public string GetAuthHeader()
        {
            string authorizationHeader = string.Empty;

            try
            {
                // Avoid SDK being thrown an exception when user is not signed in
                // SDK throws uncatchable exception WAT_NEVER_SIGNED_IN if CheckAuthorization is called with user not signed in
                if (!IsUserSignedIn())
                {
                    return string.Empty;
                }

                var task = Task.Run<Intuit.Jalrato.Authorization.CheckAuthorizationResult>(async () => await myOAuthSDKClient.CheckAuthorizationAsync());
                var checkResult = task.Result;
                authorizationHeader = checkResult.WebRequestAuthorizationHeaders["Authorization"];
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Error occured in getting the auth header - " + ex);

                LoggerUtil.CloudLoggingError("IdentityAuthClient", $"Failure to retrieve auth header using CheckAuthorizationAsync with exception as {ex.Message}");
            }
            return authorizationHeader;
        }

        /// <summary>
        /// Returns the time span for which the user will be signed out of Smart Login/OAuth
        /// </summary>
        /// <returns></returns>
        public TimeSpan GetRemainingTime()
        {
            try
            {
                if (myOAuthSDKClient == null || !IsUserSignedIn())
                {
                    return new TimeSpan(0);
                }

                var task = Task.Run(async () => await myOAuthSDKClient.GetTimeUntilAutomaticSignOutAsync());
                return task.Result;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Auth::IAMOAuth20Client.CreateWebSignInRequest Failed: ", ex);
                LoggerUtil.CloudLoggingError("IdentityAuthClient", $"Failure to retrieve remaining time using GetTimeUntilAutomaticSignOutAsync with exception as {ex.Message}");
            }

            return new TimeSpan(0);
        }

        /// <summary>
        /// Get User's UserId from IAM
        /// </summary>
        /// <returns>User's UserId, or empty string if user is not signed in or UserId is not obtained</returns>
        public String GetUserId()
        {
            try
            {
                if (myOAuthSDKClient == null || !IsUserSignedIn())
                {
                    return string.Empty;
                }

                var task = Task.Run(async () => await myOAuthSDKClient.GetUsernameAsync());
                return task.Result;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Auth::IAMOAuth20Client.CreateWebSignInRequest Failed: ", ex);
                LoggerUtil.CloudLoggingError("IdentityAuthClient", $"Failure to retrieve sign in URL using CreateWebSignInRequestAsync with exception as {ex.Message}");
            }

            return string.Empty;
        }      
        
        
        /// <summary>
        /// Create web sign-in request
        /// </summary>
        /// <param name="extraParameters">eg: (IUS_USER_API_HEADER, "true")</param>
        /// <returns></returns>
        public Uri CreateWebSignInRequest(NameValueCollection extraParameters)
        {
            try
            {
                if (myOAuthSDKClient == null)
                {
                    return null;
                }

                var task = Task.Run<Uri>(async () => await myOAuthSDKClient.CreateWebSignInRequestAsync(true, extraParameters));
                if (task != null && task.Result != null)
                {
                    return task.Result;
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("IdentityAuthClient", $"Failure to retrieve sign in URL using CreateWebSignInRequestAsync with exception as {ex.Message}");
            }

            return null;
        }

        /// <summary>
        /// Generate URL to be fed in to IAM's Caas endpoint
        /// This is a STA Occured Method.
        /// </summary>
        /// <param name="urlToBeHydrated"></param>
        /// <returns></returns>
        public string RetrieveWebSessionHydrationUrl(string urlToBeHydrated)
        {
            // Set the default return value to the urlToBeHydrated
            string hydratedURL = urlToBeHydrated;

            try
            {
                /// Check the current Apartment (STA) state of the thread                                
                if (System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA)
                {
                    // Creating a thread , to hold the STA Mode, so that CEF can periodically flush the cookies
                    System.Threading.Thread tempThread = new System.Threading.Thread(() =>
                    {
                        try
                        {
                            hydratedURL = RetrieveWebSessionHydrationUrlAsync(urlToBeHydrated); // This is a STA Sensitive Task
                        }
                        catch (Exception ex)
                        {
                            LoggerUtil.CloudLoggingError("IdentityAuthClient", string.Format($"Hydration: Exception in method inside HydrateInSTAThread. " + ex.ToString()));
                        }
                    });

                    // Setting the apartment state to STA -> To be consistent with the Calling Thread
                    tempThread.SetApartmentState(System.Threading.ApartmentState.STA);

                    //start the newly created STA Thread.
                    tempThread.Start();

                    //wait until the newly created STA thread completes its work
                    tempThread.Join();

                    // Return the Hydrated URL from the newly created STA Thread
                    return hydratedURL;
                }
                else
                {
                    // Calling the Hydration Function directly, if its already in a STA Thread                    
                    try
                    {
                        hydratedURL = RetrieveWebSessionHydrationUrlAsync(urlToBeHydrated); // This is a STA Sensitive Task
                    }
                    catch (Exception ex)
                    {
                        LoggerUtil.CloudLoggingError("IdentityAuthClient", string.Format($"Hydration: Exception in Hydration method not InSTAThread. " + ex.ToString()));
                    }

                    return hydratedURL;
                }               

            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("IdentityAuthClient", $"Failure to retrieve hydration URL using RetrieveWebSessionHydrationUrlAsync with exception as {ex.ToString()}");
            }

            return hydratedURL;
        }

        /// <summary>
        /// Asks the OAuth SDK for the hydrated web session URL of the given URL
        /// </summary>
        /// <param name="urlToBeHydrated"></param>
        /// <returns>hydrated URL, or the given URL if hydration failed</returns>
        private string RetrieveWebSessionHydrationUrlAsync(string urlToBeHydrated)
        {
            string hydratedURL = urlToBeHydrated;

            try
            {
                if (myOAuthSDKClient != null)
                {
                    var hydrationResult = CommonUtils.CommonUtils.AsyncPump.Run<WebSessionHydrationUrlResult>(async () =>
                        await myOAuthSDKClient.RetrieveWebSessionHydrationUrlAsync(Process.GetCurrentProcess().MainWindowHandle, new Uri(urlToBeHydrated), null));
                    hydratedURL = hydrationResult.HydrationUrl.ToString();
                    LoggerUtil.CloudLoggingInfo("IdentityAuthClient", "Hydration succeeded using RetrieveWebSessionHydrationUrlAsync");
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("IdentityAuthClient", $"Failure to retrieve hydration URL using RetrieveWebSessionHydrationUrlAsync with exception as {ex.ToString()}");
            }

            return hydratedURL;
        }


        /// <summary>
        /// Returns Auth Token from Auth Header
        /// </summary>
        /// <returns></returns>
        public string GetTicket()
        {
            string accessTokenHeader = GetAuthHeader();
            if (string.IsNullOrEmpty(accessTokenHeader))
            {
                return string.Empty;
            }

            // for backward compatibility set the default index to 0
            int indexOfAccessToken = accessTokenHeader.StartsWith("Bearer ") ? accessTokenHeader.IndexOf("Bearer ", StringComparison.InvariantCulture) + "Bearer ".Length : 0;
            return accessTokenHeader.Substring(indexOfAccessToken);
        }

        /// <summary>
        /// Returns Time when the accessToken expires
        /// </summary>
        /// <param name="expirationTime"></param>
        /// <returns></returns>
        public bool GetTicketExpirationTime(out DateTime expirationTime)
        {
            expirationTime = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// Creates Authorization client based on the data store scope
        /// </summary>
        /// <param name="scopeType">long-lived or short-lived</param>
        /// <returns></returns>
        public AuthorizationClient CreateAuthorizationClient(ScopeType scopeType)
        {
            AuthorizationClient authorizationClient = null;

            try
            {
                // Default to CFP Short-lived
                var scope = ScopeForCfpShortLivedScope;
                switch (scopeType)
                {
                    case ScopeType.CfpShortLived:
                        scope = ScopeForCfpShortLivedScope;
                        break;
                    case ScopeType.CfpLongLived:
                        scope = ScopeForCfpLongLivedScope;
                        break;                      
                    case ScopeType.IUS:
                        scope = ScopeForIUSScope;
                        break;
                    case ScopeType.IDO:
                        scope = ScopeForIDOScope;
                        break;
                }

                // Add scopes
                var scopesToBeAdded = new System.Collections.Generic.List<string>();
                scopesToBeAdded.Add(scope);

                if (string.Compare(serverEnv, "preprod", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    authorizationClient = new Intuit.Jalrato.Authorization.AuthorizationClient
                    (DataStorageScope.Application, IdentityEnvironment.Pre_Prod, TTWinAppToken, offering_id, new IntuitAppGroup("TurboTaxDesktop"), scopesToBeAdded);
                }
                else
                {
                    authorizationClient = new Intuit.Jalrato.Authorization.AuthorizationClient
                    (DataStorageScope.Application, IdentityEnvironment.Prod, TTWinAppToken, offering_id, new IntuitAppGroup("TurboTaxDesktop"), scopesToBeAdded);
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("IdentityAuthClient", string.Format($"Exception occured in CreateAuthorizationClient details with exception as {ex.Message}"));
            }

            return authorizationClient;
        }

        /// <summary>
        /// Delete all the sign-in information and cached data
        /// </summary>
        public void DeleteAllData()
        {
            try
            {
                if (myOAuthSDKClient != null)
                {
                    Task.Run(async () => await myOAuthSDKClient.DeleteAllDataAsync());
                }
            }
            catch (Exception ex)
            {
                // Don't propagate this error to the user since this is a fire and forget method and user is already signed out
                LoggerUtil.CloudLoggingError("IdentityAuthClient", string.Format($"Exception occured in DeleteAllData details with exception as {ex.Message}"));
            }
        }

        /// <summary>
        /// get scopes
        /// </summary>
        /// <param name="scopeType"></param>
        /// <returns></returns>
        private static NameValueCollection GetScopes(ScopeType scopeType)
        {
            string scope = string.Empty;
            switch (scopeType)
            {
                case ScopeType.CfpLongLived:
                    scope = ScopeForCfpLongLivedScope;
                    break;
                case ScopeType.CfpShortLived:
                    scope = ScopeForCfpShortLivedScope;
                    break;
                case ScopeType.IUS:
                    scope = ScopeForIUSScope;
                    break;
                case ScopeType.IDO:
                    scope = ScopeForIDOScope;
                    break;
            }

            return new NameValueCollection
            {
                 {"scope", scope}
            };
        }
    }
}
