using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Notification;
using Intuit.Dalvevik.Wte.Service.Pmcs;
using Intuit.Dalvevik.Wte.UseCase;
using LocalServers;
using Xunit;

namespace Tests.Services
{
    [Collection("ConfigManager")]
    public class NotificationTests
    {
        // Refreshing fetches the product's notifications from the configured service and keeps them in the
        // local notification file; an unread notification for all counts as new, and a feature's on/off
        // switch is read from the configuration notifications of that file, its default when none names it.
        // (NotificationService.Refresh also sets the count on the notification view model, a WPF type that
        // does not load under Mono: the test goes through the engine's fetch that Refresh calls.)
        [Fact]
        public void RefreshKeepsTheServiceNotificationsAndFeatureStateReadsThem()
        {
            IWebResponse previous = Ioc.TryResolve<IWebResponse>();
            using (var server = new NotificationServer())
            using (new ServicesTestConfig(
                new[] { "Intuit.Dalvevik.Wte.Service.Notification.BaseNotificationPath", "{folder}/", "PMCS.AuthKey", "key-1" },
                new string[0],
                new[] { "Endpoint.Notification", ServicesTestConfig.Endpoint(server.BaseUrl + "notifications") }))
            {
                server.Publish("{\"ruleId\":\"r1\",\"version\":\"1\",\"feature\":\"All\",\"configuration\":false,\"title\":\"Welcome\",\"message\":\"Hello\"}");
                server.Publish("{\"ruleId\":\"r2\",\"version\":\"1\",\"feature\":\"diagnosticfileupload\",\"configuration\":true,\"miscPayload\":\"{\\\"Enabled\\\":false}\"}");
                Ioc.Register<IWebResponse>(new WebResponse());
                try
                {
                    Assert.Equal(2, NotificationEngine.Instance.GetNotifications().Count);
                    Assert.Equal("1", NotificationService.Instance.NewNotificationsCount());
                    Assert.Single(server.Requests);

                    Assert.False(Pmcs.FeatureState("diagnosticfileupload", true));
                    Assert.True(Pmcs.FeatureState("otherfeature", true));
                    Assert.Equal("Welcome", Assert.Single(Pmcs.GetFeatureNotifications("All")).title);
                }
                finally
                {
                    Ioc.Register<IWebResponse>(previous);
                }
            }
        }

        // A dismissal is kept in its own file when the notification file's name is set, so it hides
        // the notification and leaves the others.
        [Fact]
        public void DismissalKeepsItsOwnFileWhenTheNotificationFileNameIsSet()
        {
            WithPublishedNotifications(new[] { "Intuit.Dalvevik.Wte.Service.Notification.NotificationData", "Mine.settings" }, _ =>
            {
                NotificationEngine.Instance.GetNotifications();
                NotificationService.Instance.Dismiss(new Message { ruleId = "r1", version = "1" });

                Assert.Equal("r2", Assert.Single(NotificationService.Instance.GetNotification()).ruleId);
            });
        }

        // A fetch after the user dismissed one notification (twice) and read another returns them as the
        // local file keeps them: the dismissed one hidden, the read one still read; a new one is still stored.
        [Fact]
        public void FetchKeepsDismissalsAndReadFlags()
        {
            WithPublishedNotifications(new string[0], server =>
            {
                NotificationEngine.Instance.GetNotifications();
                NotificationService.Instance.Dismiss(new Message { ruleId = "r1", version = "1" });
                NotificationService.Instance.Dismiss(new Message { ruleId = "r1", version = "1" });
                NotificationService.Instance.ReadNotifications(new Message { ruleId = "r2", version = "1" });
                server.Publish("{\"ruleId\":\"r3\",\"version\":\"1\",\"feature\":\"All\",\"title\":\"New\",\"message\":\"Hi\"}");

                Assert.Equal(new[] { "r2 True", "r3 False" }, NotificationEngine.Instance.GetNotifications().Select(m => m.ruleId + " " + m.IsNotificationSeen));
            });
        }

        // A fetch that gets an error page instead of the list keeps the stored notifications and their read flags.
        [Fact]
        public void FetchOfAnErrorPageKeepsTheStoredNotifications()
        {
            WithPublishedNotifications(new string[0], server =>
            {
                NotificationEngine.Instance.GetNotifications();
                NotificationService.Instance.ReadNotifications(new Message { ruleId = "r2", version = "1" });
                server.Publish("<html><body>Service unavailable</body></html>");

                Assert.Equal(new[] { false, true }, NotificationEngine.Instance.GetNotifications().Select(m => m.IsNotificationSeen));
            });
        }

        // A feature alert shows each notification due with its stored text as it is, braces and all.
        [Fact]
        public void FeatureAlertsShowTheStoredText()
        {
            WithPublishedNotifications(new string[0], _ =>
            {
                NotificationEngine.Instance.GetNotifications();
                var prompts = new List<string>();
                CommandHandler alert = (s, e) => { prompts.Add(((AlertEventArgs)e).Prompt); return e; };
                UseCaseMeditor.CommandMediator.Subscribe(Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt, alert);
                try
                {
                    Pmcs.displayBlockingFeatureNotification("All");
                }
                finally
                {
                    UseCaseMeditor.CommandMediator.Unsubscribe(Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt, alert);
                }

                Assert.Equal(new[] { "Press {F1} for help", "Read me" }, prompts);
            });
        }

        // Runs the check, given the service to publish more, with two notifications for all (each shown once)
        // published by it and the given preferences, in the test's folder (without the product's attributes the
        // engine keeps its files in the current one).
        private static void WithPublishedNotifications(string[] preferences, System.Action<NotificationServer> check)
        {
            IWebResponse previous = Ioc.TryResolve<IWebResponse>();
            string directory = System.IO.Directory.GetCurrentDirectory();
            using (var server = new NotificationServer())
            using (var config = new ServicesTestConfig(
                new[] { "Intuit.Dalvevik.Wte.Service.Notification.BaseNotificationPath", "{folder}/", "PMCS.AuthKey", "key-1" },
                preferences,
                new[] { "Endpoint.Notification", ServicesTestConfig.Endpoint(server.BaseUrl + "notifications") }))
            {
                server.Publish("{\"ruleId\":\"r1\",\"version\":\"1\",\"feature\":\"All\",\"displayStepNumber\":1,\"maxDisplayNumber\":1,\"title\":\"Welcome\",\"message\":\"Press {F1} for help\"}");
                server.Publish("{\"ruleId\":\"r2\",\"version\":\"1\",\"feature\":\"All\",\"displayStepNumber\":1,\"maxDisplayNumber\":1,\"title\":\"News\",\"message\":\"Read me\"}");
                Ioc.Register<IWebResponse>(new WebResponse());
                System.IO.Directory.SetCurrentDirectory(config.Folder);
                try
                {
                    check(server);
                }
                finally
                {
                    System.IO.Directory.SetCurrentDirectory(directory);
                    Ioc.Register<IWebResponse>(previous);
                }
            }
        }
    }
}
