/*
 * Window that creates its own view model, makes it the data context for bindings, and closes
 * itself when the view model raises its close event.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
    using System.Windows;

    /// <summary>
    /// Interaction logic for DebugMenuPromptUserView.xaml
    /// </summary>
    public partial class DebugMenuPromptUserView : Window
    {
        public DebugMenuPromptUserView()
        {
            InitializeComponent();

            var vm = new DebugMenuPromptUserViewModel();
            DataContext = vm;
            vm.CloseDebugMenuPromptUserView += vm_CloseDebugMenuPromptUserView;
        }

        /// <summary>
        /// Runs on the view model's close request; Close() here does not set DialogResult.
        /// </summary>
        void vm_CloseDebugMenuPromptUserView(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
