/*
 * Holds user-facing sign-in failure messages; the constants are internal, so only code in this
 * assembly can use them.
 */
namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    public class LoginAuthenticationMessageConstants
    {
        //Failure sign in messages
        internal const string LoginFailedErrorMsg = "We’re not able to identify this user ID or password. Please try again.";
        internal const string LoginFailedGeneralMsg = "Unable to sign you into Cloud. Please try again.";
        internal const string NetworkErrorMsg = "Unable to connect to Cloud. Please check your Internet connection and try again.";
    }
}
