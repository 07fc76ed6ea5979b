/*
 * Checks the credential prompt of a protected return against stored SHA-256 hashes of the password
 * and of the security answer. When a password is entered it is checked alone. An empty password
 * falls back to the answer, which passes regardless of case and outer spaces.
 */
using System.Security.Cryptography;
using System.Text;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Xunit;

namespace Tests.Account
{
    public class PromptForCredentialsTests
    {
        private static string Hash(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(text)))
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }

        // A protected return opens with its password, or with the answer to its security question when no password is entered.
        [Fact]
        public void ProtectedReturnOpensOnlyWithItsPasswordOrAnswer()
        {
            var credentials = new AuthenticationCredentialsData { SecurityQuestionID = 1, PasswordHash = Hash("Tr0ub4dor-3"), SecurityAnswerHash = Hash("springfield") };
            var presenter = new PromptForCredentialsPresenter("return.tax", credentials);

            Assert.Equal("In what city were you born?", presenter.SecurityQuestion);
            // A wrong password fails even when the answer is right, so the answer is not tried
            // once a password is given.
            Assert.Equal(AuthenticationResultCode.InvalidPassword, presenter.Authenticate("Tr0ub4dor3", "springfield"));
            // Both fields empty counts as a wrong password, not a wrong answer.
            Assert.Equal(AuthenticationResultCode.InvalidPassword, presenter.Authenticate("", ""));
            Assert.Equal(AuthenticationResultCode.InvalidSecurityAnswer, presenter.Authenticate("", "Shelbyville"));
            // " Springfield " passes against the hash of "springfield", so case and outer spaces
            // of the answer don't count.
            Assert.Equal(AuthenticationResultCode.Success, presenter.Authenticate("", " Springfield "));
            Assert.Equal(AuthenticationResultCode.Success, presenter.Authenticate("Tr0ub4dor-3", null));
            // A successful password check leaves the plain password in the credentials.
            Assert.Equal("Tr0ub4dor-3", credentials.Password);
        }
    }
}
