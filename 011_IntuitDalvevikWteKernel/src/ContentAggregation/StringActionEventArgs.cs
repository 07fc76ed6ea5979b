using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    /// <summary>
    /// Event data for a named action with string parameters. Result is an output slot for the
    /// handler to fill, and it stays null if no handler sets it.
    /// </summary>
    public class StringActionEventArgs : EventArgs
    {
        #region Private member fields...
        private string myAction;
        private ICollection<string> myParams;
        private string myResult;
        #endregion

        #region Public properties...
        /// <summary>
        /// Gets and sets the action.
        /// </summary>
        public string Action
        {
            get { return myAction; }
            set { myAction = value; }
        }

        /// <summary>
        /// Gets and sets the parameters.
        /// </summary>
        public ICollection<string> Params
        {
            get { return myParams; }
            set { myParams = value; }
        }

        /// <summary>
        /// Gets and sets the output/return result.
        /// </summary>
        public string Result
        {
            get { return myResult; }
            set { myResult = value; }
        }
        #endregion
    }
}
