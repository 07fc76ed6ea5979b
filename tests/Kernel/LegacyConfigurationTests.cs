/*
 * Exercises LegacyConfigurationProvider directly. Init takes a settings dictionary whose "file"
 * entry names an INI file. Load returns a configuration whose dotted keys map to an INI section
 * and entry, and whose writes go to that same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Xunit;

namespace Tests.Kernel
{
    public class LegacyConfigurationTests
    {
        [Fact]
        public void IniEntriesAreWrittenAndReadBack()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            File.WriteAllText(file, "[Urls]\r\nHelp.Main=help.htm\r\n");
            try
            {
                var provider = new LegacyConfigurationProvider();
                provider.Init(new Dictionary<string, object> { { "file", file } });
                // Load accepts null here; the file comes from the settings passed to Init.
                var config = provider.Load(null);

                Assert.Equal("help.htm", config.GetString("Urls.Help.Main"));
                // The file has no Options section yet; the write still succeeds and appears in the
                // file's text straight away.
                config.SetInteger("Options.Retries", 3);
                Assert.Equal(3, config.GetInteger("Options.Retries", 0));
                Assert.Contains("Retries", File.ReadAllText(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // A key names "section.entry": without the dot a read comes back empty, a write throws.
        [Fact]
        public void KeyWithoutSectionIsRefused()
        {
            var provider = new LegacyConfigurationProvider();
            // This random file is never created, so Load also works when the INI file does not
            // exist.
            provider.Init(new Dictionary<string, object> { { "file", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) } });
            var config = provider.Load(null);

            Assert.Equal(string.Empty, config.GetString("Retries"));
            Assert.Throws<InvalidOperationException>(() => config.SetString("Retries", "3"));
        }
    }
}
