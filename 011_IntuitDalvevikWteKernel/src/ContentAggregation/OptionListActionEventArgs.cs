/*
 * Event data that carries an action string and a collection of CavOptionContext entries. Both
 * properties are freely settable, are not validated, and are null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    public class OptionListActionEventArgs : EventArgs
    {
        #region Private member fields...
        private string myAction;
        private ICollection<CavOptionContext> myOptions;
        #endregion

        #region Public properties...
        public string Action
        {
            get { return myAction; }
            set { myAction = value; }
        }

        public ICollection<CavOptionContext> Options
        {
            get { return myOptions; }
            set { myOptions = value; }
        }
        #endregion
    }
}
