/*
 * Backs the forms-mode view: it owns the zoom level, the feedback, upgrade-chart and Help Others
 * commands, and the Help Others pop-up window. Zoom commands never change the level directly. They
 * publish a zoom request on the service event mediator, and ZoomHandler, subscribed in the
 * constructor, applies a bounded step, persists the result to the preferences configuration and
 * sends a zoom metric. Help Others opens and closes by toggling IsHelpOthersOpened and then
 * calling DisplayHelpOthers, and a switch to the CD mode closes it. Release drops both mediator
 * subscriptions when the view is discarded.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel
{
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Base.Config;
    using Intuit.Dalvevik.Map.Commands;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Wte.Kernel;
    using Intuit.Dalvevik.Wte.Service.Analytics;
    using Intuit.Dalvevik.Wte.Service.Analytics.Help;
    using Intuit.Dalvevik.Wte.Service.Entitlement;
    using Intuit.Dalvevik.Wte.Service.Help.Help.Wpf;
    using Intuit.Dalvevik.Wte.Service.Interview;
    using Intuit.Dalvevik.Wte.Service.Reporter;
    using Intuit.Dalvevik.Wte.UseCase;
    using Intuit.Dalvevik.Wte.UseCaseUC;
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// WPF viewModel for form view
    /// </summary>
    public class WpfFormViewModel : Map.ViewModel.ViewModelBase
    {
        /// <summary>
        /// Created on the first show or hide by GetHelpOthersContainerWindow and reused after that;
        /// hiding keeps the instance.
        /// </summary>
        private HelpOthersContainerWindow helpOthersContainerWindow = null;

        /// <summary>
        /// A factor of 1.0 means 100%. It is the fallback when loading fails, the reset target and
        /// the value reported while UseDefaultZoom is true.
        /// </summary>
        private static readonly double myZoomBaseline = 1.0;
        /// <summary>
        /// 0 means not yet loaded from preferences; the ZoomLevel getter loads the stored value on
        /// first read.
        /// </summary>
        private double myZoomLevel = 0;
        /// <summary>
        /// Each zoom step moves by 0.1 and is taken only while the result stays within the 0.5
        /// floor and the 2.0 ceiling below.
        /// </summary>
        private double myZoomStep = 0.1;
        private double myZoomCeiling = 2.0;
        private double myZoomFloor = 0.5;
        private string myZoomLevelText = "";
        private bool useDefaultZoom;

        /// <summary>
        /// Key in the WntaPreferences configuration under which the forms-mode zoom factor is read
        /// and stored.
        /// </summary>
        private const string MainWinFormsZoomLevel = "TurboTax.App.MainWindow.FormsMode.ZoomLevel";

        /// <summary>
        /// SetZoomLevelText reads ZoomLevel, which loads the stored factor, so the label is correct
        /// before any zoom request arrives.
        /// </summary>
        public WpfFormViewModel()
        {
            SetZoomLevelText();
            ServiceMediator.EventMediator.Subscribe(Zoom.ZoomRequest, ZoomHandler);
            this.SendFeedbackVisible = FeedbackService.Instance.FeedbackSupported();

            // Lets the view model close Help Others when the active mode switches; see
            // SwitchModeHandler.
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this.SwitchModeHandler);
        }

        /// <summary>
        /// Undoes both subscriptions made in the constructor; until it is called, the mediators
        /// keep invoking this instance's handlers.
        /// </summary>
        public void Release()
        {
            ServiceMediator.EventMediator.Unsubscribe(Zoom.ZoomRequest, ZoomHandler);
            UseCaseMeditor.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this.SwitchModeHandler);
        }

        public bool UseDefaultZoom
        {
            get
            {
                return this.useDefaultZoom;
            }

            // True stops this instance handling zoom requests and makes ZoomLevel report 1.0;
            // false subscribes ZoomHandler again. The stored level is left as it is either way.
            set
            {
                this.useDefaultZoom = value;
                if (this.useDefaultZoom)
                {
                    ServiceMediator.EventMediator.Unsubscribe(Zoom.ZoomRequest, ZoomHandler);
                }
                else
                {
                    ServiceMediator.EventMediator.Subscribe(Zoom.ZoomRequest, ZoomHandler);
                }
            }
        }

        public double ZoomLevel
        {
            get
            {
                // This returns before the stored value is loaded, so myZoomLevel can stay 0 while
                // default zoom is on.
                if (this.useDefaultZoom)
                {
                    return myZoomBaseline;
                }

                // A loaded value of exactly 0 still counts as not loaded, so in that case the
                // configuration is read again on every get.
                if (myZoomLevel == 0)
                {
                    try
                    {
                        IBaseConfiguration config = ConfigManager.GetConfiguration(Kernel.Config.ConfigConst.WntaPreferences);
                        myZoomLevel = config.GetDouble(MainWinFormsZoomLevel);
                    }
                    catch (Exception)
                    {
                        // Any exception while reading falls back to the 1.0 baseline, which is
                        // then kept for later reads.
                        myZoomLevel = myZoomBaseline;
                    }
                }
                return myZoomLevel;
            }
            set
            {
                // Rounding to one decimal stops repeated 0.1 steps from drifting: 1.1 + 0.1 gives
                // 1.2000000000000002 in double arithmetic and is stored as 1.2.
                myZoomLevel = Math.Round(value, 1);
                // The label and change notification come before persisting, so the view updates
                // even when saving fails.
                SetZoomLevelText();
                OnPropertyChanged("ZoomLevel");

                // Saves on every change. Errors are only traced, so a failed save leaves the new
                // level in memory but not stored.
                try
                {
                    IBaseConfiguration config = ConfigManager.GetConfiguration(Kernel.Config.ConfigConst.WntaPreferences);
                    config.SetDouble(MainWinFormsZoomLevel, myZoomLevel);
                    ConfigManager.Instance.StoreConfiguration(Kernel.Config.ConfigConst.WntaPreferences, config);
                }
                catch (Exception e)
                {
                    Logger.Instance().Trace(e.Message);
                }
            }
        }

        public string ZoomLevelText
        {
            get
            {
                return myZoomLevelText;
            }
            set
            {
                myZoomLevelText = value;
                OnPropertyChanged("ZoomLevelText");
            }

        }

        #region Increase
        private RelayCommand myIncreaseZoomCommand;

        /// <summary>
        /// Created once on first access. Running it publishes a zoom-in request rather than
        /// changing the level, so this instance ignores it while UseDefaultZoom is true.
        /// </summary>
        public ICommand IncreaseZoomCommand
        {
            get
            {
                if (myIncreaseZoomCommand == null)
                {
                    myIncreaseZoomCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteIncreaseZoom();
                        },
                        () =>
                        {
                            return this.CanExecuteIncreaseZoom;
                        });
                }

                return myIncreaseZoomCommand;
            }
        }

        /// <summary>
        /// Always true, so the command stays enabled even at the ceiling; ZoomIn enforces the
        /// bound.
        /// </summary>
        internal bool CanExecuteIncreaseZoom
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Every subscriber to Zoom.ZoomRequest receives this, including this instance's
        /// ZoomHandler.
        /// </summary>
        internal void ExecuteIncreaseZoom()
        {
            ZoomEventArgs args = new ZoomEventArgs(ZoomEventArgs.In);
            ServiceMediator.EventMediator.Publish(Zoom.ZoomRequest, this, args);
        }
        #endregion

        #region Decrease
        private RelayCommand myDecreaseZoomCommand;

        public ICommand DecreaseZoomCommand
        {
            get
            {
                if (myDecreaseZoomCommand == null)
                {
                    myDecreaseZoomCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteDecreaseZoom();
                        },
                        () =>
                        {
                            return this.CanExecuteDecreaseZoom;
                        });
                }

                return myDecreaseZoomCommand;
            }
        }

        /// <summary>
        /// Always true; the floor check lives in ZoomOut.
        /// </summary>
        internal bool CanExecuteDecreaseZoom
        {
            get
            {
                return true;
            }
        }

        internal void ExecuteDecreaseZoom()
        {
            ZoomEventArgs args = new ZoomEventArgs(ZoomEventArgs.Out);
            ServiceMediator.EventMediator.Publish(Zoom.ZoomRequest, this, args);
        }
        #endregion

        #region Reset
        private RelayCommand myResetZoomCommand;

        /// <summary>
        /// Publishes a reset request, which ZoomReset turns into the 1.0 baseline.
        /// </summary>
        public ICommand ResetZoomCommand
        {
            get
            {
                if (myResetZoomCommand == null)
                {
                    myResetZoomCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteResetZoom();
                        },
                        () =>
                        {
                            return this.CanExecuteResetZoom;
                        });
                }

                return myResetZoomCommand;
            }
        }

        internal bool CanExecuteResetZoom
        {
            get
            {
                return true;
            }
        }

        internal void ExecuteResetZoom()
        {
            ZoomEventArgs args = new ZoomEventArgs(ZoomEventArgs.Reset);
            ServiceMediator.EventMediator.Publish(Zoom.ZoomRequest, this, args);
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Formats the factor as a whole percentage: 1.1 becomes 110 and shows as "110%". It reads
        /// ZoomLevel, so while UseDefaultZoom is true it shows "100%".
        /// </summary>
        private void SetZoomLevelText()
        {
            ZoomLevelText = string.Format("{0}%", Math.Round(ZoomLevel * 100));
        }

        /// <summary>
        /// Runs for every zoom request, whoever published it. Arguments that are not ZoomEventArgs
        /// are traced as "null" and ignored, as is any ZoomType other than In, Out or Reset.
        /// </summary>
        internal void ZoomHandler(object sender, EventArgs args)
        {
            ZoomEventArgs zea = args as ZoomEventArgs;

            // The trace text is built only when tracing is enabled.
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(string.Format("zea.ZoomIndicator = {0}; ZoomHandler function; WpfFormViewModel", zea != null ? zea.ZoomIndicator.ToString() : "null"));

            if (null != zea)
            {
                switch (zea.ZoomIndicator)
                {
                    case ZoomType.In:
                        ZoomIn();
                        break;
                    case ZoomType.Out:
                        ZoomOut();
                        break;
                    case ZoomType.Reset:
                        ZoomReset();
                        break;
                }
            }
        }


        /// <summary>
        /// Steps down only if the result stays at or above the 0.5 floor, e.g. 1.0 becomes 0.9.
        /// Otherwise the level is unchanged, but the Out metric is still sent.
        /// </summary>
        private void ZoomOut()
        {
            if (ZoomLevel - myZoomStep >= myZoomFloor)
            {
                ZoomLevel = ZoomLevel - myZoomStep;
            }

            ZoomMetricsSend(Constants.MetricsConstants.ZOOM_EVENT, "Out");
        }

        /// <summary>
        /// Mirrors ZoomOut against the 2.0 ceiling, e.g. 1.0 becomes 1.1; the In metric goes out
        /// even when the ceiling blocks the step.
        /// </summary>
        private void ZoomIn()
        {
            if (ZoomLevel + myZoomStep <= myZoomCeiling)
            {
                ZoomLevel = ZoomLevel + myZoomStep;
            }
            ZoomMetricsSend(Constants.MetricsConstants.ZOOM_EVENT, "In");
        }

        /// <summary>
        /// Writes 1.0 through the setter, so the reset is persisted and the label reads "100%".
        /// </summary>
        private void ZoomReset()
        {
            ZoomLevel = myZoomBaseline;
            ZoomMetricsSend(Constants.MetricsConstants.ZOOM_EVENT, "Reset");
        }
        #endregion

        #region Feedback
        private RelayCommand myFeedbackCommand;

        public ICommand FeedbackCommand
        {
            get
            {
                if (myFeedbackCommand == null)
                {
                    myFeedbackCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteFeedback();
                        },
                        () =>
                        {
                            return this.CanExecuteFeedback;
                        });
                }

                return myFeedbackCommand;
            }
        }

        private bool CanExecuteFeedback
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Routes through the use-case command mediator with the Normal start context; whichever
        /// subscribes to that command handles the feedback.
        /// </summary>
        private void ExecuteFeedback()
        {
            Logger.Instance().Trace("Executing Feedback");
            FeedbackEventArgs args = new FeedbackEventArgs(FeedbackStartContext.Normal);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.Feedback", this, args);
        }

        private bool mySendFeedbackVisible;

        /// <summary>
        /// Set in the constructor from whether the feedback service reports support; the change
        /// notification lets the view update the feedback entry.
        /// </summary>
        public bool SendFeedbackVisible
        {
            get
            {
                return mySendFeedbackVisible;
            }
            set
            {
                mySendFeedbackVisible = value;
                OnPropertyChanged("SendFeedbackVisible");
            }
        }
        #endregion // Feedback

        #region Upgrade end-to-end comparison chart Command
        private RelayCommand myUpgradeComparisonChartCommand;

        /// <summary>
        /// No can-execute delegate is passed here. Running it publishes on the service command
        /// mediator with empty event args.
        /// </summary>
        public ICommand ShowUpgradeComparisonChartCommand
        {
            get
            {
                if (myUpgradeComparisonChartCommand == null)
                {
                    myUpgradeComparisonChartCommand = new RelayCommand(
                        () =>
                        {
                            this.ShowUpgradeComparisonChart();
                        });
                }
                return myUpgradeComparisonChartCommand;
            }
        }
        private void ShowUpgradeComparisonChart()
        {
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.UpgradeComparisonChart", this, new EventArgs());
        }
        #endregion

        #region Help Others
        private RelayCommand myHelpOthersCommand;
        public ICommand HelpOthersCommand
        {
            get
            {
                if (myHelpOthersCommand == null)
                {
                    myHelpOthersCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteHelpOthers();
                        },
                        () =>
                        {
                            return this.CanExecuteHelpOthers;
                        });
                }
                return myHelpOthersCommand;
            }
        }

        bool CanExecuteHelpOthers
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The string is a configuration key. It is passed to JumpToURLCommand, and
        /// SendOfferHelpOpenedMetric looks up the same key in the product URL configuration.
        /// </summary>
        void ExecuteHelpOthers()
        {
            Logger.Instance().Trace("Executing ServiceAndSupport");
            string urlString = "OnLine.HelpOthers";
            JumpToURLCommand cmd = new JumpToURLCommand();
            cmd.Execute(urlString);
            SendOfferHelpOpenedMetric(urlString);
        }
        #endregion //Help Others

        #region OpenOrCloseHelpOthers
        private RelayCommand myOpenOrCloseHelpOthersCommand;
        public ICommand OpenOrCloseHelpOthersCommand
        {
            get
            {
                if (myOpenOrCloseHelpOthersCommand == null)
                {
                    myOpenOrCloseHelpOthersCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteOpenOrCloseHelpOthers();
                        },
                        () =>
                        {
                            return this.CanExecuteOpenOrCloseHelpOthers;
                        });
                }
                return myOpenOrCloseHelpOthersCommand;
            }
        }

        bool CanExecuteOpenOrCloseHelpOthers
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Toggles, then displays. Setting the flag to true also sends the view metric through the
        /// IsHelpOthersOpened setter.
        /// </summary>
        void ExecuteOpenOrCloseHelpOthers()
        {
            Logger.Instance().Trace("Executing OpenOrCloseHelpOthers");
            IsHelpOthersOpened = !IsHelpOthersOpened;
            DisplayHelpOthers();
        }

        /// <summary>
        /// Acts only on a switch to mode CD while Help Others is open, and closes it through the
        /// same toggle path. Other arguments or modes are ignored, and it returns null in every
        /// case.
        /// </summary>
        object SwitchModeHandler(Object sender, EventArgs args)
        {
            SwitchActiveModeEventArgs switchMode = args as SwitchActiveModeEventArgs;
            if (switchMode == null)
            {
                return null;
            }

            if (switchMode.NewMode == SwitchActiveModeEventArgs.Mode.CD && this.IsHelpOthersOpened == true)
            {
                this.ExecuteOpenOrCloseHelpOthers();
            }

            return null;
        }

        /// <summary>
        /// Shows or hides the pop-up to match IsHelpOthersOpened, so the flag must be set first.
        /// </summary>
        public void DisplayHelpOthers()
        {
            if (IsHelpOthersOpened)
            {
                ShowHelpOthers();
            }
            else
            {
                HideHelpOthers();
            }
        }

        /// <summary>
        /// Positions the window before showing it; both calls get the same lazily created window.
        /// </summary>
        public void ShowHelpOthers()
        {
            GetHelpOthersContainerWindow().SetTopAndLeft();
            GetHelpOthersContainerWindow().Show();
        }

        /// <summary>
        /// Hiding still creates the window if it does not exist yet.
        /// </summary>
        public void HideHelpOthers()
        {
            GetHelpOthersContainerWindow().Hide();
        }

        /// <summary>
        /// Get or Set IsHelpOthersOpened
        /// </summary>
        private bool myIsHelpOthersOpened;
        public bool IsHelpOthersOpened
        {
            get
            {
                return myIsHelpOthersOpened;
            }
            // Every set to true sends the view metric, even if the flag was already true.
            set
            {
                myIsHelpOthersOpened = value;
                OnPropertyChanged("IsHelpOthersOpened");
                if (myIsHelpOthersOpened == true)
                {
                    SendOfferHelpViewMetric();
                }
            }
        }        
        
        /// <summary>
        /// Built for the forms-mode source with this view model as its DataContext, so the window's
        /// bindings resolve against this instance.
        /// </summary>
        HelpOthersContainerWindow GetHelpOthersContainerWindow()
        {
            if (null == helpOthersContainerWindow)
            {
                helpOthersContainerWindow = new HelpOthersContainerWindow(Service.Help.Help.HelpOthersSourceType.FormsMode);
                helpOthersContainerWindow.DataContext = this;
            }
            return helpOthersContainerWindow;
        }
        #endregion //OpenOrCloseHelpOthers
        #region Upgrade Icon
        private bool myUpgradeIconFooterVisibility;
        /// <summary>
        /// Asks the entitlement service on each read. Once it reports upgradable, the value stays
        /// true for this instance; before that, a missing service or a non-upgradable answer
        /// returns false. No change notification is raised.
        /// </summary>
        public bool UpgradeIconFooterVisibile
        {
            get
            {
                IEntitlementService esi = Ioc.TryResolve<IEntitlementService>();
                if (esi != null)
                {
                    if (esi.IsUpgradable())
                    {
                        myUpgradeIconFooterVisibility = true;
                    }
                }

                return myUpgradeIconFooterVisibility;
            }
        }
        #endregion

        #region IImrovedMetrics

        /// <summary>
        /// Builds a forms-mode View record and publishes it with a null sender on the
        /// improved-metrics event. Any exception is logged and swallowed, so a metric failure does
        /// not affect the pop-up.
        /// </summary>
        private void SendOfferHelpViewMetric()
        {
            try
            {
                HelpOthers helpMetric = new HelpOthers() { Mode = ProductMode.Forms.ToString(), Status = HelpOtherStatus.View.ToString() };
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(helpMetric));
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        /// <summary>
        /// Same as the view metric, but with Click status and the URL looked up by key in the
        /// product URL configuration, with string.Empty passed as the default.
        /// </summary>
        private void SendOfferHelpOpenedMetric(string urlString)
        {
            try
            {
                HelpOthers helpMetric = new HelpOthers() { 
                    Mode = ProductMode.Forms.ToString(), 
                    Status = HelpOtherStatus.Click.ToString(), 
                    URL=ConfigManager.GetString(Kernel.Config.ConfigConst.ProductUrlConfiguration, urlString, string.Empty) 
                };
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(helpMetric));
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }
        #endregion

        /// <summary>
        /// Always labels the source "Forms Mode" and publishes on the general metrics event. Unlike
        /// the help metrics, exceptions are not caught here, so they propagate to the zoom method
        /// that called it.
        /// </summary>
        private void ZoomMetricsSend(string eventName, string zoomType)
        {
            Dictionary<string, string> metricsData = new Dictionary<string, string>();
            metricsData[Constants.MetricsConstants.ZOOM_TYPE] = zoomType;
            metricsData[Constants.MetricsConstants.ZOOM_EVENT_SOURCE] = "Forms Mode";

            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(eventName, metricsData));
        }
    }
}
