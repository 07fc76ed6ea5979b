using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Jalrato.Authorization;
using LocalServers;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class CloudSyncTests
    {
        // A signed-in user saves the open return to the cloud store, finds it in the cloud list,
        // and opening it there closes the changed return and brings back what was saved.
        [Fact(Skip = "Needs WPF (PresentationFramework), which Mono lacks: TaxReturnSyncService.ShowProgress reads ProgressManager.Instance (its ProgressDialog field is a WPF window) and the data store's request log goes through EasyStepDebugTrace.PostWebTransactionAsync (Application.Current.Dispatcher). Run where WPF runs.")]
        public void ReturnIsSavedListedAndOpenedFromTheCloud()
        {
            string mappingFile = Path.Combine(Path.GetTempPath(), "h012c-sync-" + Guid.NewGuid().ToString("N"), "mapping.xml");
            var previous = new object[] { Ioc.TryResolve<IAuthentication>(), Ioc.TryResolve<IWebResponse>(), Ioc.TryResolve<IEasyStepDebugTrace>(), Ioc.TryResolve<ITaxDataModelService>(), Ioc.TryResolve<ITaxDocument>(), Ioc.TryResolve<ITaxReturnDataStore>() };
            var alerts = new List<string>();
            CommandHandler onAlert = (sender, args) => { alerts.Add(((AlertEventArgs)args).Prompt); return args; };
            using (var store = new TaxReturnStoreServer())
            using (new WntaConfig(new Dictionary<string, string>
            {
                { TaxReturnSyncConstants.TaxReturnSyncMappingFileConfigKey, mappingFile },
                { DataStoreConstants.ApplicationIDKey, "Intuit.cg.turbotax.win" },
                { DataStoreConstants.OfferingIDKey, "Intuit.tax.desktop" }
            }, new Dictionary<string, string>
            {
                { DataStoreConstants.CFPTaxReturnServiceEndpoint, "<Endpoint xmlns=\"http://Intuit.Dalvevik.Map.Net/Endpoint.xsd\"><Address>" + store.BaseUrl + "taxreturn</Address><BasicHttpBinding><Method>POST</Method></BasicHttpBinding></Endpoint>" }
            }))
            {
                var engine = IntuitTaxInterop.TaxDataModel.Instance();
                var authentication = AuthenticationService.Instance;
                Ioc.Register<IAuthentication>(authentication);
                Ioc.Register<IWebResponse>(new WebResponse());
                Ioc.Register<IEasyStepDebugTrace>(new EasyStepDebugTrace());
                Ioc.Register<ITaxDataModelService>(engine);
                Ioc.Register<ITaxDocument>((ITaxDocument)engine);
                Ioc.Register<ITaxReturnDataStore>(new TaxReturnDataStoreService());
                ServiceMediator.CommandMediator.Subscribe(ServiceCommands.AlertPrompt, onAlert);
                AuthorizationClient.AddUser("sync@example.invalid", "cloud pass");
                try
                {
                    Assert.True(authentication.SignInAsync("sync@example.invalid", "cloud pass", ScopeType.SAVE_TO_CLOUD).Result.Success);
                    engine.ActiveTaxReturnProject.Name = "Pat Smith 2023";
                    engine.ActiveTaxReturnProject.PersistenceName = Path.Combine(Path.GetDirectoryName(mappingFile), "Pat Smith 2023.tax2023");
                    engine.SetFormFieldValue("F1040", "Wages", 0, "52000");
                    var sync = new TaxReturnSyncService();

                    TaxReturnInfo saved = sync.SaveCurrentTaxReturnAsync().Result;
                    Assert.True(saved != null, string.Join("|", alerts));
                    Assert.Equal(new[] { saved.Key }, store.Keys);
                    Assert.Equal(saved.Key, sync.GetCloudBackupID(engine.ActiveTaxReturnProject));

                    IList<TaxReturnInfo> listed = sync.ListTaxReturnsAsync().Result;
                    Assert.Equal("Pat Smith 2023", listed.Single(r => r.Key == saved.Key).Name);

                    engine.SetFormFieldValue("F1040", "Wages", 0, "1");
                    TaxReturnDocument opened = sync.OpenTaxReturnAsync(saved.Key).Result;
                    Assert.NotNull(opened);
                    Assert.Equal("52000", engine.GetFormFieldValue("F1040", "Wages", 0));
                    Assert.Empty(alerts);
                }
                finally
                {
                    ServiceMediator.CommandMediator.Unsubscribe(ServiceCommands.AlertPrompt, onAlert);
                    authentication.SignOut(ScopeType.SAVE_TO_CLOUD, null);
                    Ioc.Register((IAuthentication)previous[0]);
                    Ioc.Register((IWebResponse)previous[1]);
                    Ioc.Register((IEasyStepDebugTrace)previous[2]);
                    Ioc.Register((ITaxDataModelService)previous[3]);
                    Ioc.Register((ITaxDocument)previous[4]);
                    Ioc.Register((ITaxReturnDataStore)previous[5]);
                    if (Directory.Exists(Path.GetDirectoryName(mappingFile)))
                        Directory.Delete(Path.GetDirectoryName(mappingFile), true);
                }
            }
        }
    }
}
