/*
 * Password protection for saved returns. The credentials carry the SHA-256 hashes stored with a
 * return plus what the user typed, and Authenticate hashes the entry and compares it to the stored
 * hash. The file also holds the result codes and the fixed list of recovery questions. A lazily
 * created shared instance serves both parts of the partial class.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    public enum AuthenticationResultCode
    {
        Success,
        InvalidPassword,
        InvalidSecurityAnswer,
        NotProtected
    }

    /// <summary>
    /// What a password-protected return holds about its protection (the hashes and the question), and what the user entered.
    /// </summary>
    public class AuthenticationCredentialsData
    {
        public string Password { get; set; }
        public string SecurityAnswer { get; set; }
        public int SecurityQuestionID { get; set; }
        public string PasswordHash { get; set; }
        public string SecurityAnswerHash { get; set; }
    }

    public interface IAuthenticationService
    {
        AuthenticationResultCode Authenticate(string fileName, AuthenticationCredentialsData credentials);
    }

    /// <summary>
    /// The questions a return's owner may pick to recover its password.
    /// </summary>
    public static class SecurityQuestionProvider
    {
        /// <summary>
        /// A question's array index is its stored SecurityQuestionID, so reordering the list would
        /// change which question a saved id shows.
        /// </summary>
        private static readonly string[] Questions =
        {
            "What is the name of your first pet?",
            "In what city were you born?",
            "What is your mother's maiden name?",
            "What was the make of your first car?",
            "What was the name of your elementary school?"
        };

        public static string GetSecurityQuestion(int securityQuestionID)
        {
            // Ids outside 0..4, e.g. -1 or 5, give an empty string instead of throwing.
            return securityQuestionID >= 0 && securityQuestionID < Questions.Length ? Questions[securityQuestionID] : string.Empty;
        }
    }

    /// <summary>
    /// Checks the password (or, with no password, the security answer) entered for a protected return against the
    /// SHA-256 hashes the return holds.
    /// </summary>
    public partial class AuthenticationService : IAuthenticationService
    {
        private static AuthenticationService myInstance;

        public static AuthenticationService Instance
        {
            // The instance is created on the first read and reused after that.
            get { return myInstance ?? (myInstance = new AuthenticationService()); }
        }

        public AuthenticationResultCode Authenticate(string fileName, AuthenticationCredentialsData credentials)
        {
            // A return with no stored password hash counts as NotProtected, even when a password
            // was typed.
            if (credentials == null || string.IsNullOrEmpty(credentials.PasswordHash))
                return AuthenticationResultCode.NotProtected;
            // A typed password takes precedence; if one is present, the security answer is not
            // checked.
            if (!string.IsNullOrEmpty(credentials.Password))
                return Matches(credentials.Password, credentials.PasswordHash) ? AuthenticationResultCode.Success : AuthenticationResultCode.InvalidPassword;
            // Only the answer is trimmed and lowercased before hashing, so " Paris " matches a
            // stored hash of "paris"; the password is hashed exactly as typed.
            if (!string.IsNullOrEmpty(credentials.SecurityAnswer) && !string.IsNullOrEmpty(credentials.SecurityAnswerHash))
                return Matches(credentials.SecurityAnswer.Trim().ToLowerInvariant(), credentials.SecurityAnswerHash) ? AuthenticationResultCode.Success : AuthenticationResultCode.InvalidSecurityAnswer;
            // Reached with neither a password nor a usable answer/hash pair.
            return AuthenticationResultCode.InvalidPassword;
        }

        private static bool Matches(string entered, string hash)
        {
            // BitConverter gives "AB-12-..." in upper case, and removing the dashes leaves 64 hex
            // characters; the ignore-case compare accepts a stored hash in either case.
            using (SHA256 sha = SHA256.Create())
                return string.Equals(BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(entered))).Replace("-", string.Empty), hash, StringComparison.OrdinalIgnoreCase);
        }
    }
}
