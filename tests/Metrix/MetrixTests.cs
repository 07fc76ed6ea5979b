/*
 * Runs the metrics client against local servers from LocalServers: a QuickBaseServer holding
 * tables, fields, users and tickets, and a MetrixEventServer for the SOAP service. The constructor
 * points the current MetrixConfiguration's configuration and receive hosts at the QuickBaseServer
 * and registers two tickets. Dispose shuts that server down, and xUnit builds a new instance for
 * each test. Each test creates the tables its call needs from the configuration's ids and names,
 * then runs the retriever or a sender. It then reads back the server's records or event sets and
 * the last app token.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Intuit.Jalrato.Map.Features.Metrix;
using Intuit.Jalrato.Map.Features.Metrix.Models;
using Intuit.Jalrato.Map.Features.Metrix.Tracing;
using Intuit.Jalrato.Map.Features.Metrix.Transport;
using Intuit.Jalrato.Map.Features.Reporter;
using LocalServers;
using Xunit;

namespace Tests.Metrix
{
    /// <summary>
    /// Metrics: settings retrieved from the hosted database, events sent to it and to the SOAP
    /// event manager, and the trace log that problem reports carry. The local queue runs over the
    /// framework's entity model, which cannot run here: Mono's System.Data.Entity is built without
    /// its schemas, and it reads the entity types with Assembly.GetTypes of the whole product
    /// assembly, whose WPF types don't load under Mono.
    /// </summary>
    public class MetrixTests : IDisposable
    {
        private readonly QuickBaseServer mQuickBase = new QuickBaseServer();
        /// <summary>
        /// Every table id, field id and field name used below comes from this object, so the
        /// server's schema matches what the client looks up.
        /// </summary>
        private readonly MetrixConfiguration mConfiguration = MetrixConfiguration.Current;

        public MetrixTests()
        {
            mConfiguration.QuickBaseConfigurationServiceHostName = mQuickBase.BaseUrl;
            mConfiguration.QuickBaseMetrixReceiveServiceHostName = mQuickBase.BaseUrl;
            // sender-ticket is the ticket later passed to QuickBaseMetrixSender.
            mQuickBase.AddTicket(mConfiguration.QuickBaseUserTicket);
            mQuickBase.AddTicket("sender-ticket");
        }

        public void Dispose()
        {
            mQuickBase.Dispose();
        }

        /// <summary>
        /// Two events for application 42; only the first has an additional property, so exactly one
        /// property record is expected.
        /// </summary>
        private static List<AbstractMetrixEvent> TwoEvents()
        {
            MetrixEvent first = new MetrixEvent(42) { EventName = "Started" };
            first.AdditionalProperties.Add("Screen", "Welcome");
            return new List<AbstractMetrixEvent> { first, new MetrixEvent(42) { EventName = "Stopped" } };
        }

        [Fact]
        public void ApplicationSettingsAreReadFromTheConfigurationTable()
        {
            // The table is created under the configured table id with one record for application
            // 42, so a lookup for 43 finds nothing.
            string table = mQuickBase.CreateTable("Application Configurations", dbid: mConfiguration.ApplicationConfigurationsTableId);
            mQuickBase.AddField(table, "Application Configuration ID", "float", mConfiguration.ApplicationConfigurationIdFieldId);
            mQuickBase.AddField(table, mConfiguration.ThrottlingPercentageFieldName, "float", mConfiguration.ThrottlingPercentageFieldId);
            mQuickBase.AddField(table, mConfiguration.MetrixEndpointNameFieldName, "text", mConfiguration.MetrixEndpointNameFieldId);
            mQuickBase.AddField(table, mConfiguration.MetrixEndpointProtocolFieldName, "text", mConfiguration.MetrixEndpointProtocolFieldId);
            mQuickBase.AddField(table, mConfiguration.MetrixEndpointQuickBaseAppIdFieldName, "text", mConfiguration.MetrixEndpointQuickBaseAppIdFieldId);
            mQuickBase.AddField(table, mConfiguration.MetrixEndpointQuickBaseAppTokenFieldName, "text", mConfiguration.MetrixEndpointQuickBaseAppTokenFieldId);
            mQuickBase.AddField(table, mConfiguration.MetrixEndpointQuickBaseUserTicketFieldName, "text", mConfiguration.MetrixEndpointQuickBaseUserTicketFieldId);
            mQuickBase.AddField(table, mConfiguration.MetrixEndpointSoapWebServiceUrlFieldName, "url", mConfiguration.MetrixEndpointSoapWebServiceUrlFieldId);
            mQuickBase.AddField(table, mConfiguration.MetrixEndpointSoapWebServiceSoapProtocolVersionFieldName, "text", mConfiguration.MetrixEndpointSoapWebServiceSoapProtocolVersionFieldId);
            mQuickBase.AddField(table, mConfiguration.MaxBatchSizeFieldName, "float", mConfiguration.MaxBatchSizeFieldId);
            mQuickBase.AddUser("admin", "pw");
            // The record is added through a separate admin login; no app token value is given, so
            // the retrieved QuickBaseEndpointAppToken is null.
            new Intuit.QuickBase.Util.QuickBaseClient("admin", "pw", mQuickBase.BaseUrl).AddRecord(table, new System.Collections.SortedList
            {
                { "Application Configuration ID", 42 }, { mConfiguration.ThrottlingPercentageFieldName, "12.5" },
                { mConfiguration.MetrixEndpointNameFieldName, "Main" }, { mConfiguration.MetrixEndpointProtocolFieldName, "QuickBase" },
                { mConfiguration.MetrixEndpointQuickBaseAppIdFieldName, "app1" }, { mConfiguration.MaxBatchSizeFieldName, 50 },
            });
            ApplicationConfigurationRetriever retriever = ApplicationConfigurationRetriever.Create(ApplicationConfigurationRetrieverImplementation.QuickBase);
            DateTime server, client;

            MetrixClientConfiguration found = retriever.RetrieveMetrixClientConfiguration(42, out server, out client);

            // 12.5 percent is stored as 12.5 × 1000 = 12500.
            Assert.Equal(12500, found.ThrottlingPercentageTimes1000);
            Assert.Equal("Main", found.EndpointName);
            Assert.Equal("app1", found.QuickBaseEndpointAppId);
            Assert.Null(found.QuickBaseEndpointAppToken);
            Assert.Equal(50, found.MaxBatchSize);
            // The retriever authenticates with MetrixControlCenterAppToken.
            Assert.Equal(mConfiguration.MetrixControlCenterAppToken, mQuickBase.LastAppToken);
            // The server and client times from the same retrieval agree within 5 seconds here.
            Assert.True(Math.Abs((server - client).TotalSeconds) < 5);
            // An id with no record gives null rather than an exception.
            Assert.Null(retriever.RetrieveMetrixClientConfiguration(43, out server, out client));
        }

        [Fact]
        public void EventsAndTheirPropertiesAreImportedIntoTheApplicationsTables()
        {
            // The events and properties tables are children of the app table, created under the
            // aliases the sender looks for.
            string app = mQuickBase.CreateTable("Metrix");
            string events = mQuickBase.CreateTable("Events", app, mConfiguration.QuickBaseMetrixEventsTableAlias);
            string properties = mQuickBase.CreateTable("Properties", app, mConfiguration.QuickBaseMetrixEventAdditionalPropertiesTableAlias);
            mQuickBase.AddField(events, mConfiguration.EventNameFieldName, "text", mConfiguration.EventNameFieldId);
            mQuickBase.AddField(events, mConfiguration.CreatedLocalDateTimeFieldName, "date", mConfiguration.CreatedLocalDateTimeFieldId);
            mQuickBase.AddField(events, mConfiguration.CreatedNetworkUtcDateTimeFieldName, "date", mConfiguration.CreatedNetworkUtcDateTimeFieldId);
            mQuickBase.AddField(events, mConfiguration.RelatedApplicationConfigurationFieldName, "float", mConfiguration.RelatedApplicationConfigurationFieldId);
            mQuickBase.AddField(events, mConfiguration.MetrixEventSourceFieldName, "text", mConfiguration.MetrixEventSourceFieldId);
            mQuickBase.AddField(events, "Throttling", "float", mConfiguration.MetrixEventsThrottlingPercentageFieldId);
            mQuickBase.AddField(properties, mConfiguration.RelatedMetrixEventFieldName, "float", mConfiguration.RelatedMetrixEventFieldId);
            mQuickBase.AddField(properties, mConfiguration.PropertyNameFieldName, "text", mConfiguration.PropertyNameFieldId);
            mQuickBase.AddField(properties, mConfiguration.PropertyValueFieldName, "text", mConfiguration.PropertyValueFieldId);
            // On sending, 12500 is written back to each event's Throttling field as 12.5.
            MetrixClientConfiguration configuration = new MetrixClientConfiguration { ThrottlingPercentageTimes1000 = 12500 };

            Collection<int> ids = new QuickBaseMetrixSender(app, "token", "sender-ticket").Send(configuration, TwoEvents());

            List<Dictionary<string, string>> sent = mQuickBase.GetRecords(events);
            Assert.Equal(new[] { "Started", "Stopped" }, sent.Select(r => r[mConfiguration.EventNameFieldName]));
            Assert.Equal("12.5", sent[0]["Throttling"]);
            // Send returns the new event record ids in the order the events were given.
            Assert.Equal(sent.Select(r => int.Parse(r["Record ID#"])), ids);
            Dictionary<string, string> property = mQuickBase.GetRecords(properties).Single();
            // The single property record links to the first event through that event's record id.
            Assert.Equal(ids[0].ToString(), property[mConfiguration.RelatedMetrixEventFieldName]);
            Assert.Equal("Welcome", property[mConfiguration.PropertyValueFieldName]);
            Assert.Equal("token", mQuickBase.LastAppToken);

            // With the server answering 500, Send throws WebException.
            mQuickBase.FailWithStatus = 500;
            Assert.Throws<WebException>(() => new QuickBaseMetrixSender(app, "token", "sender-ticket").Send(configuration, TwoEvents()));
        }

        [Fact]
        public void EventsAreSentAsOneSetPerApplicationToTheSoapService()
        {
            using (MetrixEventServer soap = new MetrixEventServer())
            {
                MetrixClientConfiguration configuration = new MetrixClientConfiguration
                {
                    ThrottlingPercentageTimes1000 = 500, SoapWebServiceEndpointUrl = soap.BaseUrl, SoapWebServiceSoapProtocolVersion = "SOAP 1.1"
                };

                Collection<int> ids = new SoapServiceMetrixSender().Send(configuration, TwoEvents());

                // Both events share application id 42, so they go as one set and Send returns one
                // id.
                Assert.Equal(new[] { 1 }, ids);
                KeyValuePair<int, string> set = soap.EventSets.Single();
                Assert.Equal(42, set.Key);
                Assert.Contains("Started", set.Value);
                Assert.Contains("Stopped", set.Value);

                // SOAP 1.1 works, but SOAP 2.0 throws NotImplementedException.
                configuration.SoapWebServiceSoapProtocolVersion = "SOAP 2.0";
                Assert.Throws<NotImplementedException>(() => new SoapServiceMetrixSender().Send(configuration, TwoEvents()));
            }
        }

        // An asynchronous send raises SendCompleted for its task id once the events are sent.
        [Fact]
        public void AnAsynchronousSendReportsItsCompletion()
        {
            using (MetrixEventServer soap = new MetrixEventServer())
            using (ManualResetEvent completed = new ManualResetEvent(false))
            {
                MetrixClientConfiguration configuration = new MetrixClientConfiguration
                {
                    ThrottlingPercentageTimes1000 = 500, SoapWebServiceEndpointUrl = soap.BaseUrl, SoapWebServiceSoapProtocolVersion = "SOAP 1.1"
                };
                SoapServiceMetrixSender sender = new SoapServiceMetrixSender();
                MetrixSender.SendCompletedEventArgs result = null;
                // The handler stores the arguments and signals the event that the test waits on
                // for up to 10 seconds.
                sender.SendCompleted += (s, e) => { result = e; completed.Set(); };
                // Completion is posted to the caller's context; with none it runs on the thread pool.
                SynchronizationContext.SetSynchronizationContext(null);

                // 42 is the application id; "task" comes back as the completion's UserState.
                sender.SendAsync(configuration, 42, TwoEvents(), "task");

                Assert.True(completed.WaitOne(10000));
                Assert.Null(result.Error);
                Assert.Equal("task", result.UserState);
                // Exactly one event set reached the SOAP server.
                Assert.Single(soap.EventSets);
            }
        }

        [Fact]
        public void ErrorsAreTracedToTheMetricsLogThatAProblemReportAttaches()
        {
            MetrixTraceSource.Instance.Error("metrics trace " + Guid.NewGuid());
            // LogFileName uses backslashes, which are swapped for the platform separator so
            // File.Exists works on any OS.
            string logFile = MetrixTraceSource.LogFileName.Replace('\\', Path.DirectorySeparatorChar);
            Stopwatch waited = Stopwatch.StartNew();
            // The log file can appear after Error returns, so the test polls every 100 ms for up
            // to 10 seconds.
            while (!File.Exists(logFile) && waited.ElapsedMilliseconds < 10000)
                Thread.Sleep(100);

            Report report = new Report();
            // The appender adds the metrics log to the report's attachments; the check compares
            // file names only.
            ProblemReporter.CreateReportAppender().AppendToReport(report);

            Assert.Contains(report.Attachments, a => Path.GetFileName(a) == Path.GetFileName(logFile));
        }
    }
}
