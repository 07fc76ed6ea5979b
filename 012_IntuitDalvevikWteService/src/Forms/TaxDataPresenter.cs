using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public class TaxDataPresenter
    {

        #region Events

        /// <summary>
        /// Custom accessors lock on this instance, so adding and removing handlers is serialized
        /// with any other code that locks the presenter.
        /// </summary>
        public event EventHandler<FormsDisplayEventArgs> ShowForm
        {
            add{lock(this){ShowFormEventHandler += value;}}  
            remove{lock(this){ShowFormEventHandler -= value;}}  
        }
        #endregion

        #region Instance Variables
        private ITaxDataService myTaxDataService;
        #endregion

        #region Constructors
        public TaxDataPresenter()
        {
        }
        #endregion


        #region Private Fields

        // An empty do-nothing default event handler.  This means that the
        // event is not null, so there is no need to test it before raising
        // the event.
        private EventHandler<FormsDisplayEventArgs> ShowFormEventHandler =
            delegate { };

        #endregion

        #region Properties

        public ITaxDataService TaxDataService
        {
            get
            {
                 // Creates the default service on first read when none was assigned; assigning
                 // null brings the default back on the next read.
                 if (myTaxDataService == null)
                 {
                     myTaxDataService = new TaxDataService();
                 }
                 
                 return myTaxDataService; 
            }
            set
            {
                myTaxDataService = value;
            }
        }


        public ICollection<TaxDataItem> TaxDataSourceList
        {
            get
            {
                // Each read goes through to the service and returns whatever collection it holds.
                return TaxDataService.TaxDataSourceList;
            }
        }	

        /// <summary>
        /// Gets or sets the SelectedItem
        /// </summary>
        public TaxDataItem SelectedItem
        {
            get
            {
                return mySelectedItem;
            }
            set
            {
                mySelectedItem = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The entry and its TaxDataContainerCopy must not be null, or this throws before the event
        /// is raised.
        /// </summary>
        internal void GoToForm(TaxDataItem taxDataEntry)
        {
            FormsDisplayEventArgs args = new FormsDisplayEventArgs();
            args.ElementIndex = taxDataEntry.ElementIndex;
            args.FieldIndex = taxDataEntry.FieldIndex;
            args.FormCopyAddress = taxDataEntry.TaxDataContainerCopy.Address;
            args.DisplayName = taxDataEntry.TaxDataContainerCopy.ShortName;

            // NOTE: Depends on the definition of an empty event handler
            // in the declaration of the event itself.
            ShowFormEventHandler(this, args);
        }

        internal void GoToInterview(TaxDataItem taxDataEntry)
        {
            // Reads TaxDataService, so this creates the default service if none was assigned.
            TaxDataService.GoToInterview(taxDataEntry);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Selected Item.
        /// </summary>
        private TaxDataItem mySelectedItem;

        #endregion
    }
}
