/*
 * Runs the tax program's delivery service against the update server fixture. The constructor
 * starts the program through Bootstrap and deletes the delivery application's data directory, so
 * recorded history comes only from the current test. The first test publishes two packages, one
 * whose file the program already holds, and runs the program's update check through
 * UpdateDialogTests.ClosingDialogs. The second publishes a state form set, grants the state
 * entitlement and adds the state to the return, then expects the engine and the installed list to
 * show it. The ConfigManager collection keeps these tests from running in parallel with others in
 * that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Start;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Application.UX;
using Tests.ApplicationUX;
using Tests.Install;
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
                // Without this, downloads recorded by an earlier run would break the
                // single-download assertion below.
                Directory.Delete(store, true);
            }
        }

        // The program's update command as the start joins it: the update dialog downloads the
        // update whose file the program lacks, not the one whose file it holds, and records it.
        [Fact]
        public void UpdateCheckDownloadsTheApplicableUpdateAndRecordsIt()
        {
            byte[] update = new byte[2000];
            // A fixed seed gives the same 2000 bytes each run, content the program does not
            // already hold.
            new Random(25).NextBytes(update);
            // The second package reuses the bytes of the program's own Config/MetaConfig.xml, so
            // the program already holds its file and it is not applicable.
            byte[] installed = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "MetaConfig.xml"));
            // The package ids follow the target fields, Domain~ParentName~Name~Version~Platform,
            // so h25new becomes Dalvevik~~Wte~2015~Windows~h25new as asserted below.
            mServer.Publish("requestadapter/dalvevik/app/2015/wte/windows/",
                new DeliveryTargetData { Domain = "Dalvevik", ParentName = "", Name = "Wte", Version = "2015", Platform = "Windows" },
                ("h25new", "Tax tables update", "h25tables.dat", update, update), ("h25old", "Settings update", "Config/MetaConfig.xml", installed, installed));
            var shown = new List<string>();

            string result;
            // The update check runs inside the scope that puts the fixture's address under the
            // message server key.
            using (new WntaConfig(new Dictionary<string, string> { { DeliveryService.MessageServerKey, mServer.Server.BaseUri.ToString() } }))
            {
                result = UpdateDialogTests.ClosingDialogs(() => EasyStepActions.CheckUpdate("", "", ""), shown);
            }

            Assert.Equal("kEPRC_Unknown", result);
            // Only the applicable package appears on the one closing form; the settings update
            // must be absent.
            string recent = Assert.Single(shown);
            Assert.StartsWith("RecentUpdatesForm: ", recent);
            Assert.Contains("Tax tables update", recent);
            Assert.DoesNotContain("Settings update", recent);
            // A new Model for the delivery application reads back the history the update check
            // stored.
            var history = new Model(DeliveryService.ApplicationId).GetUpdateHistory(null, null, null);
            Advanced.UpdateActivity download = Assert.Single(history, a => a is Advanced.DownloadUpdateActivity);
            Assert.True(download.IsSuccessful);
            Assert.Equal("Dalvevik~~Wte~2015~Windows~h25new", download.UpdatePackage.VersionIndependentId);
        }

        // A state the return needs and the user owns, whose form set the program lacks, is found on
        // the update server, downloaded and installed; the engine then adds its copy to the return,
        // and the installed list names it.
        [Fact]
        public void StateFormSetIsFulfilledForTheReturnThatNeedsIt()
        {
            byte[] formset = System.Text.Encoding.UTF8.GetBytes("<Formset tpsFormsetId=\"S2023ZNJ\" mct=\"NJ\" abbreviation=\"NJ\" displayName=\"New Jersey\" scope=\"StateReturn\" title=\"New Jersey\" />");
            mServer.Publish("requestadapter/dalvevik/comp/2015/wte/wnjiperStateIS/windows/",
                new DeliveryTargetData { Domain = "Dalvevik", ParentName = "Wte", Name = "wnjiperStateIS", Version = "2015", Platform = "Windows" },
                ("znj", "New Jersey form set", "S2023ZNJ.fst", formset, formset));
            var state = new EntitlementItem { Name = ProductType.State.ToString() };
            // The entitlement's state attribute is the form set id that the published file's
            // tpsFormsetId and file name also carry.
            state.AddAttribute("state", "S2023ZNJ");
            EntitlementService.Instance.SetEntitlement(state);

            try
            {
                using (new WntaConfig(new Dictionary<string, string> { { DeliveryService.MessageServerKey, mServer.Server.BaseUri.ToString() } }))
                    Assert.True(TaxReturnStates.Instance.AddStateToReturnByFormsetId("S2023ZNJ"));

                ITaxDataModelService engine = Ioc.Resolve<ITaxDataModelService>();
                // The engine must list a group copy whose template id is the new form set's id, so
                // the form set was added to the return.
                Assert.Contains("S2023ZNJ", engine.EnumerateGroupCopies(new EnumerateGroupCopiesContext(engine.ActiveTaxReturnProject)).Select(c => c.Template.Id));
                // Exactly one installed version is expected, named after the published package's
                // title.
                DeliveryServiceVersion installed = Assert.Single(Ioc.Resolve<IDeliveryService>().GetInstalledList().VersionList);
                Assert.Equal("New Jersey form set", installed.ModuleName);
            }
            finally
            {
                // The form set folder is deleted even when an assertion fails, so the next run
                // does not find the form set already installed.
                Directory.Delete(DeliveryService.FormSetFolder, true);
            }
        }
    }
}
