using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Security;
using Xunit;

namespace Tests.Account
{
    [Collection("ConfigManager")]
    public class SafeURLFilterTests
    {
        // The allow-list is a ';'-separated list of regular expressions in the product URL settings, plus the local dialog folder.
        [Fact]
        public void OnlyUrlsMatchingTheConfiguredPatternsPass()
        {
            using (new TestSettings(ConfigConst.ProductUrlConfiguration, "[Intuit]\r\n" +
                "Dalvevik.Wte.Service.Security.DomainWhiteList=^https://([a-z]+\\.)?example\\.test/;^http://127\\.0\\.0\\.1:\\d+/\r\n" +
                "Dalvevik.Wte.Service.Security.LocalDialogFolder=file:///opt/dialogs/\r\n"))
            {
                SafeURLFilter.BuildWhitelist();

                Assert.True(SafeURLFilter.Filter("https://store.example.test/cart"));
                Assert.True(SafeURLFilter.Filter("HTTP://127.0.0.1:8080/x"));
                Assert.True(SafeURLFilter.Filter("file:///opt/dialogs/"));
                Assert.False(SafeURLFilter.Filter("https://example.test.evil.invalid/"));
                Assert.False(SafeURLFilter.Filter("https://other.invalid/?u=https://store.example.test/"));
                Assert.False(SafeURLFilter.Filter(""));

                // A pattern added at run time passes until the list is rebuilt from the settings.
                Assert.True(SafeURLFilter.AddWhiteListedDomain("^https://help\\.invalid/"));
                Assert.False(SafeURLFilter.AddWhiteListedDomain("^HTTPS://help\\.invalid/"));
                Assert.True(SafeURLFilter.Filter("https://help.invalid/a"));
                SafeURLFilter.BuildWhitelist();
                Assert.False(SafeURLFilter.Filter("https://help.invalid/a"));
            }
        }
    }
}
