using System;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Wte.Service.EasyStep.Finish.Personal;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Constants;
using Intuit.Dalvevik.Wte.Service.Fuego;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    public class ACADataDebugViewModel : ViewModelBase
    {
        private string myJSONData;

        private ICommand myACAGetDataCommand;
        private ICommand myClearACAData;
        private ICommand myOpenACAPortal;

        /// <summary>
        /// Puts a line break after every comma so the data reads one field per line; for "a,b" the
        /// result is "a,\nb,\n", with a trailing comma.
        /// </summary>
        private void UpdateACAData(string acaData)
        {
            string tempACAData = string.Empty;
            // Null or empty input clears the display to an empty string rather than leaving the
            // old text.
            if (!string.IsNullOrEmpty(acaData))
            {
                var tokens = acaData.Split(',');
                foreach (var item in tokens)
                {
                    tempACAData = tempACAData + item + ",\n";
                }
            }

            // Goes through the property setter so the bound view is notified.
            JSONData = tempACAData;
        }
        /// <summary>
        /// Get/Set JSON Data. The Set Notifies property changed for any binding
        /// </summary>
        public string JSONData
        {
            get
            {
                return myJSONData;
            }
            set
            {
                myJSONData = value;
                OnPropertyChanged("JSONData");
            }
        }

        /// <summary>
        /// Simple command Binding for Get ACA Data command
        /// </summary>
        public ICommand ACAGetDataCommand
        {
            get
            {
                // Created once on first read so the binding always gets the same command instance.
                if (myACAGetDataCommand == null)
                {
                    myACAGetDataCommand = new RelayCommand(() => this.ACAGetCommandExecute());
                }
                return myACAGetDataCommand;
            }
        }

        /// <summary>
        /// Executes the Get ACA Data command
        /// </summary>
        private Object ACAGetCommandExecute()
        {
            string acaData;
            // Each run fetches fresh data and replaces what is shown; nothing is appended.
            acaData = AffordableCareActHelper.CreateJSONData();

            UpdateACAData(acaData);
            return null;
        }

        /// <summary>
        /// Simple command Binding for Clear ACA Data
        /// </summary>
        public ICommand ClearACAData
        {
            get
            {
                if (myClearACAData == null)
                {
                    myClearACAData = new RelayCommand(() => this.ACAClearExecute());
                }
                return myClearACAData;
            }
        }

        /// <summary>
        /// Executes the Clear ACA Data command
        /// </summary>
        private Object ACAClearExecute()
        {
            // Only clears what is displayed; no stored data is touched.
            JSONData = string.Empty;
            return null;
        }

        /// <summary>
        /// Simple command Binding for OpenACAPortal command
        /// </summary>
        public ICommand OpenACAPortal
        {
            get
            {
                if (myOpenACAPortal == null)
                {
                    myOpenACAPortal = new RelayCommand(() => this.OpenACAExecute());
                }
                return myOpenACAPortal;
            }
        }

        /// <summary>
        /// Executes the Open Browser command
        /// </summary>
        private Object OpenACAExecute()
        {
            // Opens the plan portal through the helper; this view model does not handle failures
            // here.
            AffordableCareActHelper.BrowseInsurancePlans();
            return null;
        }
    }
}
