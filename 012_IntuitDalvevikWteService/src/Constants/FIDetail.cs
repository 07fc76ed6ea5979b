namespace Intuit.Dalvevik.Wte.Service.Constants
{
    /// <summary>
    /// Constants common to EFin and PIN availability fetches and data
    /// </summary>
    internal class FIDetail
    {
        /// <summary>
        /// Name for Authentication Mapping element
        /// </summary>
        internal const string authenticationMapping = "authenticationMapping";

        /// <summary>
        /// Name for AuthenticationText element
        /// </summary>
        internal const string authenticationText = "authenticationText";

        /// <summary>
        /// Name for RegexConstraint attribute of authenticationText element
        /// </summary>
        internal const string regexConstraint = "regexConstraint";

        /// <summary>
        /// Name for RegexValidationMessage element
        /// </summary>
        internal const string regexValidationMessage = "regexValidationMessage";
    }
}
