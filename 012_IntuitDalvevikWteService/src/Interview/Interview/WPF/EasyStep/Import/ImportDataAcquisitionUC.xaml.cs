/*
 * Builds an import screen in code from ImportDataAcquisitionViewModel: a logo, explanation and
 * help text with an optional embedded link, and a grid of masked entry fields, one per
 * identification field. On Done it collects each field's masked text in grid order, shows an alert
 * and stops if any is empty, and otherwise hands the values to the view model and runs its done
 * action.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Media.Imaging;

    using Intuit.Dalvevik.Map.ViewModel;
    using Intuit.Dalvevik.Wte.Kernel;
    using Forms = System.Windows.Forms;

    /// <summary>
    /// Interaction logic for ImportDataAcquisitionUC.xaml
    /// </summary>
    public partial class ImportDataAcquisitionUC : UserControl
    {
        private ImportDataAcquisitionViewModel vm = new ImportDataAcquisitionViewModel();
        public ImportDataAcquisitionUC()
        {
            this.InitializeComponent();
            // The link bindings have no Source, so they resolve HyperlinkCommand through this
            // DataContext.
            this.DataContext = this.vm;
            this.BuildLogoSection();
            this.BuildExplanationSection();
            this.BuildHelpSection();
            this.BuildIdentificationSection();
        }

        private void BuildLogoSection()
        {
            try
            {
                // Exceptions derived from SystemException, such as a malformed URI, are swallowed
                // so the screen shows without a logo.
                var uri = new System.Uri(this.vm.Logo);
                var logo = new System.Windows.Media.Imaging.BitmapImage(uri);
                var image = new Image();
                image.Width = logo.Width;
                image.Height = logo.Height;
                image.Source = logo;
                image.HorizontalAlignment = HorizontalAlignment.Left;
                this.logoSection.Children.Add(image);
            }
            catch (System.SystemException)
            {
            }
        }

        private void BuildExplanationSection()
        {
            this.BuildTextBlock(this.explanatorySection, this.vm.Explanatory);
        }

        private void BuildHelpSection()
        {
            this.BuildTextBlock(this.helpSection, this.vm.HelpText);
        }

        private void BuildTextBlock(TextBlock Parent, string prompt)
        {
            // A tilde marks where the link goes. Example: "See ~ for details" shows "See ", the
            // link with vm.UrlText, then " for details". No tilde, or more than one, shows the
            // prompt as plain text with tildes included.
            string[] parts = prompt.Split('~');
            if (parts != null && parts.Count() == 2)
            {

                var txtBlock = new TextBlock();
                txtBlock.Inlines.Add(new Run(parts[0]));
                var hyper = new Hyperlink();
                // Both sections link to the same vm.Url.
                this.BindLinkAction(hyper, this.vm.Url);
                hyper.Inlines.Add(new Run(this.vm.UrlText));
                txtBlock.Inlines.Add(hyper);
                txtBlock.Inlines.Add(new Run(parts[1]));
                Parent.Inlines.Add(txtBlock);
            }
            else
            {
                var txtBlock = new TextBlock();
                txtBlock.Inlines.Add(new Run(prompt));
                Parent.Inlines.Add(txtBlock);
            }
        }

        private void BindLinkAction(Hyperlink hyper, string url)
        {
            var binding = new Binding() { Path = new PropertyPath("HyperlinkCommand"), Mode = BindingMode.OneTime };                    // Add Commands
            BindingOperations.SetBinding(hyper, Hyperlink.CommandProperty, binding);
            // Packs the HyperToUrl type with the address into the single command parameter.
            var parameter = ViewModel.BindHelper.GetParameter("HyperToUrl", url);
            hyper.SetValue(Hyperlink.CommandParameterProperty, parameter);
        }


        private void BuildIdentificationSection()
        {
            int cnt = 0;
            // Grid row cnt holds the prompt in column 0 and its entry box in column 1, one row per
            // field in IdFields order.
            foreach (var id in this.vm.IdFields)
            {
                var row = new RowDefinition();
                row.Height = GridLength.Auto;
                this.identificationSection.RowDefinitions.Add(row);

                // prompt
                var prompt = new TextBlock();
                prompt.Inlines.Add(new Run(id.FieldPrompt));
                Grid.SetColumn(prompt, 0);
                Grid.SetRow(prompt, cnt);

                //data field
                var field = new TextBox();
                var behavior = new MaskBehavior.Behavior();
                behavior.type = id.FieldType;
                // Fields not marked TextVisible are masked as passwords.
                behavior.passwordProtected = !id.TextVisible;
                MaskBehavior.SetMask(field, behavior);
                field.Width = 120;
                field.Margin = new Thickness(10, 0, 0, 0);
                
                
                
                Grid.SetColumn(field, 1);
                Grid.SetRow(field, cnt);
                

                this.identificationSection.Children.Add(prompt);
                this.identificationSection.Children.Add(field);
                cnt++;

            }
        }

        private void Done_Click(object sender, RoutedEventArgs e)
        {
            bool requiredEmpty = false;
            List<string> userEntries = new List<string>();
            // Boxes are read in the order they were added, so userEntries lines up with IdFields;
            // prompts are skipped by the TextBox cast.
            for (int i = 0; i < identificationSection.Children.Count; ++i)
            {
                var box = identificationSection.Children[i] as TextBox;
                if (box != null)
                {
                    var behavior = MaskBehavior.GetMask(box) as MaskBehavior.Behavior;
                    
                    // The value comes from the mask behavior's text, not the TextBox's own Text.
                    userEntries.Add(behavior.text);
                    
                    // Every field is required; the loop still finishes so all entries are
                    // gathered.
                    if (behavior.text.Length == 0)
                    {
                        requiredEmpty = true;
                    }
                    
                }
                
            }

            if (requiredEmpty)
            {
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this,
                    new Intuit.Dalvevik.Map.UI.AlertEventArgs("Please enter required data and try again!", Forms::MessageBoxButtons.OK));
               return;
               
            }

            // The entries are handed over first, then the done action runs.
            vm.SetIdenificationFields(userEntries);
            vm.ActionCommand.Execute("kEPRC_Done");
            
        }
    }
}
