using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Start;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Application.UX;
using Tests.Part017;
using Tests.Part018;
using Tests.Returns;
using Xunit;
using Advanced = Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Tests.Delivery
{
    [Collection("ConfigManager")]
    public class DeliveryServiceTests : IClassFixture<UpdateServerFixture>
    {
        private readonly UpdateServerFixture mServer;

        public DeliveryServiceTests(UpdateServerFixture server)
        {
            mServer = server;
            Bootstrap.Start(AppDomain.CurrentDomain.BaseDirectory);
            string store = ClientDirectoryUtilities.GetApplicationDataDirectory(DeliveryService.ApplicationId);
            if (Directory.Exists(store))
            {
                Directory.Delete(store, true);
            }
        }

        // The program's update command as the start joins it: the update dialog downloads the
        // update whose file the program lacks, not the one whose file it holds, and records it.
        [Fact]
        public void UpdateCheckDownloadsTheApplicableUpdateAndRecordsIt()
        {
            byte[] update = new byte[2000];
            new Random(25).NextBytes(update);
            byte[] installed = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "MetaConfig.xml"));
            mServer.Publish("requestadapter/dalvevik/app/2015/wte/windows/",
                new DeliveryTargetData { Domain = "Dalvevik", ParentName = "", Name = "Wte", Version = "2015", Platform = "Windows" },
                ("h25new", "Tax tables update", "h25tables.dat", update, update), ("h25old", "Settings update", "Config/MetaConfig.xml", installed, installed));
            var shown = new List<string>();

            string result;
            using (new WntaConfig(new Dictionary<string, string> { { DeliveryService.MessageServerKey, mServer.Server.BaseUri.ToString() } }))
            {
                result = UpdateDialogTests.ClosingDialogs(() => EasyStepActions.CheckUpdate("", "", ""), shown);
            }

            Assert.Equal("kEPRC_Unknown", result);
            string recent = Assert.Single(shown);
            Assert.StartsWith("RecentUpdatesForm: ", recent);
            Assert.Contains("Tax tables update", recent);
            Assert.DoesNotContain("Settings update", recent);
            var history = new Model(DeliveryService.ApplicationId).GetUpdateHistory(null, null, null);
            Advanced.UpdateActivity download = Assert.Single(history, a => a is Advanced.DownloadUpdateActivity);
            Assert.True(download.IsSuccessful);
            Assert.Equal("Dalvevik~~Wte~2015~Windows~h25new", download.UpdatePackage.VersionIndependentId);
        }
    }
}
