using System.Threading;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Jalrato.Authorization;
using Xunit;

namespace Tests.Account
{
    /// <summary>
    /// xUnit runs tests in the same named collection one after another, never in parallel, so tests
    /// that share configuration state cannot interleave.
    /// </summary>
    [Collection("ConfigManager")]
    public class IAMOAuth20ClientTests
    {
        // The session's Authorization header exists only after a known user signs in with the right password, and goes with sign-out.
        [Fact]
        public void SessionHeaderFollowsSignInAndSignOut()
        {
            using (new TestSettings(ConfigConst.WntaConfiguration, EntitlementServiceClientTests.OfferingIni))
            {
                // AddUser only overwrites the password of a user already added, so the test can
                // run again in the same process.
                AuthorizationClient.AddUser("pat@example.invalid", "correct horse");
                var client = new IAMOAuth20Client();
                Assert.True(client.Initialize(ScopeType.Tax));

                // A wrong password and an unknown user both fail, and neither leaves a session, so
                // the header and ticket come back as empty strings rather than null.
                Assert.False(client.SignInAsync("pat@example.invalid", "wrong", ScopeType.Tax).Result.Success);
                Assert.False(client.SignInAsync("nobody@example.invalid", "correct horse", ScopeType.Tax).Result.Success);
                Assert.Equal("", client.GetAuthHeader());
                Assert.Equal("", client.GetTicket());

                Assert.True(client.SignInAsync("pat@example.invalid", "correct horse", ScopeType.Tax).Result.Success);
                string header = client.GetAuthHeader();
                Assert.StartsWith("Bearer ", header);
                // The header is "Bearer " followed by the ticket; Substring(7) drops those seven
                // characters, leaving exactly the ticket.
                Assert.Equal(header.Substring(7), client.GetTicket());
                Assert.Equal("pat@example.invalid", client.GetUserId());

                var signedOut = new ManualResetEventSlim();
                // SignOut reports completion through the callback, so the test waits up to 5000 ms
                // for it before checking the state; Wait returns false on timeout, which fails the
                // assert.
                client.SignOut(signedOut.Set);
                Assert.True(signedOut.Wait(5000));
                Assert.False(client.IsUserSignedIn());
                Assert.Equal("", client.GetAuthHeader());
            }
        }

        // The identity client asks for the scope of the type it is made for.
        [Fact]
        public void AuthorizationClientAsksForTheScopeOfItsType()
        {
            using (new TestSettings(ConfigConst.WntaConfiguration, EntitlementServiceClientTests.OfferingIni))
            {
                var client = new IAMOAuth20Client();
                // Each scope type maps to its own scope string: CfpLongLived asks for "cfp01" and
                // CfpShortLived for "cfp00".
                Assert.Equal(new[] { "cfp01" }, client.CreateAuthorizationClient(ScopeType.CfpLongLived).Scopes);
                Assert.Equal(new[] { "cfp00" }, client.CreateAuthorizationClient(ScopeType.CfpShortLived).Scopes);
            }
        }
    }
}
