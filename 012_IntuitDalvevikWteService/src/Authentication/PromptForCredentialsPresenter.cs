namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// Presenter that handles business logic for PromptForCredentialsView.
    /// </summary>
    public class PromptForCredentialsPresenter
    {
        /// <summary>
        /// The file name of the document being authenticated.
        /// </summary>
        internal string myFileName;

        /// <summary>
        /// Credentials passed in to display to the user.
        /// </summary>
        internal AuthenticationCredentialsData myCredentials;

        /// <summary>
        /// Authentication service that will be used to call Authenticate().
        /// </summary>
        private IAuthenticationService myAuthenticationService;

        /// <summary>
        /// Gets the file name of the document being authenticated.
        /// </summary>
        public string FileName
        {
            get { return this.myFileName; }
        }

        /// <summary>
        /// Gets credentials passed in to display to the user.
        /// </summary>
        public AuthenticationCredentialsData Credentials
        {
            get { return this.myCredentials; }
        }

        /// <summary>
        /// Gets retrieves the security question from Credentials.
        /// </summary>
        public string SecurityQuestion
        {
            // This getter assumes Credentials is not null.
            get { return SecurityQuestionProvider.GetSecurityQuestion(this.myCredentials.SecurityQuestionID); }
        }

        /// <summary>
        /// Initializes a new instance of the PromptForCredentialsPresenter class.
        /// </summary>
        /// <param name="fileName">It is the file name of the document being authenticated.</param>
        /// <param name="credentials">Credentials passed in to display to the user.</param>
        public PromptForCredentialsPresenter(string fileName, AuthenticationCredentialsData credentials)
        {
            // The presenter always uses the shared AuthenticationService instance.
            this.myAuthenticationService = AuthenticationService.Instance;
            this.myFileName = fileName;
            this.myCredentials = credentials;
        }

        /// <summary>
        /// Authenticates the document with the password and security answer entered by the user.
        /// </summary>
        /// <param name="password">Password entered by the user.</param>
        /// <param name="securityAnswer">Answer to the security question entered by the user.</param>
        /// <returns>Authentication result code.</returns>
        public AuthenticationResultCode Authenticate(string password, string securityAnswer)
        {
            // The entered password and answer are written into the credentials object the caller
            // passed in, so that object is changed by this call.
            this.myCredentials.Password = password;
            this.myCredentials.SecurityAnswer = securityAnswer;

            return this.myAuthenticationService.Authenticate(this.myFileName, this.myCredentials);
        }
    }
}
