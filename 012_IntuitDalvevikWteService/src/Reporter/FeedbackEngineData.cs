/*
 * Carries ten string values about the engine and the current form and screen, as a plain settable
 * bag with no logic, validation or change notification. Every field starts as an empty string, so
 * a value that was never set reads as "" rather than null.
 */
namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    using Intuit.Dalvevik.Map;

    public class FeedbackEngineData
    {
        /// <summary>
        /// Empty-string defaults keep readers from seeing null for values never assigned, though a
        /// setter can still store null because none of them checks its input.
        /// </summary>
        private string myEngineSku = "";
        private string myFormSet = "";
        private string myEngineVersion = "";
        private string myApplicationFormSet = "";
        private string myFormName = "";
        private string myFormField = "";
        private string myScreenId = "";
        private string myScreenType = "";
        private string mySearchString = "";
        private string myScreenTitle = "";

        /// <summary>
        /// Each property reads and writes its own backing field directly, and nothing is derived or
        /// combined across fields.
        /// </summary>
        public string EngineSku
        {
            get
            {
                return myEngineSku;
            }
            set
            {
                myEngineSku = value;
            }
        }

        public string FormSet
        {
            get
            {
                return myFormSet;
            }
            set
            {
                myFormSet = value;
            }
        }

        public string EngineVersion
        {
            get
            {
                return myEngineVersion;
            }
            set
            {
                myEngineVersion = value;
            }
        }
        /// <summary>
        /// ApplicationFormSet and FormSet are separate fields, so setting one never touches the
        /// other.
        /// </summary>
        public string ApplicationFormSet
        {
            get
            {
                return myApplicationFormSet;
            }
            set
            {
                myApplicationFormSet = value;
            }
        }
        public string FormName
        {
            get
            {
                return myFormName;
            }
            set
            {
                myFormName = value;
            }
        }
        public string FormField
        {
            get
            {
                return myFormField;
            }
            set
            {
                myFormField = value;
            }
        }
        public string ScreenId
        {
            get
            {
                return myScreenId;
            }
            set
            {
                myScreenId = value;
            }
        }
        public string ScreenType
        {
            get
            {
                return myScreenType;
            }
            set
            {
                myScreenType = value;
            }
        }
        /// <summary>
        /// SearchString is stored exactly as given, with no trimming or encoding.
        /// </summary>
        public string SearchString
        {
            get
            {
                return mySearchString;
            }
            set
            {
                mySearchString = value;
            }
        }
        public string ScreenTitle
        {
            get
            {
                return myScreenTitle;
            }
            set
            {
                myScreenTitle = value;
            }
        }
    }
}
