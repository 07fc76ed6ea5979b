/*
 * Backs the debug browser window. It wraps an IntelligentBrowser, shows a copy of SafeURLFilter's
 * whitelist and appends every URLFilterEvent to FilterLogs. Start subscribes to the event and
 * Release unsubscribes, so the two calls must be paired or the handler stays subscribed after the
 * window is gone. Commands let the user navigate, add a pattern, restore the configured list or
 * switch filtering on and off. Each of these edits SafeURLFilter's shared static state and then
 * refreshes the displayed copy.
 */
namespace Intuit.Dalvevik.Wte.Service.Security.ViewModel
{
    using System.Windows;
    using System.Windows.Input;
    using System.Collections.ObjectModel;
    using Intuit.Dalvevik.Wte.Service.Outline;
    using Intuit.Dalvevik.Wte.Service.Security;
    using Intuit.Dalvevik.Map.UI.WinForm;
    using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
    using System;
    using Intuit.Dalvevik.Map;
    using System.Windows.Controls;
    using Intuit.Dalvevik.Map.ViewModel;
    using Intuit.Dalvevik.Map.Mediator;

    /// <summary>
    /// ViewModel for intelligent browser
    /// </summary>
    internal class DebugWebBrowserViewModel : ViewModelBase
    {
        /// <summary>
        /// Item source for WhiteList
        /// </summary>
        private ObservableCollection<string> myWhiteList;

        /// <summary>
        /// Item source for filter logs
        /// </summary>
        private ObservableCollection<URLFilterEventArgs> myFilterLogs;

        /// <summary>
        /// intelligent browser
        /// </summary>
        private IntelligentBrowser myIntelligentBrowser;


        /// <summary>
        /// Gets or sets WhiteList
        /// </summary>
        public ObservableCollection<string> WhiteList
        {
            get
            {
                return myWhiteList;
            }

            set
            {
                myWhiteList = value;
                OnPropertyChanged("WhiteList");
            }
        }

        /// <summary>
        /// Gets or sets FilterLogs
        /// </summary>
        public ObservableCollection<URLFilterEventArgs> FilterLogs
        {
            get
            {
                return myFilterLogs;
            }

            set
            {
                myFilterLogs = value;
                OnPropertyChanged("FilterLogs");
            }
        }

        /// <summary>
        /// Initializes a new instance of the DebugWebBrowserViewModel class.
        /// </summary>
        /// <param name="control">the browser to drive</param>
        public DebugWebBrowserViewModel(IntelligentBrowser control)
        {
            myIntelligentBrowser = control;
            myIntelligentBrowser.EnableSafeMode();
            myUrlText = string.Empty;
            myUrlPatternText = string.Empty;
            myFilterLogs = new ObservableCollection<URLFilterEventArgs>();
            // Takes an initial snapshot of the static whitelist. The snapshot is not refreshed
            // automatically when SafeURLFilter is changed elsewhere.
            RefeshWhiteList();
        }

        public void Start()
        {
            // Filter publishes for allowed and blocked URLs alike, so every decision made while
            // subscribed is logged.
            EventMediator.Subscribe(EasyStepDebugTransactions.URLFilterEvent, URLFilterEventHandler);
        }

        public void Release()
        {
            EventMediator.Unsubscribe(EasyStepDebugTransactions.URLFilterEvent, URLFilterEventHandler);
        }

        private void URLFilterEventHandler(object sender, EventArgs args)
        {
            // Events carrying any other argument type are ignored.
            URLFilterEventArgs urlFilterEventArgs = args as URLFilterEventArgs;
            if (urlFilterEventArgs == null)
            {
                return;
            }

            // Entries are appended in the order Filter publishes them and are never removed by
            // this class.
            myFilterLogs.Add(urlFilterEventArgs);
        }

        private void RefeshWhiteList()
        {
            // A new collection is assigned through the setter so that bindings receive a WhiteList
            // change notification. Editing the old collection in place would not raise it.
            ObservableCollection<string> whiteList = new ObservableCollection<string>();
            foreach (string domain in SafeURLFilter.UrlWhiteList)
            {
                whiteList.Add(domain);
            }

            WhiteList = whiteList;
        }

        #region URL bar
        /// <summary>
        /// store value of UrlText
        /// </summary>
        private string myUrlText;

        /// <summary>
        /// Store navigate command
        /// </summary>
        private RelayCommand myNavigateCommand;

        /// <summary>
        /// Gets or sets UrlText
        /// </summary>
        public string UrlText
        {
            get
            {
                return myUrlText;
            }

            set
            {
                myUrlText = value;
                OnPropertyChanged("UrlText");
            }
        }

