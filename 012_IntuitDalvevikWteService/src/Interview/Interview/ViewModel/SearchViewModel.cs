/*
 * Backs a keyword search box in the interview. It exposes the presenter's keywords as
 * AutoSearchItem wrappers for text matching, and its search command maps the chosen text back to
 * an outline item and asks the presenter to go there. The presenter-less constructor fills the
 * list with placeholder letters, and searches run only once a KeywordSearchPresenter has been
 * supplied. When the presenter reports it cannot search, the user is asked first. A text with no
 * matching item opens a failed search dialog, whose feedback action goes through the
 * InterviewPresenter.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// Adapts a SearchItem to ITextSearch by matching on its Description; SearchItem must be set
    /// before SearchText is read.
    /// </summary>
    public class AutoSearchItem : ITextSearch
    {
        public SearchItem SearchItem {get; set;}
        public string SearchText
        {
            get
            {
                return SearchItem.Description;
            }
        }
    }
    // Summary:
    //     Search text
    public class SearchViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Source of keywords and navigation. It stays null with the default constructor or a null
        /// argument, which leaves ExecuteSearch doing nothing but logging.
        /// </summary>
        private KeywordSearchPresenter mySearchPresenter;
        private Visibility mySearchVisibility;
        private ObservableCollection<AutoSearchItem> myKeyWords;
        private RelayCommand<string> mySearchCommand;
        private bool myShowSearchResults;
        #endregion

        #region Constructors
        /// <summary>
        /// default constructor.
        /// </summary>
        public SearchViewModel() 
        {
            // No presenter exists here, so the search box shows placeholder keywords only.
            SetDefaults();


        }//SearchViewModel
        public SearchViewModel(KeywordSearchPresenter searchPresenter)
        {
            // A null presenter leaves visibility at its default and KeyWords null.
            if (searchPresenter == null)
                return;

            mySearchPresenter = searchPresenter;
            // Visibility follows the InterviewPresenter's EnableSearch when one is registered;
            // without one, the search box is shown.
            InterviewPresenter _InterviewPresenter = Ioc.TryResolve<InterviewPresenter>();
            if ( _InterviewPresenter != null)
            {
                if ( _InterviewPresenter.EnableSearch )
                {
                    this.SearchVisibility = Visibility.Visible;
                }
                else
                {
                    this.SearchVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                SearchVisibility = Visibility.Visible;
            }
            InitializeKeyWords(searchPresenter);
        }
        #endregion

        /// <summary>
        /// Takes the keywords of the presenter; a search box that comes back on screen keeps its
        /// view model and gets them again here.
        /// </summary>
        public void InitializeKeyWords(KeywordSearchPresenter searchPresenter)
        {
            // Null is ignored, leaving the current presenter and keywords in place.
            if (searchPresenter == null)
            {
                return;
            }

            mySearchPresenter = searchPresenter;
            // A fresh collection is built and assigned as a whole, so bindings get one KeyWords
            // change notification rather than one per item.
            ObservableCollection<AutoSearchItem> keywords = new ObservableCollection<AutoSearchItem>();
            foreach (SearchItem keyword in searchPresenter.KeywordList)
            {
                AutoSearchItem searchItem = new AutoSearchItem { SearchItem = keyword };
                keywords.Add(searchItem);
            }
            KeyWords =  keywords;
        }


        #region Methods
        /// <summary>
        /// Set default values
        /// </summary>
        private void SetDefaults()
        {
            ObservableCollection<AutoSearchItem> keyWordsList = new ObservableCollection<AutoSearchItem>();
            // Makes 1000 entries cycling through the letters A to Z: i = 0 gives "A", i = 25 gives
            // "Z", and i = 26 wraps back to "A".
            for (int i = 0; i < 1000; i++)
            {
                int letterOffset = i % 26;
                string Name = char.ToString((char)('A' + letterOffset));
               SearchItem _SearchItem = new SearchItem { Description = Name, Item = new OutlineItem()};
               AutoSearchItem searchItem = new AutoSearchItem { SearchItem = _SearchItem };

                keyWordsList.Add(searchItem);
            }
            KeyWords = keyWordsList;
        }//SetDefaults
        #endregion

        #region Properties

        /// <summary>
        /// Search visibility
        /// </summary>
        public Visibility SearchVisibility
        {
            get
            {
                return this.mySearchVisibility;
            }
            set
            {
                this.mySearchVisibility = value;
                this.OnPropertyChanged("SearchVisibility");
            }
        }//SearchVisibility

        /// <summary>Set while the help search experiment is on: the search box then keeps its focus rules.</summary>
        public static bool IsOIHSExperimentOn { get; set; }

        /// <summary>Whether the list of search results is open.</summary>
        public bool ShowSearchResults
        {
            get
            {
                return myShowSearchResults;
            }
            set
            {
                myShowSearchResults = value;
                OnPropertyChanged("ShowSearchResults");
            }
        }

        public ObservableCollection<AutoSearchItem> KeyWords
        {
            get
            {
                return this.myKeyWords;
            }
            set
            {
                this.myKeyWords = value;
                this.OnPropertyChanged("KeyWords");
            }
        }
        #endregion

        #region Command Properties


        public ICommand SearchCommand
        {
            get
            {
                if (mySearchCommand == null)
                {
                    // Created on first read and reused afterwards; the command parameter is the
                    // text the user chose or typed.
                    mySearchCommand = new RelayCommand<string>(o => ExecuteSearch(o));

                }
                return mySearchCommand;
            }
        }
        #endregion


        #region Private

        /// <summary>
        /// Handles the execution of search command
        /// </summary>
        /// <param name="param"></param>
        private void ExecuteSearch(string param)
        {
            if (Logger.Instance().IsTraceEnabled()) Logger.Instance().Trace(string.Format("Search Command Parameter: {0}", param));

            if (mySearchPresenter != null)
            {
                GoToSearchItem(param);
            }
        }
        private void GoToSearchItem(string searchText)
        {
            //Ask the user if he wants to go with the default tax payes instead of state payers.
            bool proceed = true;
            // The prompt appears only when the presenter disallows search. The search still
            // proceeds unless the reply is an AlertEventArgs with result No, so a missing or
            // differently typed reply counts as yes.
            if ( !mySearchPresenter.CanSearch )
            {
                object result = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this, new AlertEventArgs( "This search feature isn’t available for state returns.\nIf you continue, we’ll take you back to your federal return.\n\nDo you want to continue?",
                          System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning));
                
                AlertEventArgs alertResult = result as AlertEventArgs;
                if (alertResult != null && alertResult.Result == System.Windows.Forms.DialogResult.No)
                {
                    proceed = false;
                }
            }

            if (proceed)
            {
                //unable to look up with item directly. Find the index first.
                int searchIndex = mySearchPresenter.KeywordList.FindIndex((SearchItem item) => item.Description.CompareTo(searchText) == 0);

                OutlineItem outlineItem = null;
                if (searchIndex >= 0)
                {
                    outlineItem = mySearchPresenter.KeywordList[searchIndex].Item;
                }
                // A missing keyword and a keyword without an outline item both end in the failed
                // search dialog.
                if (outlineItem != null)
                {
                    mySearchPresenter.GoToItem(outlineItem);
                }
                else
                {
                    //no go to
                    FailedSearchMessage failedSearch = new FailedSearchMessage();
                    IDialogPrompt dialog = new Map.UI.Wpf.WpfDialogPromptProxy(failedSearch);
                    // The feedback handler is attached before the dialog is published, so a
                    // feedback request from that dialog reaches failedSearch_ShowFeedback.
                    failedSearch.ShowFeedback += new EventHandler(failedSearch_ShowFeedback);
                    ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialog, new EventArgs());
                }
            }//if (proceed==true)
        }//GoToSearchItem

        private void failedSearch_ShowFeedback(object sender, EventArgs e)
        {
            // Nothing is sent when no InterviewPresenter is registered.
            InterviewPresenter interviewPresenter = Ioc.TryResolve<InterviewPresenter>();
            if (interviewPresenter != null)
            {
                interviewPresenter.SendKeywordFeedback();
            }
        }
        #endregion
    }
}//Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
