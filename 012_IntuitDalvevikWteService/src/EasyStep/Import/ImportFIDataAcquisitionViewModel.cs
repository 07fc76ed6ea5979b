using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import;
using Forms = System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// The sign-in screen of an institution's import: the institution's logo, the identification
    /// fields that the engine's data acquisition context asks for, and its help and explanation.
    /// An FDP import signs in elsewhere and shows neither.
    /// </summary>
    public class ImportFIDataAcquisitionViewModel : CommandViewModelBase
    {
        private readonly ImportDataAcquisitionViewModel myAcquisition;
        private readonly string myLogo;
        private readonly List<TextBox> myFields = new List<TextBox>();

        public ImportFIDataAcquisitionViewModel(bool isW2)
        {
            IsW2 = isW2;
            IImportService importService = Ioc.Resolve<IImportService>();
            isFDPImport = importService.ImportContext.IsFDPImport;
            if (!isFDPImport)
            {
                myAcquisition = new ImportDataAcquisitionViewModel();
                myLogo = myAcquisition.Logo;
                // The institution's own logo, fetched into the import folder, wins over the context's.
                ImportDataAquisistionInfo screenData = importService.GetDataAquisistionScreenData();
                if (screenData != null && !string.IsNullOrEmpty(screenData.Logo))
                {
                    ImportWebRequestHelper.RefreshLogo(screenData);
                    myLogo = screenData.Logo;
                }
            }
        }

        public ImportFIDataAcquisitionViewModel(ViewExecutionContext env, bool isW2)
            : base(env)
        {
            IsW2 = isW2;
        }

        public bool IsW2 { get; private set; }

        public bool isFDPImport { get; private set; }

        /// <summary>The logo, the title, one masked box per identification field and the Continue button.</summary>
        public void BuildScreen(StackPanel section)
        {
            try
            {
                BitmapImage logo = new BitmapImage(new System.Uri(myLogo));
                section.Children.Add(new Image() { Source = logo, Width = logo.Width, Height = logo.Height, HorizontalAlignment = HorizontalAlignment.Left });
            }
            catch (System.SystemException)
            {
                // A missing or bad logo leaves the screen without one.
            }

            section.Children.Add(new TextBlock(new Run(myAcquisition.Title)) { FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            foreach (ImportDataAcquisitionViewModel.Identifaction id in myAcquisition.IdFields)
            {
                section.Children.Add(new TextBlock(new Run(id.FieldPrompt)) { Margin = new Thickness(0, 8, 0, 0) });
                TextBox field = new TextBox() { Width = 120, HorizontalAlignment = HorizontalAlignment.Left };
                // Fields whose TextVisible is false are masked as password input.
                MaskBehavior.SetMask(field, new MaskBehavior.Behavior() { type = id.FieldType, passwordProtected = !id.TextVisible });
                myFields.Add(field);
                section.Children.Add(field);
            }

            Button done = new Button() { Content = "Continue", MinWidth = 75, Margin = new Thickness(0, 10, 0, 0), HorizontalAlignment = HorizontalAlignment.Left };
            done.Click += (sender, e) => Done();
            section.Children.Add(done);
        }

        public void BuildHelpAndExplanationSection(StackPanel section)
        {
            section.Children.Add(BuildText(myAcquisition.Explanatory));
            section.Children.Add(BuildText(myAcquisition.HelpText));
        }

        /// <summary>
        /// A text holding exactly one '~' shows the link text (UrlText, opening Url) in its place.
        /// </summary>
        private TextBlock BuildText(string text)
        {
            TextBlock textBlock = new TextBlock() { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) };
            text = text ?? string.Empty;
            string[] parts = text.Split('~');
            if (parts.Length == 2)
            {
                Hyperlink link = new Hyperlink(new Run(myAcquisition.UrlText));
                BindingOperations.SetBinding(link, Hyperlink.CommandProperty, new Binding() { Path = new PropertyPath("HyperlinkCommand"), Mode = BindingMode.OneTime });
                link.CommandParameter = BindHelper.GetParameter("HyperToUrl", myAcquisition.Url);
                textBlock.Inlines.Add(new Run(parts[0]));
                textBlock.Inlines.Add(link);
                textBlock.Inlines.Add(new Run(parts[1]));
            }
            else
            {
                textBlock.Inlines.Add(new Run(text));
            }
            return textBlock;
        }

        /// <summary>
        /// Every field is required: one empty entry shows the alert and saves nothing. Otherwise the
        /// entries go to the engine in field order before the Done action runs.
        /// </summary>
        private void Done()
        {
            List<string> entries = new List<string>();
            foreach (TextBox field in myFields)
            {
                string text = MaskBehavior.GetMask(field).text;
                if (string.IsNullOrEmpty(text))
                {
                    Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this,
                        new AlertEventArgs("Please enter required data and try again!", Forms::MessageBoxButtons.OK));
                    return;
                }
                entries.Add(text);
            }

            if (entries.Count > 0)
            {
                myAcquisition.SetIdenificationFields(entries);
            }
            ActionCommand.Execute("kEPRC_Done");
        }
    }
}
