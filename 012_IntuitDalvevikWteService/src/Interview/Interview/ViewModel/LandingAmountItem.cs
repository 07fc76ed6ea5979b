/*
 * Holds one row of a landing summary table: a description and its amount. Both are display
 * strings, filled in by LandingTableAmountViewModel.
 */
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    #region LandingAmountItem
    public class LandingAmountItem
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of LandingAmountItem.
        /// </summary>         
        public LandingAmountItem() { }
        
        #endregion

        #region Properties
        public string Description { get; set; }
        public string Amount { get; set; }
        #endregion
    }
    #endregion
}
