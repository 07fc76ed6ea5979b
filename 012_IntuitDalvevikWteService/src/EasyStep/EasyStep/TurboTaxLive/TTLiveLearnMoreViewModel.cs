/*
 * Holds the URL for the Learn More window and a close command that raises RequestClose, which the
 * window subscribes to so it can close itself.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using System.Web;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.TurboTaxLive
{
    // Class specific to TTLiveLearnMore
    public class TTLiveLearnMoreViewModel : ViewModelBase
    {
        #region Event Handlers

        /// <summary>
        /// Initialised with an empty delegate so ExecuteCloseCommand can raise it without a null
        /// check, even when no window has subscribed.
        /// </summary>
        public event EventHandler RequestClose = delegate { };

        #endregion

        #region Private members
        /// <summary>
        /// Command to close the dialog
        /// </summary>
        private RelayCommand myCloseCommand;

        string url;

        #endregion

        #region Data Bound Properties

        public string URL
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
                // Raises change notification for bindings; TTLiveLearnMore reads URL only once, in
                // its constructor, to create the web control.
                OnPropertyChanged("URL");
            }
        }

        #endregion

        #region Commands
        public ICommand CloseCommand
        {
            get
            {
                // Created on first access and reused afterwards; the can-execute delegate always
                // returns true, so the command is never disabled.
                if (myCloseCommand == null)
                {
                    myCloseCommand = new RelayCommand(() =>
                    {
                        ExecuteCloseCommand();
                    },
                        () =>
                        {
                            return true;
                        }
                        );
                }
                return myCloseCommand;
            }
        }

        /// <summary>
        /// This command closes the dialog
        /// </summary>
        private void ExecuteCloseCommand()
        {
            // Request close
            RequestClose(this, new EventArgs());
        }

        #endregion
    }
}
