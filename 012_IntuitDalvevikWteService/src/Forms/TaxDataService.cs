using System.Collections.Generic;
using IntuitTaxInterop;
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Provides the tax data service via Interop
    /// </summary>
    public class TaxDataService : ITaxDataService
    {
        #region data

        /// <summary>
        /// The cached instance is created lazily and is not locked, so two threads reading Instance
        /// together can each build one.
        /// </summary>
        private static ITaxDataService myTaxDataService = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static ITaxDataService Instance
        {
            get
            {
                if (null == myTaxDataService)
                {
                    myTaxDataService = new TaxDataService();
                }

                return myTaxDataService;
            }
            // Lets code in the same assembly put another service in place. Setting null makes the
            // next read build a new default.
            internal set { myTaxDataService = value; }
        }


        /// <summary>
        /// Gets the data source list.
        /// </summary>
        /// <value>The data source list.</value>
        public ICollection<TaxDataItem> TaxDataSourceList
        {
            // Every call goes to the interop singleton, so nothing is cached here.
            get { return IntuitTaxInterop.TaxData.Instance().TaxDataSourceList; }
        }

        #endregion

        #region ITaxDataService Members

        /// <summary>
        /// Gets the data source info.
        /// </summary>
        /// <param name="formName">Name of the form.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="copyNum">The copy num.</param>
        /// <param name="elementindex">The element index.</param>
        /// <param name="isMultipleCopyForm">if set to <c>true</c> [is multiple copy form].</param>
        /// <param name="isHeaderRequest">if set to <c>true</c> [is header request].</param>
        /// <returns></returns>
        public TaxDataItem GetDataSourceInfo(string formName, string fieldName, string copyNum, string elementindex, bool isMultipleCopyForm, bool isHeaderRequest)
        {
            // All arguments are passed through unchanged. Copy number and element index stay
            // strings, and their format is up to the interop layer.
            return IntuitTaxInterop.TaxData.Instance().GetDataSourceInfo(formName, fieldName, copyNum, elementindex, isMultipleCopyForm, isHeaderRequest);
        }

        /// <summary>
        /// Goes to interview.
        /// </summary>
        /// <param name="taxDataEntry">The tax data entry.</param>
        public void GoToInterview(TaxDataItem taxDataEntry)
        {
            IntuitTaxInterop.TaxData.Instance().GoToInterview(taxDataEntry);
        }

        #endregion

      
    }
}
