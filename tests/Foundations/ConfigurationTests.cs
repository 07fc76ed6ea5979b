using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.Primary.Config.Util;
using Xunit;

namespace Tests.Foundations
{
    public class ConfigurationTests
    {
        // The meta-config gives one module two XML provider files; the later file overrides
        // the earlier one key by key. The constants of its constants file are put into the
        // entries that name them as they are written, backslashes and dollar signs included.
        [Fact]
        public void ModuleConfigurationIsReadLayeredFromTheProviderFilesOfTheMetaConfig()
        {
            string dir = Path.Combine(Path.GetTempPath(), "foundations-config-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string baseFile = Path.Combine(dir, "base.xml");
            string userFile = Path.Combine(dir, "user.xml");
            string constantsFile = Path.Combine(dir, "constants.xml");
            File.WriteAllText(constantsFile, "<configuration><entry key=\"Share\">\\\\server\\c$\\Tax</entry></configuration>");
            File.WriteAllText(baseFile, "<configuration><entry key=\"greeting\">hello</entry><entry key=\"retries\">3</entry><entry key=\"share\">$$m.Share$$\\a.xml</entry></configuration>");
            File.WriteAllText(userFile, "<configuration><entry key=\"retries\">5</entry></configuration>");
            SpcfConfigurationManager.MetaConfiguration =
                "<meta-config><constants><xml file=\"" + constantsFile + "\" /></constants><module id=\"Test-Module\"><xml file=\"" + baseFile + "\" /><xml file=\"" + userFile + "\" /></module></meta-config>";

            ISpcfConfiguration config = SpcfConfigurationManager.Instance.GetConfiguration("Test-Module");

            Assert.Equal("hello", config.GetString("greeting"));
            Assert.Equal(5, config.GetInteger("retries"));
            Assert.Equal(@"\\server\c$\Tax\a.xml", config.GetString("share"));
            Assert.Throws<SpcfConfigEntryMissingException>(() => config.GetString("absent"));
            Assert.False(SpcfConfigurationManager.Instance.HasModuleId("Other-Module"));
        }

        // A thin proxy with no provider holds no entries: it counts none, a getter without a
        // default reports the key missing, one with a default returns it.
        [Fact]
        public void ThinProxyWithoutProviderReportsEveryKeyMissing()
        {
            SpcfThinProxyConfiguration config = new SpcfThinProxyConfiguration();

            Assert.Equal(0, config.Count);
            Assert.Throws<SpcfConfigEntryMissingException>(() => config.GetString("absent"));
            Assert.Equal("fallback", config.GetString("absent", "fallback"));
        }

        // Configuration text is written and read with a dot decimal whatever the machine's
        // culture, so a file value and a value set in memory both read back as written.
        [Fact]
        public void DecimalValuesReadTheSameOnACommaDecimalCulture()
        {
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                SpcfInMemoryConfiguration config = new SpcfInMemoryConfiguration();
                config.SetString("ratio", "0.25");
                config.SetDouble("zoom", 1.5);
                config.SetFloat("scale", 2.5f);

                Assert.Equal(0.25, config.GetDouble("ratio"));
                Assert.Equal(0.25f, config.GetFloat("ratio"));
                Assert.Equal(1.5, config.GetDouble("zoom"));
                Assert.Equal("1.5", config.GetString("zoom"));
                Assert.Equal(2.5f, config.GetFloat("scale"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
