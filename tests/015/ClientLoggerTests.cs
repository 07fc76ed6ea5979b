using System;
using System.IO;
using System.Linq;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using log4net;
using log4net.Appender;
using Xunit;

namespace Tests.Part015
{
    public class ClientLoggerTests
    {
        [Fact]
        public void WritesMessagesToTheClientLogFile()
        {
            ClientLogger.DefaultLogDirectoryPath = Path.Combine(Path.GetTempPath(), "hrep-clientlog-" + Guid.NewGuid().ToString("N"));
            ClientLogger logger = ClientLogger.GetInstance(typeof(ClientLoggerTests));
            string marker = "marker-" + Guid.NewGuid().ToString("N");

            logger.Error("failed " + marker, new InvalidOperationException("inner " + marker));

            FileAppender appender = LogManager.GetRepository(typeof(ClientLogger).Assembly).GetAppenders().OfType<FileAppender>().First();
            string text;
            using (var stream = new FileStream(appender.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                text = reader.ReadToEnd();
            }
            Assert.Contains("ERROR " + typeof(ClientLoggerTests).FullName + " - failed " + marker, text);
            Assert.Contains("inner " + marker, text);
        }
    }
}
