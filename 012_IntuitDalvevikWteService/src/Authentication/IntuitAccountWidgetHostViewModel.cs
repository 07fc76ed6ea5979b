using System;
using System.Threading.Tasks;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Authentication.Authentication.WPF;

namespace Intuit.Dalvevik.Wte.Service.Authentication.ViewModel
{
    /// <summary>
    /// Behind the account widget page: where the page is, the identity service's sign-in request, and the sign-in that
    /// the page's redirect completes.
    /// </summary>
    public class IntuitAccountWidgetHostViewModel : IAccountWidgetHost
    {
        private const string SettingPrefix = "Intuit.Dalvevik.Wte.Service.Authentication.";
        private IAuthenticationClient myClient;

        public event EventHandler<EventArgsGeneric<string>> RequestNavigateToHostingPage;
        public event EventHandler<EventArgs> WebWidgetLoaded;
        public event EventHandler<EventArgs> WebWidgetLoadFailed;
        public event EventHandler<IntuitSignInCompletedEventArgs> IntuitSignInCompleted;
        public event EventHandler<IntuitSignUpCompletedEventArgs> IntuitSignUpCompleted;

        public WidgetSource Source { get; set; }

        /// <summary>
        /// The address the identity service sends the browser back to after the user signs in there.
        /// </summary>
        public string AuthRedirectURL
        {
            get { return ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, SettingPrefix + "RedirectUrl", string.Empty); }
        }

        public string GetHostingPageURL(WidgetType widgetType)
        {
            return ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, SettingPrefix + (widgetType == WidgetType.SignUp ? "SignUpPage" : "SignInPage"), "about:blank");
        }

        /// <summary>
        /// Starts a sign-in of the scope with the identity service and sends the widget to its page.
        /// </summary>
        public void ReloadAccountWidget(WidgetType widgetType, ScopeType scopeType)
        {
            Source = scopeType == ScopeType.ItsDeductible ? WidgetSource.IDO : scopeType == ScopeType.IUS ? WidgetSource.IUS : WidgetSource.Other;
            myClient = new IAMOAuth20Client();
            Uri request = myClient.Initialize(scopeType) ? myClient.CreateWebSignInRequest(new System.Collections.Specialized.NameValueCollection { { "redirect_uri", AuthRedirectURL } }) : null;
            RequestNavigateToHostingPage?.Invoke(this, new EventArgsGeneric<string>(request != null ? request.AbsoluteUri : GetHostingPageURL(widgetType)));
        }

        /// <summary>
        /// Hands the identity service's redirect to the sign-in client; the outcome goes to IntuitSignInCompleted.
        /// </summary>
        public async Task CompleteAuthenticationAsync(Uri authResponse)
        {
            SignInResult result = myClient == null
                ? new SignInResult { Success = false, ErrorMessage = "No sign-in was started." }
                : await myClient.SignInWithWebAuthResponseAsync(authResponse);
            IntuitSignInCompleted?.Invoke(this, new IntuitSignInCompletedEventArgs(result));
        }

        /// <summary>
        /// What the widget page asks of its host: that it loaded, failed to load, or that an account was created.
        /// </summary>
        public void ExecuteAction(string actionName, string inputData)
        {
            switch (actionName)
            {
                case "OnWidgetLoaded":
                    WebWidgetLoaded?.Invoke(this, EventArgs.Empty);
                    break;
                case "OnWidgetLoadFailed":
                    WebWidgetLoadFailed?.Invoke(this, EventArgs.Empty);
                    break;
                case "OnSignUpCompleted":
                    IntuitSignUpCompleted?.Invoke(this, new IntuitSignUpCompletedEventArgs(inputData) { Success = myClient != null && myClient.IsUserSignedIn() });
                    break;
                default:
                    Logger.Instance().Warn("IntuitAccountWidgetHostViewModel: unknown widget action " + actionName);
                    break;
            }
        }
    }
}
