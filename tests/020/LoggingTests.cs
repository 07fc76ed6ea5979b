using System;
using System.IO;
using Intuit.Jalrato.Foundations.Primary.Logging;
using Xunit;

namespace Tests.Foundations
{
    public class LoggingTests
    {
        [Fact]
        public void ALoggerConfiguredForAFileWritesTheEventsAtOrAboveItsLevel()
        {
            string file = Path.Combine(Path.GetTempPath(), "h020-log-" + Guid.NewGuid() + ".log");
            Assert.True(SpcfLogManager.ConfigureLogger("Tests.Foundations.File", file, SpcfLevel.Info, false));

            SpcfLogger logger = SpcfLogManager.GetLogger("Tests.Foundations.File");
            logger.Info("written", null, "42");
            logger.Debug("below the level");

            string text;
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                text = reader.ReadToEnd();
            }
            Assert.Contains("[42] written", text);
            Assert.DoesNotContain("below the level", text);
        }
    }
}
