using System;
using System.IO;
using Intuit.Jalrato.Foundations.Primary.Config;
using Xunit;

namespace Tests.Foundations
{
    public class ConfigurationTests
    {
        // The meta-config names one module whose entries come from an XML provider file.
        [Fact]
        public void ModuleConfigurationIsReadFromTheXmlProviderFileNamedInTheMetaConfig()
        {
            string file = Path.Combine(Path.GetTempPath(), "h020-config-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(file, "<configuration><entry key=\"greeting\">hello</entry><entry key=\"retries\">3</entry></configuration>");
            SpcfConfigurationManager.MetaConfiguration =
                "<meta-config><module id=\"Test-Module\"><xml file=\"" + file + "\" /></module></meta-config>";

            ISpcfConfiguration config = SpcfConfigurationManager.Instance.GetConfiguration("Test-Module");

            Assert.Equal("hello", config.GetString("greeting"));
            Assert.Equal(3, config.GetInteger("retries"));
            Assert.False(SpcfConfigurationManager.Instance.HasModuleId("Other-Module"));
        }
    }
}
