/*
 * Collapsible error panel bound to a view model built from the given tax forms. The view model
 * never touches the control: it raises expand and collapse requests, the constructor turns these
 * into writes of the IsExpanded dependency property, and that property's change callback plays the
 * matching storyboard from the control's resources. Any other write to IsExpanded, such as a
 * binding, gets the same animation.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for FormErrorView.xaml
    /// </summary>
    public partial class FormErrorView : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// Defaults to false, so a new panel plays no storyboard until the value first changes.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            "IsExpanded",
            typeof(bool),
            typeof(UserControl),
            new UIPropertyMetadata(false, OnIsExpandedChanged));

        #endregion

        #region Constructor(s)

        public FormErrorView(TaxForms taxForms)
        {
            InitializeComponent();

            ViewModel = new FormErrorViewModel(taxForms);
            this.DataContext = ViewModel;

            // Asking to expand twice in a row animates once, because WPF skips the change callback
            // when the new value equals the old one.
            ViewModel.RequestExpand += (a, b) => { this.IsExpanded = true; };
            ViewModel.RequestCollapse += (a, b) => { this.IsExpanded = false; };
        }

        #endregion

        #region Public methods

        public FormErrorViewModel ViewModel { get; set; }

        public Boolean IsExpanded
        {
            get { return (Boolean)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        #endregion

        #region Private methods

        static private void OnIsExpandedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {           
            UserControl ErrorView = target as UserControl;
            if ((Boolean)e.NewValue == true)
            {
                // TryFindResource returns null instead of throwing when the key is missing, so the
                // panel then simply stays unanimated.
                Storyboard s = ErrorView.TryFindResource("Expand_ErrorView") as Storyboard;
                if (s != null)
                {
                    ErrorView.BeginStoryboard(s);
                }                
            }
            else
            {
                Storyboard s = ErrorView.TryFindResource("Collapse_ErrorView") as Storyboard;
                if (s != null)
                {
                    ErrorView.BeginStoryboard(s);
                }                    
            }                        
        }

        #endregion
    }
}
