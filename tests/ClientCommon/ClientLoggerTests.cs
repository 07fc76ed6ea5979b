/*
 * Checks that ClientLogger writes through log4net. A MemoryAppender is attached to the repository
 * of ClientLogger's assembly and captures an error with its exception and a warning, both under
 * the test class's full name. A unique marker picks out this test's events, and the appender is
 * removed afterward.
 */
using System;
using System.Linq;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Xunit;

namespace Tests.ClientCommon
{
    public class ClientLoggerTests
    {
        [Fact]
        public void WritesMessagesUnderTheClassNameWithTheirException()
        {
            ClientLogger logger = ClientLogger.GetInstance(typeof(ClientLoggerTests));
            // The repository is the one tied to ClientLogger's assembly, so configuring it catches
            // the events that logger writes.
            Hierarchy repository = (Hierarchy)LogManager.GetRepository(typeof(ClientLogger).Assembly);
            MemoryAppender memory = new MemoryAppender();
            BasicConfigurator.Configure(repository, memory);
            try
            {
                string marker = "marker-" + Guid.NewGuid().ToString("N");
                logger.Error("failed " + marker, new InvalidOperationException("inner " + marker));
                logger.Warning("warned " + marker);

                // Filtering on the marker ignores events logged by other code in the meantime. The
                // expected order Error, Warn follows the order of the calls.
                LoggingEvent[] events = memory.GetEvents().Where(e => e.RenderedMessage.EndsWith(marker)).ToArray();
                Assert.Equal(new[] { Level.Error, Level.Warn }, events.Select(e => e.Level));
                Assert.All(events, e => Assert.Equal(typeof(ClientLoggerTests).FullName, e.LoggerName));
                Assert.Equal("inner " + marker, events[0].ExceptionObject.Message);
            }
            finally
            {
                // Removing the appender in finally stops it from collecting events for later
                // tests.
                repository.Root.RemoveAppender(memory);
            }
        }
    }
}
