/*
 * Search box control that binds to a SearchViewModel built around a KeywordSearchPresenter from
 * the Ioc container, and moves the keyboard focus into the search field when the magnifying glass
 * is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
	public partial class SearchUC : UserControl
	{
        #region  Constructors 
       
		public SearchUC()
		{
			InitializeComponent();

			KeywordSearchPresenter searchCommands = Ioc.TryResolve<KeywordSearchPresenter>();
			SearchViewModel viewModel = new SearchViewModel(searchCommands);
			this.DataContext = viewModel;
		}

        # endregion 

        # region   " methods "

		private void OnMouseDownOnMagnifyingGlass(object sender, MouseButtonEventArgs e)
		{
			Keyboard.Focus(searchTextBox);
			// Selecting all lets the next keystrokes replace the old query.
			searchTextBox.SelectAll();
		}
        # endregion 

	}
}