        /// <summary>
        /// Gets NavigateCommand
        /// </summary>
        public ICommand NavigateCommand
        {
            get
            {
                if (myNavigateCommand == null)
                {
                    // The command is created on first access and reused. CanExecuteNavigate always
                    // returns true, so the command is always enabled.
                    this.myNavigateCommand = new RelayCommand(

                         () =>
                         {
                             ExecuteNavigate();
                         },

                         () =>
                         {
                             return CanExecuteNavigate();
                         });
                }
                return this.myNavigateCommand;
            }
        }

        private bool CanExecuteNavigate()
        {
            return true;
        }

        private void ExecuteNavigate()
        {
            // Empty text is ignored, and any other text is handed to the browser without being
            // checked here.
            if (!string.IsNullOrEmpty(UrlText))
            {
                myIntelligentBrowser.Navigate(UrlText);
            }
        }
        #endregion URL bar

        #region URL pattern manage region

        /// <summary>
        /// store value of UrlPatternText
        /// </summary>
        private string myUrlPatternText;

        /// <summary>
        /// Store add URL command
        /// </summary>
        private RelayCommand myAddUrlCommand;

        /// <summary>
        /// Store jump to restore default whitelist command
        /// </summary>
        private RelayCommand myRestoreDefaultWhiteListCommand;

        /// <summary>
        /// Gets or sets UrlPatternText
        /// </summary>
        public string UrlPatternText
        {
            get
            {
                return myUrlPatternText;
            }

            set
            {
                myUrlPatternText = value;
                OnPropertyChanged("UrlPatternText");
            }
        }

        /// <summary>
        /// Gets AddUrlCommand
        /// </summary>
        public ICommand AddUrlCommand
        {
            get
            {
                if (myAddUrlCommand == null)
                {
                    this.myAddUrlCommand = new RelayCommand(

                         () =>
                         {
                             ExecuteAddUrl();
                         },

                         () =>
                         {
                             return CanExecuteAddUrl();
                         });
                }
                return this.myAddUrlCommand;
            }
        }

        private bool CanExecuteAddUrl()
        {
            return true;
        }

        private void ExecuteAddUrl()
        {
            if (!string.IsNullOrEmpty(UrlPatternText))
            {
                // AddWhiteListedDomain returns false for a case-insensitive duplicate, and the
                // displayed list is then left as it is. The text is added exactly as typed and is
                // treated as a regular expression.
                if (SafeURLFilter.AddWhiteListedDomain(UrlPatternText))
                {
                    RefeshWhiteList();
                }
            }
        }

        /// <summary>
        /// Gets RestoreDefaultWhiteListCommand
        /// </summary>
        public ICommand RestoreDefaultWhiteListCommand
        {
            get
            {
                if (myRestoreDefaultWhiteListCommand == null)
                {
                    this.myRestoreDefaultWhiteListCommand = new RelayCommand(

                         () =>
                         {
                             ExecuteRestoreDefaultWhiteList();
                         },

                         () =>
                         {
                             return CanExecuteRestoreDefaultWhiteList();
                         });
                }
                return this.myRestoreDefaultWhiteListCommand;
            }
        }

        private bool CanExecuteRestoreDefaultWhiteList()
        {
            return true;
        }

        private void ExecuteRestoreDefaultWhiteList()
        {
            // BuildWhitelist clears the list first, dropping patterns added through AddUrlCommand,
            // and then reloads the configured entries.
            SafeURLFilter.BuildWhitelist();
            RefeshWhiteList();
        }

        /// <summary>
        /// Gets or sets IsUrlFilterEnabled
        /// </summary>
        public bool IsUrlFilterEnabled
        {
            get
            {
                // Reads the static flag directly, so it reflects changes made by other code. No
                // notification is raised for those changes.
                return !SafeURLFilter.IsURLWhiteListingDisabled;
            }

            set
            {
                if (value)
                {
                    // The browser's filter is set before the flag changes. The flag's setter
                    // rebuilds the whitelist, which also discards patterns the user added.
                    myIntelligentBrowser.SetUrlFilter(new Predicate<string>(SafeURLFilter.Filter));
                    SafeURLFilter.IsURLWhiteListingDisabled = false;
                }
                else
                {
                    // Null removes the browser's filter. The static flag also makes Filter return
                    // true for every URL wherever it is called.
                    myIntelligentBrowser.SetUrlFilter(null);
                    SafeURLFilter.IsURLWhiteListingDisabled = true;
                }

                // Picks up the list that the flag setter has just rebuilt.
                RefeshWhiteList();
                OnPropertyChanged("IsUrlFilterEnabled");
            }
        }
        #endregion URL pattern manage region
    }
}
