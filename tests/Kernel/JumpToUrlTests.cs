/*
 * Checks that JumpToURLCommand looks up a "section.entry" key in the product URL configuration and
 * passes the resulting URL to ProcessStart. The test writes a temporary INI file and resets the
 * shared BaseConfigurationManager. It then points the meta configuration at a
 * LegacyConfigurationProvider reading that file and swaps in a recording IProcessStart. The
 * finally block undoes all three, so later tests start from a fresh manager and a null process
 * starter.
 */
using System.Diagnostics;
using System.IO;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.ProcessStart;
using Xunit;

namespace Tests.Kernel
{
    /// <summary>
    /// xUnit runs the classes of one collection one at a time, which this test needs because it
    /// replaces process-wide singletons.
    /// </summary>
    [Collection("ConfigManager")]
    public class JumpToUrlTests
    {
        /// <summary>
        /// Records the URL instead of launching anything; StartProcess does nothing.
        /// </summary>
        private class RecordingStart : IProcessStart
        {
            public string Url;
            public void StartAtUrl(string url) { Url = url; }
            public void StartProcess(ProcessStartInfo theProcess) { }
        }

        // The product URLs come from an INI file through the legacy provider named in the meta configuration.
        [Fact]
        public void ConfiguredUrlIsOpenedThroughProcessStart()
        {
            string ini = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            // The value has a leading space and an escaped ampersand, and the assertion below
            // expects neither, so the lookup trims the entry and unescapes it.
            File.WriteAllText(ini, "[OnLine]\r\nHelp= http://127.0.0.1/help?a=1&amp;b=2\r\n");
            var started = new RecordingStart();
            try
            {
                BaseConfigurationManager.TestOnlyResetInstance();
                BaseConfigurationManager.MetaConfiguration =
                    "<meta-config><module id=\"" + ConfigConst.ProductUrlConfiguration + "\">" +
                    "<custom providerClass=\"" + typeof(LegacyConfigurationProvider).FullName + "\"><property name=\"file\" value=\"" + ini + "\"/></custom>" +
                    "</module></meta-config>";
                ProcessStart.Instance = started;

                // The section holds no Missing entry, so nothing is opened and Url stays null.
                new JumpToURLCommand().Execute("OnLine.Missing");
                Assert.Null(started.Url);
                new JumpToURLCommand().Execute("OnLine.Help");

                Assert.Equal("http://127.0.0.1/help?a=1&b=2", started.Url);
            }
            finally
            {
                // Restoring the starter first means a failure in the later cleanup steps still
                // leaves no recorder installed.
                ProcessStart.Instance = null;
                BaseConfigurationManager.TestOnlyResetInstance();
                File.Delete(ini);
            }
        }
    }
}
