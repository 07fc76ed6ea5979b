namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
    using System;
    using System.Windows;

    /// <summary>
    /// Interaction unique to the biz forms
    /// </summary>
    public partial class GoToLineWindow : Window
    {
        #region Member attributes and properties
        
        GoToLineViewModel myViewModel;
        IFormInteractionModel myInteractionModel;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a GoToLineWindow and adds the line descriptors associated with the current form to the list box
        /// </summary>
        /// <param name="interactionModel"></param>
        public GoToLineWindow(string formAddress, IFormInteractionModel interactionModel) : base()
        {
            this.InitializeComponent();
            
            this.myInteractionModel = interactionModel;
            // The view model uses the form address and the interaction model to list the line
            // descriptors of that form.
            this.myViewModel = new GoToLineViewModel(formAddress, this.myInteractionModel);
            this.DataContext = this.myViewModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the index of the field that is either selected or the empty field
        /// </summary>
        public Int32 SelectedFieldIndex
        {
            get 
            {
                // This returns 0 when nothing is selected or the selection is not a
                // FieldDescriptor, so 0 also stands for no selection.
                FieldDescriptor element = this.myFieldList.SelectedItem as FieldDescriptor;
                if (element != null)
                {
                    return element.FieldIndex;
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        #region Event Handlers

        private void myOkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult makes ShowDialog return true, so callers can then read
            // SelectedFieldIndex.
            this.DialogResult = true;
            Close();
        }

        #endregion
    }
}
