using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Startup
{
    /// <summary>
    /// The chalkboard tour over the main window: welcome, then the flags, the search box and the
    /// help-others button one after another; the analysis overlay stands alone. Each step tells the
    /// view which feature to leave uncovered; the last one (or Skip) hides the overlay.
    /// </summary>
    public class ChalkBoardViewModel : ViewModelBase
    {
        public const string Welcome = "Welcome";
        public const string Flags = "Flags";
        public const string Search = "Search";
        public const string HelpOthers = "HelpOthers";
        public const string Analysis = "Analysis";

        private static readonly string[] myTour = { Welcome, Flags, Search, HelpOthers };
        private string myOverlay;
        private RelayCommand myNextCommand;
        private RelayCommand myCloseCommand;

        public ChalkBoardViewModel(string overlayType)
        {
            myOverlay = overlayType == Analysis || Array.IndexOf(myTour, overlayType) >= 0 ? overlayType : Welcome;
            Logger.Instance().Info("ChalkBoardViewModel: showing the " + myOverlay + " overlay");
        }

        /// <summary>
        /// Raised with the overlay shown next.
        /// </summary>
        public event Action<string> NavigateToNextOverlay;

        public bool IsWelcomeOverlayVisible
        {
            get { return myOverlay == Welcome; }
        }

        public bool IsFlagsOverlayVisible
        {
            get { return myOverlay == Flags; }
        }

        public bool IsSearchOverlayVisible
        {
            get { return myOverlay == Search; }
        }

        public bool IsHelpOthersOverlayVisible
        {
            get { return myOverlay == HelpOthers; }
        }

        public bool IsAnalysisOverlayVisible
        {
            get { return myOverlay == Analysis; }
        }

        /// <summary>
        /// Start and Next: the tour's next step; after its last step the overlay is hidden.
        /// </summary>
        public ICommand NextCommand
        {
            get { return myNextCommand = myNextCommand ?? new RelayCommand(Next); }
        }

        /// <summary>
        /// Skip and Done.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return myCloseCommand = myCloseCommand ?? new RelayCommand(Close); }
        }

        private void Next()
        {
            int step = Array.IndexOf(myTour, myOverlay);
            if (step < 0 || step == myTour.Length - 1)
            {
                Close();
                return;
            }

            myOverlay = myTour[step + 1];
            OnPropertyChanged("IsWelcomeOverlayVisible");
            OnPropertyChanged("IsFlagsOverlayVisible");
            OnPropertyChanged("IsSearchOverlayVisible");
            OnPropertyChanged("IsHelpOthersOverlayVisible");
            if (NavigateToNextOverlay != null)
            {
                NavigateToNextOverlay(myOverlay);
            }
        }

        private static void Close()
        {
            ServiceMediator.CommandMediator.Publish(ServiceCommands.HideAppOverlay, null, EventArgs.Empty);
        }
    }
}
