using System;
using System.IO;
using Intuit.Jalrato.Foundations.Primary.Config;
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
    }
}
