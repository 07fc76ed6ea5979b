using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Authentication;

namespace Intuit.Dalvevik.Wte.Service.OII
{
    /// <summary>
    /// The sign-in state the sign-in dialog (OII) leaves behind for the flows that opened it:
    /// whether the user is signed in, chose guest checkout, or came through the dialog.
    /// </summary>
    public static class OIIHandler
    {
        /// <summary>
        /// True when the sign-in service has a signed-in user.
        /// </summary>
        public static bool IsUserSignedIn
        {
            get
            {
                IAuthentication authentication = Ioc.TryResolve<IAuthentication>();
                return authentication != null && authentication.IsUserSignedIn(ScopeType.LoggedInUser);
            }
        }

        public static bool IsGuestCheckoutSelected { get; private set; }

        public static bool IsPhysicalOIIFlow { get; private set; }

        public static void SetGuestCheckoutFlag(bool selected)
        {
            IsGuestCheckoutSelected = selected;
        }

        public static void SetPhysicalOIIFlow(bool physical)
        {
            IsPhysicalOIIFlow = physical;
        }
    }

    /// <summary>
    /// Sent with RefreshUserInformation when the sign-in dialog closes: which topic it was opened for.
    /// </summary>
    public class OIISignInSignOutEventArgs : System.EventArgs
    {
        public TopicType SignInSignOutResponseArgs { get; set; }
    }
}
