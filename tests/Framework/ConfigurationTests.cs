/*
 * Tests layered configuration read and written through ConfigManager, over XML files in a
 * temporary directory. xUnit makes a new instance for each test, so each test gets its own
 * directory, created in the constructor and deleted in Dispose. UseMetaConfiguration resets the
 * static manager and installs a meta configuration built from XmlModule. Values are then read and
 * stored through ConfigManager. The environment variables read by EvaluatingStrategy are set
 * through a static call and used when a value is read.
 */
using System;
using System.IO;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Config;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// Layered configuration: a meta configuration whose $$m.x$$ constants name the files, two XML
    /// layers of one module (the later layer wins), {{macro}} values and e:if conditions.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// A GUID name keeps each test's files apart from those of other tests and earlier runs.
        /// </summary>
        private readonly string myDir = Path.Combine(Path.GetTempPath(), "map-config-" + Guid.NewGuid().ToString("N"));

        public ConfigurationTests()
        {
            Directory.CreateDirectory(myDir);
        }

        public void Dispose()
        {
            // The static manager is reset so no later test sees this test's modules or files.
            BaseConfigurationManager.TestOnlyResetInstance();
            Directory.Delete(myDir, true);
        }

        /// <summary>
        /// Resets the manager, then sets the ConfigDir constant to dir, so the $$m.ConfigDir$$ in
        /// the paths XmlModule writes expands to this test's directory.
        /// </summary>
        internal static void UseMetaConfiguration(string dir, string modulesXml)
        {
            BaseConfigurationManager.TestOnlyResetInstance();
            BaseInMemoryConfiguration constants = new BaseInMemoryConfiguration();
            constants.SetString("ConfigDir", dir);
            BaseConfigurationManager.MetaConfigurationConstants = constants;
            BaseConfigurationManager.MetaConfiguration = "<meta-config>" + modulesXml + "</meta-config>";
        }

        /// <summary>
        /// Builds one xml provider per file, in the order given, so later files are later layers.
        /// For example, XmlModule("Wnta", "base.xml") gives a Wnta module reading
        /// $$m.ConfigDir$$/base.xml at node Wnta, and the test files use the module id as their
        /// root element. Each provider gets EvaluatingStrategy as its processor strategy, which
        /// handles the {{macro}} and e:if values.
        /// </summary>
        internal static string XmlModule(string id, params string[] files)
        {
            string providers = string.Empty;
            foreach (string file in files)
            {
                providers += "<xml file='$$m.ConfigDir$$/" + file + "' node='" + id + "' providerClass='" + typeof(XmlConfigurationProvider).AssemblyQualifiedName + "'>"
                    + "<property name='IConfigurationProcessorStrategy1' value='" + typeof(EvaluatingStrategy).AssemblyQualifiedName + "' /></xml>";
            }

            return "<module id='" + id + "'>" + providers + "</module>";
        }

        [Fact]
        public void LayersMacrosAndConditionsResolveThroughConfigManager()
        {
            File.WriteAllText(Path.Combine(myDir, "base.xml"),
                "<Wnta><entry key='Mode'>base</entry><entry key='Greeting'>Hello {{Channel}}</entry>"
                + "<entry key='Pick'><root xmlns:e='urn:EvaluatingStrategy'><e:if env='Channel' is='beta'>B</e:if><e:else>R</e:else></root></entry></Wnta>");
            File.WriteAllText(Path.Combine(myDir, "user.xml"), "<Wnta><entry key='Mode'>user</entry></Wnta>");
            UseMetaConfiguration(myDir, XmlModule("Wnta", "base.xml", "user.xml"));
            // The Channel variable feeds both {{Channel}} and the e:if test.
            EvaluatingStrategy.SetEnvVariable("Channel", "beta");

            // Mode is set in both files, and the later user.xml wins.
            Assert.Equal("user", ConfigManager.GetString("Wnta", "Mode", ""));
            Assert.Equal("Hello beta", ConfigManager.GetString("Wnta", "Greeting", ""));
            Assert.Equal("B", ConfigManager.GetString("Wnta", "Pick", ""));
            Assert.Equal("none", ConfigManager.GetString("Wnta", "Missing", "none"));
            // An unknown module gives null, not an exception.
            Assert.Null(ConfigManager.GetConfiguration("NoSuchModule"));

            // Changing the variable changes the chosen branch on the next read without reloading,
            // so conditions are evaluated when a value is read.
            EvaluatingStrategy.SetEnvVariable("Channel", "retail");
            Assert.Equal("R", ConfigManager.GetString("Wnta", "Pick", ""));
        }

        [Fact]
        public void ChosenBranchKeepsTheTextAndAttributesOfItsElements()
        {
            // The inner e:if asks for retail inside the beta branch, so with Channel set to beta
            // it is dropped. The server element keeps its text and url attribute, and &amp; reads
            // back as &.
            File.WriteAllText(Path.Combine(myDir, "base.xml"),
                "<Wnta><entry key='Server'><root xmlns:e='urn:EvaluatingStrategy'><e:if env='Channel' is='beta'><e:if env='Channel' is='retail'>R</e:if>"
                + "<server url='https://b.test/?a=1&amp;b=2'>beta.test</server></e:if></root></entry></Wnta>");
            UseMetaConfiguration(myDir, XmlModule("Wnta", "base.xml"));
            EvaluatingStrategy.SetEnvVariable("Channel", "beta");

            // The third argument is an XPath relative to the entry's content, selecting the
            // element text or, with @url, its attribute.
            Assert.Equal("beta.test", ConfigManager.GetStringUsingXPath("Wnta", "Server", "server", ""));
            Assert.Equal("https://b.test/?a=1&b=2", ConfigManager.GetStringUsingXPath("Wnta", "Server", "server/@url", ""));
        }

        [Fact]
        public void ConstantsExpandToTheirValuesAsWritten()
        {
            BaseInMemoryConfiguration constants = new BaseInMemoryConfiguration();
            constants.SetString("Dir", @"C:\Program Files\Tax");
            constants.SetString("Share", @"\\server\c$\Tax");

            // The constant's value is put in literally, so the backslashes and the dollar sign in
            // c$ are kept and not treated as special.
            Assert.Equal(@"C:\Program Files\Tax\a.xml", BaseConfigUtils.ExpandConstant(constants, @"$$m.Dir$$\a.xml"));
            Assert.Equal(@"\\server\c$\Tax\a.xml", BaseConfigUtils.ExpandConstant(constants, @"$$m.Share$$\a.xml"));
        }

        [Fact]
        public void FolderStrategiesLoadValuesOtherThanTextAsTheyAre()
        {
            // Values that are not text come back unchanged from LoadingEntry.
            Assert.Equal(5, new FolderMapperStrategy().LoadingEntry("Retries", 5));
            Assert.Equal(true, new XmlFolderMapperStrategy().LoadingEntry("Enabled", true));
        }

        [Fact]
        public void SetStringIsStoredInTheLastLayer()
        {
            File.WriteAllText(Path.Combine(myDir, "base.xml"), "<Prefs><entry key='Path'>a</entry></Prefs>");
            File.WriteAllText(Path.Combine(myDir, "user.xml"), "<Prefs></Prefs>");
            UseMetaConfiguration(myDir, XmlModule("Prefs", "base.xml", "user.xml"));

            // The new value goes into the last layer, user.xml, while base.xml keeps its own
            // value.
            ConfigManager.SetString("Prefs", "Path", "b");

            Assert.Contains("<entry key=\"Path\">b</entry>", File.ReadAllText(Path.Combine(myDir, "user.xml")));
            Assert.Contains(">a<", File.ReadAllText(Path.Combine(myDir, "base.xml")));
            Assert.Equal("b", ConfigManager.GetString("Prefs", "Path", ""));
        }

        [Fact]
        public void TextWithMarkupCharactersReadsBackAsWritten()
        {
            File.WriteAllText(Path.Combine(myDir, "user.xml"), "<Prefs><entry key='Help'>https://h.test/?a=1&amp;b=2</entry></Prefs>");
            UseMetaConfiguration(myDir, XmlModule("Prefs", "user.xml"));

            // A value with markup characters reads back as written, as does the escaped &amp;
            // already in the file.
            ConfigManager.SetString("Prefs", "Note", "a < b & c");

            Assert.Equal("https://h.test/?a=1&b=2", ConfigManager.GetString("Prefs", "Help", ""));
            Assert.Equal("a < b & c", ConfigManager.GetString("Prefs", "Note", ""));
        }

        [Fact]
        public void StoreToAFileHeldOpenElsewhereFails()
        {
            string file = Path.Combine(myDir, "user.xml");
            File.WriteAllText(file, "<Prefs><entry key='Path'>a</entry></Prefs>");
            UseMetaConfiguration(myDir, XmlModule("Prefs", "user.xml"));

            // FileShare.Read lets others read but not write, so storing the change fails with
            // ProviderUpdateException.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Throws<ProviderUpdateException>(() => ConfigManager.SetString("Prefs", "Path", "b"));
            }
        }

        [Fact]
        public void InvalidMetaConfigurationIsRefused()
        {
            // An unknown element in a module makes the meta configuration invalid: TryGetInstance
            // gives null, while Instance throws.
            UseMetaConfiguration(myDir, "<module id='A'><bogus /></module>");
            Assert.Null(BaseConfigurationManager.TryGetInstance());
            Assert.Throws<MetaConfigEntryInvalidException>(() => BaseConfigurationManager.Instance);

            File.WriteAllText(Path.Combine(myDir, "a.xml"), "<A />");
            // The same module id twice is also refused, with a message naming the duplicate.
            UseMetaConfiguration(myDir, XmlModule("A", "a.xml") + XmlModule("A", "a.xml"));
            Assert.Contains("Duplicate module id", Assert.Throws<MetaConfigEntryInvalidException>(() => BaseConfigurationManager.Instance).Message);
        }
    }
}
