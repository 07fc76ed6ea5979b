using System;
using System.IO;
using Intuit.Jalrato.Foundations.Primary.Config;
using Xunit;

namespace Tests.Foundations
{
    public class ConfigurationTests
    {
        // The meta-config gives one module two XML provider files; the later file overrides
        // the earlier one key by key.
        [Fact]
        public void ModuleConfigurationIsReadLayeredFromTheProviderFilesOfTheMetaConfig()
        {
            // A unique directory per run keeps the provider files apart from other runs.
            string dir = Path.Combine(Path.GetTempPath(), "foundations-config-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string baseFile = Path.Combine(dir, "base.xml");
            string userFile = Path.Combine(dir, "user.xml");
            File.WriteAllText(baseFile, "<configuration><entry key=\"greeting\">hello</entry><entry key=\"retries\">3</entry></configuration>");
            File.WriteAllText(userFile, "<configuration><entry key=\"retries\">5</entry></configuration>");
            // The order of the xml elements is the layer order: user.xml, listed second, overrides
            // base.xml.
            SpcfConfigurationManager.MetaConfiguration =
                "<meta-config><module id=\"Test-Module\"><xml file=\"" + baseFile + "\" /><xml file=\"" + userFile + "\" /></module></meta-config>";

            ISpcfConfiguration config = SpcfConfigurationManager.Instance.GetConfiguration("Test-Module");

            Assert.Equal("hello", config.GetString("greeting"));
            Assert.Equal(5, config.GetInteger("retries"));
            // A missing key throws instead of returning null.
            Assert.Throws<SpcfConfigEntryMissingException>(() => config.GetString("absent"));
            // Only module ids named in the meta-config exist.
            Assert.False(SpcfConfigurationManager.Instance.HasModuleId("Other-Module"));
        }
    }
}
