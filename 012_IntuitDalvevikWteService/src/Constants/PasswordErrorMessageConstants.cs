/*
 * User-facing error and advisory texts for setting a file password and a security question answer.
 * The two length messages are composite format strings taking two arguments, the lower bound first
 * and the upper bound second; the other texts are shown as they are.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    class PasswordErrorMessageConstants
    {
        internal const string XP_NOT_SUPPORTED_MESSAGE = "Microsoft no longer supports Windows XP and has stopped providing security updates or patches. To keep your tax file safe and secure, we recommend adding a password now.";
        internal const string ERROR_INVALID_PASSWORD_SECURITY_ANSWER = "You must enter a password and answer for the security question.";
        internal const string ERROR_INVALID_PASSWORD = "You must enter a password.";
        internal const string ERROR_PASSWORD_LENGTH = "You must enter a password of minimum length {0} and a maximum length of {1}";
        internal const string ERROR_INVALID_SECURITY_ANSWER = "Please enter a valid security answer.";
        /// <summary>
        /// The inner quotes are escaped, so the message displays "only space" in quotation marks.
        /// </summary>
        internal const string ERROR_INVALID_SECURITY_ANSWER_SPACE = "Oops!! Looks like you entered \"only space\" for answer.";
        internal const string ERROR_INVALID_SECURITY_ANSWER_LENGTH = "For security reasons, your answer should be between {0} and {1} characters long, not including any spaces";
    }
}
