/*
 * Tests that loggers from SpcfLogManager write to a file only the events at or above their
 * configured level. A logger is configured either by name, path and level, or by platform XML set
 * through an in-memory configuration. Each test writes to a new file in the temp folder named with
 * a fresh GUID. Read opens the file with shared access so it can be read while an appender still
 * holds it open.
 */
using System;
using System.IO;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.Primary.Logging;
using Intuit.Jalrato.Foundations.PrimarySpecific.Logging;
using Xunit;

namespace Tests.Foundations
{
    public class LoggingTests
    {
        [Fact]
        public void ALoggerConfiguredForAFileWritesTheEventsAtOrAboveItsLevel()
        {
            string file = Path.Combine(Path.GetTempPath(), "foundations-log-" + Guid.NewGuid() + ".log");
            // The name here must match the one passed to GetLogger, and a successful configuration
            // returns true.
            Assert.True(SpcfLogManager.ConfigureLogger("Tests.Foundations.File", file, SpcfLevel.Info, false));

            SpcfLogger logger = SpcfLogManager.GetLogger("Tests.Foundations.File");
            // The third argument shows up in brackets ahead of the message, as in "[42] written".
            logger.Info("written", null, "42");
            logger.Debug("below the level");

            string text = Read(file);
            Assert.Contains("[42] written", text);
            Assert.DoesNotContain("below the level", text);
        }

        // A logger first obtained through GetLogger still takes the level given when it is configured.
        [Fact]
        public void ALoggerObtainedBeforeItIsConfiguredTakesTheConfiguredLevel()
        {
            string file = Path.Combine(Path.GetTempPath(), "foundations-log-" + Guid.NewGuid() + ".log");
            SpcfLogger logger = SpcfLogManager.GetLogger("Tests.Foundations.Early");
            Assert.True(SpcfLogManager.ConfigureLogger("Tests.Foundations.Early", file, SpcfLevel.Info, false));

            logger.Info("written", null, "7");
            logger.Debug("below the level");

            string text = Read(file);
            Assert.Contains("[7] written", text);
            Assert.DoesNotContain("below the level", text);
        }

        // The platform XML names the buffered appender with a buffer larger than the first
        // event: that event waits in memory until the second one fills the buffer.
        [Fact]
        public void LoggersConfiguredByPlatformXmlWriteThroughTheBufferedAppender()
        {
            string file = Path.Combine(Path.GetTempPath(), "foundations-xmllog-" + Guid.NewGuid() + ".log");
            ISpcfConfiguration config = new SpcfInMemoryConfiguration();
            // The additivity setting of false keeps these events out of the appenders of ancestor
            // loggers. The layout pads the level to five characters, so WARN is followed by two
            // spaces before the logger name.
            config.SetString(SpcfLogManagerImpl.PlatformSpecificConfigStr,
                "<log4net update=\"Merge\">" +
                "<appender name=\"XmlTestAppender\" type=\"Intuit.Jalrato.Foundations.PrimarySpecific.Logging.CustomAppender.SpcfBufferedRollingFileAppender\">" +
                "<param name=\"File\" value=\"" + file + "\"/><param name=\"BufferSize\" value=\"30\"/><param name=\"BufferTime\" value=\"600\"/>" +
                "<layout type=\"log4net.Layout.PatternLayout\"><param name=\"ConversionPattern\" value=\"%-5p %c %m%n\"/></layout>" +
                "</appender>" +
                "<logger name=\"Tests.Foundations.Xml\"><additivity value=\"false\"/><level value=\"Debug\"/><appender-ref ref=\"XmlTestAppender\"/></logger>" +
                "</log4net>");
            SpcfLogManagerImpl.SetConfiguration(config);
            SpcfLogger logger = SpcfLogManager.GetLogger("Tests.Foundations.Xml");

            logger.Warn("first event");
            // The first event is still in the buffer, so the file does not contain it yet.
            Assert.DoesNotContain("first event", Read(file));
            logger.Error("second event, long enough to fill the buffer");
            Assert.Contains("WARN  Tests.Foundations.Xml first event", Read(file));
        }

        /// <summary>
        /// FileShare.ReadWrite allows opening a file that another stream still has open for
        /// writing.
        /// </summary>
        private static string Read(string file)
        {
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
