using System;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Map.UI.Editing
{
    /// <summary>
    /// A view model holding a single string Value, which starts as an empty string; its setter only
    /// stores the new value.
    /// </summary>
    public class FormatterVM : ViewModelBase
    {
        #region private variables
        private String myValue;
        #endregion

        public FormatterVM()
        {
            myValue = string.Empty;
        }

        public String Value
        {
            get
            {
                return myValue;
            }
            set
            {
                myValue = value;
            }
        }
    }
}
