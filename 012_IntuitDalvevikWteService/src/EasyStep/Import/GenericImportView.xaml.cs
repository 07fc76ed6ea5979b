/*
 * Lets the user pick one file to import and hands its path to the view model for upload. If the
 * user is not signed in, a sign-in overlay is shown instead, and browsing resumes only when that
 * overlay unloads with the user signed in. The file filter comes from configuration and depends on
 * whether the import type is "Crypto". Files that are empty or over the size limit are not
 * uploaded, and each milestone publishes a metrics event.
 */
using Intuit.Dalvevik.Wte.Service.Analytics;
using Intuit.Dalvevik.Wte.Service.Analytics.Import;
using Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Import;
using Intuit.Dalvevik.Wte.Service.OII;
using Intuit.Dalvevik.Wte.Service.Overlay;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.Resources;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.UseCase;
namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// Interaction logic for GenericImportView.xaml
    /// </summary>
    public partial class GenericImportView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Serves as the DataContext and receives the chosen file path through UploadData.
        /// </summary>
        private GenericImportViewViewModel viewModel;
        /// <summary>
        /// The limit is in kilobytes, because it is compared with the byte length divided by
        /// byteToKb: 30 * 1024 KB is 30,720 KB.
        /// </summary>
        private const int maxFileSize = 30 * 1024;   // 30 MB is the max file size
        private const int byteToKb = 1024;

        public GenericImportView()
        {
            // The view model gets this callback so that its own trigger can start the browse flow
            // here.
            Action action = () => { BrowseFile(); };
            viewModel = new GenericImportViewViewModel(action);
            InitializeComponent();
            // Bindings resolve against the view model once the XAML is built.
            DataContext = viewModel;
        }
        public void BrowseFile()
        {
            // When signed out, the overlay is shown and the method returns without opening the
            // file dialog.
            if (!OIIHandler.IsUserSignedIn)
            {
                var overlayContent = new OIIUC()
                {
                    WorkflowText = string.Format("uploading your {0} form", ExtractFileDataUploadService.Instance.Context.importType),
                    OIITopicType = TopicType.FileMenu,
                    Workflow = ExtractFileDataUploadService.Instance.Context.importType,
                };
                var action = new UploadAndAutoFill() { Step = "OIIHome", Flow = ExtractFileDataUploadService.Instance.Context.importType };
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(action) { SendToSplunk = true });
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Publish(ServiceCommands.ShowOIIWindow, null, new ShowAppOverlayEventArgs { OverlayContent = overlayContent });

                // The browse flow continues in OverlayContent_Unloaded once the overlay closes.
                overlayContent.Unloaded += this.OverlayContent_Unloaded;
                return;
            }
            BrowseImportFile();
        }

        private void OverlayContent_Unloaded(object sender, RoutedEventArgs e)
        {
            // If the overlay closes while the user is still signed out, the import stops silently.
            if (OIIHandler.IsUserSignedIn)
            {
                var action = new UploadAndAutoFill() { Step = "OIILoggedIn", Flow = ExtractFileDataUploadService.Instance.Context.importType };
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(action) { SendToSplunk = true });
                BrowseImportFile();
            }
        }

        private void BrowseImportFile()
        {   
            IBaseConfiguration config = Intuit.Dalvevik.Map.ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            string constVal = "Intuit.Dalvevik.Wte.UseCase.TaxReturn.ImportScreenFileTransferExtension";
            string cryptoConstVal = "Intuit.Dalvevik.Wte.UseCase.TaxReturn.CryptoImportScreenFileTransferExtension";
            // A "Crypto" import reads the crypto filter key, and every other import type reads the
            // general key.
            bool isTaxImport = ExtractFileDataUploadService.Instance.Context.importType.Equals("Crypto");
            // If the key is missing, the filter is an empty string.
            string fileExtension = config.GetString(isTaxImport ? cryptoConstVal : constVal, string.Empty);           
            var oFD = new OpenFileDialog();
            oFD.Filter = fileExtension;
            oFD.Multiselect = false;
            // Set initial directory location
            oFD.InitialDirectory = Environment.SpecialFolder.Desktop.ToString();

            CommonDialogPromptProxy commonDialogPrompt = new CommonDialogPromptProxy(oFD);
            // The dialog is shown through the mediator, and its result is expected back as a
            // WinForms DialogResult.
            object commandResult = UseCaseMeditor.CommandMediator.Publish(Commands.DialogPrompt, commonDialogPrompt, new EventArgs());

            // A null result or any result other than OK, such as a cancel, ends the flow with no
            // event.
            if ((commandResult != null) && ((System.Windows.Forms.DialogResult)commandResult == System.Windows.Forms.DialogResult.OK))
            {
                var action = new UploadAndAutoFill() { Step = "FileSelected", Flow = ExtractFileDataUploadService.Instance.Context.importType };
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(action) { SendToSplunk = true });
                string filePath = oFD.FileName;
                long fileSize = new System.IO.FileInfo(filePath).Length;
                // A zero-byte file is neither uploaded nor alerted on.
                if (fileSize > 0)
                {
                    // Integer division truncates: 31,457,280 bytes gives 30,720 KB and passes,
                    // 31,458,303 bytes also gives 30,720 and passes, and 31,458,304 bytes gives
                    // 30,721 and is rejected.
                    if ((fileSize / byteToKb) <= maxFileSize)
                    {
                        viewModel.UploadData(filePath);
                    }
                    else
                    {
                        var actionExceeded = new UploadAndAutoFill() { Step = "FileSizeLimitExceeded", Flow = ExtractFileDataUploadService.Instance.Context.importType };
                        Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(actionExceeded) { SendToSplunk = true });
                        // The user gets a warning with only an OK button, and the file is not
                        // uploaded.
                        AlertEventArgs alertPromptEventArgsMaxFileSize = new AlertEventArgs(CS_Resource.Max_File_Size_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, alertPromptEventArgsMaxFileSize);
                    }
                }
            }
        }
    }
}
