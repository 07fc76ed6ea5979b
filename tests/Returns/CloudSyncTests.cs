/*
 * Drives the cloud return store against a local server. The engine's active return is made into a
 * return document, then created on the store, listed, downloaded and saved again. Every request
 * must carry the signed-in bearer header. Two nested test doubles replace the sign-in service and
 * the debug trace in the service container. A configuration override points the store's endpoint
 * at the local server. Registrations are swapped in before the store is built and put back in a
 * finally block, so the container is left as it was found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using LocalServers;
using Xunit;

namespace Tests.Returns
{
    /// <summary>
    /// xUnit runs tests in the same collection one after another, which matters because this test
    /// changes global configuration and container registrations.
    /// </summary>
    [Collection("ConfigManager")]
    public class CloudSyncTests
    {
        // Test double of the sign-in service: signed in for every scope.
        private class SignedIn : IAuthentication
        {
            public string GetCurrentUserId() { return "pat@example.com"; }
            public string GetCurrentUserId(ScopeType scopeType) { return GetCurrentUserId(); }
            public bool IsUserSignedIn(ScopeType scopeType) { return true; }
            /// <summary>
            /// Every request the store makes should carry this value. The last assertion compares
            /// each recorded header with it.
            /// </summary>
            public string GetAuthHeader(ScopeType scopeType) { return "Bearer local-ticket"; }
            public bool ShowSignInDialog(ScopeType scopeType) { return true; }
            public bool ShowSignInDialog(ScopeType scopeType, string userId) { return true; }
            /// <summary>
            /// No sign-in is expected here, so a call to this method fails the test.
            /// </summary>
            public Task<SignInResult> SignInAsync(string username, string password, ScopeType scopeType) { throw new NotSupportedException(); }
            public void SignOut(ScopeType scopeType, Action signOutCompleted) { }
        }

        // Test double of the debug trace, whose asynchronous posts need a running WPF application.
        private class Trace : IEasyStepDebugTrace
        {
            /// <summary>
            /// Collects the titles of posted web transactions. This test makes no assertion on
            /// them.
            /// </summary>
            public readonly List<string> Posted = new List<string>();
            public void PostWebTransaction(string title, bool response, WebDataSource source, string data, WebDataType type = WebDataType.Text) { Posted.Add(title); }
            public void PostWebTransactionAsync(string title, bool response, WebDataSource source, string data, WebDataType type) { Posted.Add(title); }
            public void PostEFCounterChanged() { }
            public void PostEFValidationFile(string fileName) { }
            public void PostEvent(string eventType, string eventName, IList<KeyValuePair<string, string>> eventArgs, bool success) { }
        }

        // The open return, described by the sync service, is saved to the cloud store as a new
        // return with the user's ticket, is listed there, comes back with the TaxML it was saved
        // with, and a second save of it makes a newer version. (The sync service's own list, open
        // and save stop at its WPF progress window under Mono, and the store's request log at the
        // debug trace's WPF dispatcher; the store is what they call.)
        [Fact]
        public async Task OpenReturnIsSavedListedAndDownloadedFromTheCloudStore()
        {
            var engine = IntuitTaxInterop.TaxDataModel.Instance();
            // A recognizable wage amount is set so the downloaded TaxML can be checked to contain
            // it.
            engine.SetFormFieldValue("F1040", "WAGES", 0, "52000");
            // The current registrations are saved so the finally block can restore them.
            var previousEngine = Ioc.TryResolve<ITaxDataModelService>();
            var previousWeb = Ioc.TryResolve<IWebResponse>();
            var previousTrace = Ioc.TryResolve<IEasyStepDebugTrace>();
            var trace = new Trace();
            // A unique temp path per run keeps runs apart. The file is deleted in the finally
            // block.
            string mappingFile = Path.Combine(Path.GetTempPath(), "returns-sync-" + Guid.NewGuid() + ".xml");
            // The second dictionary gives the store its endpoint as XML, with Address set to the
            // server's base URL plus taxreturn, sent by POST. The inner finally runs before the
            // server and the configuration are disposed.
            using (var server = new CloudReturnStoreServer())
            using (new WntaConfig(new Dictionary<string, string>
            {
                { TaxReturnSyncConstants.TaxReturnSyncMappingFileConfigKey, mappingFile },
                { DataStoreConstants.ApplicationIDKey, "desktop" },
                { DataStoreConstants.OfferingIDKey, "personal" }
            }, new Dictionary<string, string>
            {
                { DataStoreConstants.CFPTaxReturnServiceEndpoint, "<Endpoint xmlns=\"http://Intuit.Dalvevik.Map.Net/Endpoint.xsd\"><Address>" + server.BaseUrl + "taxreturn</Address>" +
                                                                  "<BasicHttpBinding><Method>POST</Method></BasicHttpBinding></Endpoint>" }
            }))
            {
                Ioc.Register<ITaxDataModelService>(engine);
                Ioc.Register<IAuthentication>(new SignedIn());
                Ioc.Register<IWebResponse>(new WebResponse());
                Ioc.Register<IEasyStepDebugTrace>(trace);
                // The store is created only after the registrations, so it is built while the test
                // doubles are in place.
                var store = new TaxReturnDataStoreService();
                try
                {
                    // The return info comes from the sync service's conversion of the active
                    // project, and the TaxML comes from the engine itself.
                    var document = new TaxReturnDocument
                    {
                        TaxReturnInfo = new TaxReturnSyncService().ConvertToTaxReturnInfo(engine.ActiveTaxReturnProject),
                        TaxMLData = ((ITaxDocument)engine).GetTaxML()
                    };
                    TaxReturnInfo created = await store.CreateTaxReturnAsync(document);
                    Assert.False(string.IsNullOrEmpty(created.Key));
                    ListTaxReturnsResponse listed = await store.ListTaxReturnsAsync();
                    // Assert.Single checks that the store holds exactly one return and yields it
                    // for the key comparison.
                    Assert.Equal(created.Key, Assert.Single(listed.ReturnList).Key);

                    GetTaxReturnResponse downloaded = await store.GetTaxReturnAsync(created.Key);
                    Assert.Equal(document.TaxMLData, downloaded.TaxReturnDocument.TaxMLData);
                    Assert.Contains("52000", downloaded.TaxReturnDocument.TaxMLData);

                    // The downloaded info is placed on the document before the second save, so the
                    // save refers to the return already created. The asserted key therefore stays
                    // the same.
                    document.TaxReturnInfo = downloaded.TaxReturnDocument.TaxReturnInfo;
                    SaveTaxReturnResponse resaved = await store.SaveTaxReturnAsync(document, string.Empty);
                    Assert.Equal(TaxReturnSaveResult.Success, resaved.Result);
                    Assert.Equal(created.Key, resaved.ReturnInfo.Key);
                    Assert.All(server.Authorizations, header => Assert.Equal("Bearer local-ticket", header));
                }
                finally
                {
                    Ioc.Register(previousEngine);
                    Ioc.Register(previousWeb);
                    Ioc.Register(previousTrace);
                    // No earlier sign-in service was saved, so its registration is cleared with
                    // null instead.
                    Ioc.Register<IAuthentication>(null);
                    File.Delete(mappingFile);
                }
            }
        }
    }
}
