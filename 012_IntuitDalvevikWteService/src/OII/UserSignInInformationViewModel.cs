namespace Intuit.Dalvevik.Wte.Service.OII
{
    /// <summary>
    /// The one sign-in information model that every UserSignInInformationView shows.
    /// </summary>
    public class UserSignInInformationViewModel
    {
        private static readonly UserSignInInformationViewModel myInstance = new UserSignInInformationViewModel();

        private UserSignInInformationViewModel()
        {
        }

        public static UserSignInInformationViewModel Instance
        {
            get { return myInstance; }
        }
    }
}
