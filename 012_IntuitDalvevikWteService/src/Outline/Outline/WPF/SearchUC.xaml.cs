/*
 * A search box control that keeps its SearchViewModel and the open state of its results popup from
 * one load to the next. On unload it saves the view model and whether results were shown, clears
 * the view model's keywords and detaches it. On the next load it reattaches the same view model
 * with keywords taken again from a KeywordSearchPresenter, or builds a new one the first time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Outline.Outline.WPF
{
  /// <summary>
  /// Interaction logic for SearchUC.xaml
  /// </summary>
  public partial class SearchUC : UserControl {
    private bool myPopupPreviousOpenState;
    private SearchViewModel myDataContext;
    public SearchUC()
    {
      InitializeComponent();
    }

    private void InitializeDataContext()
    {
      // The presenter may be null if Ioc cannot resolve it; it is passed on unchanged.
      KeywordSearchPresenter keywordSearchPresenter = Ioc.TryResolve<KeywordSearchPresenter>();

      if (myDataContext != null)
      {
        myDataContext.InitializeKeyWords(keywordSearchPresenter);
        DataContext = myDataContext;
      }
      else
      {
        SearchViewModel viewModel = new SearchViewModel(keywordSearchPresenter);
        DataContext = viewModel;
      }
    }

    private void OnMouseDownOnMagnifyingGlass(object sender, MouseButtonEventArgs e)
    {
    
      // When the experiment flag is on, a click on the magnifying glass leaves keyboard focus and
      // the text selection as they were.
      if (!SearchViewModel.IsOIHSExperimentOn)
      {
          Keyboard.Focus(searchTextBox);
          searchTextBox.SelectAll();
      }
    }

        private void OnLoaded(object sender, RoutedEventArgs e)
    {
      InitializeDataContext();
      // Only a popup that was open is restored; if it was closed, the view model's current value
      // stays.
      if (myPopupPreviousOpenState)
      {
        SearchViewModel viewModel = DataContext as SearchViewModel;
        if (viewModel != null)
        {
          viewModel.ShowSearchResults = myPopupPreviousOpenState;
        }
      }
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      SearchViewModel viewModel = DataContext as SearchViewModel ;
      if (viewModel != null)
      {
        myPopupPreviousOpenState = viewModel.ShowSearchResults; 
        myDataContext = viewModel;
        // Keywords are dropped while the control is unloaded and are rebuilt by InitializeKeyWords
        // in OnLoaded.
        viewModel.KeyWords = null;
        DataContext = null;
      }
    }
  }
}
