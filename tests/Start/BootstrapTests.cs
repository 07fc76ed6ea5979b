/*
 * Starts the whole product the way the executable does and checks the wiring it leaves behind:
 * services in the Ioc container, the shipped configuration, edition and product settings, and two
 * shell commands. AskingViewModel raises an alert through the use-case command mediator, so the
 * automation script rather than a user supplies the answer. ShownDialog returns OK from ShowModal,
 * so the dialog command can be observed without opening a window.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Start;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.ProcessStart;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel.EasyStep;
using Intuit.Dalvevik.Wte.UseCase;
using Xunit;

namespace Tests.Start
{
    [Collection("ConfigManager")]
    public class BootstrapTests
    {
        private class AskingViewModel
        {
            public DialogResult Answer;

            public ICommand Ask
            {
                get
                {
                    // Each read of Ask builds a new RelayCommand. Running it publishes AlertPrompt
                    // and keeps the Result of the returned AlertEventArgs in Answer.
                    return new RelayCommand(() =>
                    {
                        var alert = new AlertEventArgs("Save the return?", MessageBoxButtons.YesNo);
                        Answer = ((AlertEventArgs)UseCaseMeditor.CommandMediator.Publish(Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt, this, alert)).Result;
                    });
                }
            }
        }

        private class ShownDialog : IDialogPrompt
        {
            /// <summary>
            /// The dialog command's result is this value, which the last assertion expects back.
            /// </summary>
            public object ShowModal() { return DialogResult.OK; }
            public object Parent { get; set; }
            public void ShowModeless() { }
            public void CloseModeless() { }
            public object NativeElement { get { return null; } }
        }

        // The start reads the shipped settings, registers the real services and answers the
        // shell's commands: an alert from a scripted answer, a dialog by showing it.
        [Fact]
        public void StartRegistersServicesReadsSettingsAndHandlesShellCommands()
        {
            // Start takes the folder that holds the Config directory; the shipped MetaConfig.xml
            // is read again from there below.
            Bootstrap.Start(AppDomain.CurrentDomain.BaseDirectory);

            Assert.IsType<ProcessStart>(Ioc.Resolve<IProcessStart>());
            // Other tests swap the process-wide configuration: read the shipped one again.
            BaseConfigurationManager.TestOnlyResetInstance();
            BaseConfigurationManager.MetaConfiguration = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "MetaConfig.xml"));
            Assert.NotNull(ConfigManager.GetConfiguration("WntaPreferences"));
            Assert.IsType<TaxReturnSyncService>(Ioc.Resolve<ITaxReturnSync>());
            // The sync mapping file is expected under the user's local application data folder.
            // GetFullPath normalizes the provider's path before comparing.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TaxReturnSyncMapping.xml"),
                Path.GetFullPath(new TaxReturnSyncMappingProvider().TaxReturnSyncMappingFile));
            // The shipped edition is the entitled one; the cloud backup is offered for 1040 returns,
            // such as the new return of the start's engine stand-in.
            Assert.Equal(VariantConst.EditionNames.Basic, Ioc.Resolve<IEntitlementService>().EntitledEdition);
            Assert.Equal("Basic", Ioc.Resolve<IProductConfigurationService>().GetProductConfigProperties().productSKU);
            // The flag comes back as the string "TRUE", not as a bool.
            Assert.Equal("TRUE", TaxReturnSyncActions.IsBackupToCloudEnabled());

            string script = Path.Combine(Path.GetTempPath(), "start-script-" + Guid.NewGuid() + ".xml");
            // The script binds the command named Ask to an alert answered No, so the prompt is
            // answered from the script.
            File.WriteAllText(script, "<Script><Command Binding=\"Ask\"><Alert Result=\"No\" /></Command></Script>");
            Bootstrap.Automation.LoadScriptFromFile(script);
            var viewModel = new AskingViewModel();
            // ExecuteCommand runs the scripted command on the view model. Answer ends up No
            // because the alert was answered by the script's Alert element.
            Bootstrap.Automation.ExecuteCommand(viewModel);
            Assert.Equal(DialogResult.No, viewModel.Answer);

            // Publishing DialogPrompt with a dialog returns what that dialog's ShowModal returned.
            Assert.Equal(DialogResult.OK, ServiceMediator.CommandMediator.Publish(ServiceCommands.DialogPrompt, new ShownDialog(), EventArgs.Empty));
        }
    }
}
