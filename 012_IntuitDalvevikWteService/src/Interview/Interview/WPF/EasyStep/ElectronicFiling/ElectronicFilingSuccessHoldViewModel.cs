/*
 * Turns four XML-encoded easy-step values read from the interview into bindable strings for a
 * view, and routes that view's button commands. The constructor reads each value once and hands
 * each non-empty one to a parser. Each parser loads the value into its own XmlDocument with
 * external resolution turned off, then copies attributes of its Entry elements into properties
 * that raise change notification. The acceptance-date value fills the hyperlink name and URL
 * rather than a date property. Commands show help, set a back or done result code on the
 * interview, or open HyperlinkUrl through ProcessLauncher, whose default is Process.Start.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Windows.Input;
using System.Text;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Outline;

using IntuitDalvevikMapFactory = Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ElectronicFiling
{
    public class ElectronicFilingSuccessHoldViewModel : ViewModelBase
    {
        #region Variables
        
        private string myTransmitDateData;
        private string myHyperlinkName;
        private string myHyperlinkUrl;
        private string myFiledReturnsData;
        private string myEmailData;
        private RelayCommand<string> myActionCommand;

        /// <summary>
        /// Keys passed to GetEasyStepValue in the constructor; each returned string is expected to
        /// hold XML with Entry elements.
        /// </summary>
        private const string kTransmitDate = "ElectronicFilingSuccess.TransmitDate";
        private const string kFiledReturns = "ElectronicFilingSuccess.FiledReturns";
        private const string kEmail = "ElectronicFilingSuccess.Email";
        private const string kEFHoldAcceptanceDate = "ElectronicFilingSuccess.EFHoldAcceptanceDate";
        private const string kTransmitDateDescription = "Returns transmitted on";
        private const string kAcceptanceDateDescription = "Estimated acceptance date";
        private const string kFiledReturnsDescription = "Return(s) filed";
        private const string kEmailDescription = "Email address for e-file tracking*";
        /// <summary>
        /// Filled lazily by ProcessLauncher, so it stays null until that getter or setter is used.
        /// </summary>
        private StartProcessHandler myProcessLauncher;

        /// <summary>
        /// Despite its name, this is the element tag that every parser searches for;
        /// GetElementsByTagName matches it case-sensitively at any depth, so "ENTRY" or "entry"
        /// would not be found.
        /// </summary>
        private string myElementAttribute = "Entry";
        private string myTransmitDateAttribute = "TransmitDate";
        private string myFiledReturnsAttribute = "FormsetName";
        private string myEmailAttribute = "Email";
        private string myHyperUrlAttribute = "HyperUrl";
        private string myLinkNameAttribute = "LinkName";

        /// <summary>
        /// Matches the Process.Start(string) overload, so that method can serve as the default
        /// launcher.
        /// </summary>
        internal delegate Process StartProcessHandler(string fileName);

        #endregion Variables
        
        #region Properties

        /// <summary>
        /// Each of these setters raises PropertyChanged on every assignment, even when the value is
        /// unchanged, so the parsers' repeated assignments each notify the view.
        /// </summary>
        public string TransmitDateData
        {
            get
            {
                return myTransmitDateData;
            }
            set
            {
                myTransmitDateData = value;
                OnPropertyChanged("TransmitDateData");
            }
        }

        public string HyperlinkName
        {
            get
            {
                return myHyperlinkName;
            }
            set
            {
                myHyperlinkName = value;
                OnPropertyChanged("HyperlinkName");
            }
        }

        public string HyperlinkUrl
        {
            get
            {
                return myHyperlinkUrl;
            }
            set
            {
                myHyperlinkUrl = value;
                OnPropertyChanged("HyperlinkUrl");
            }
        }

        public string FiledReturnsData
        {
            get
            {
                return myFiledReturnsData;
            }
            set
            {
                myFiledReturnsData = value;
                OnPropertyChanged("FiledReturnsData");
            }
        }

        public string EmailData
        {
            get
            {
                return myEmailData;
            }
            set
            {
                myEmailData = value;
                OnPropertyChanged("EmailData");
            }
        }

        /// <summary>
        /// Returns action command.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                // Created on first read and then reused, so every binding gets the same command
                // instance.
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>((o) => { ExecuteAction(o); });
                }
                return myActionCommand;
            }
        }

        #endregion Properties

        #region Process Events
     
        private void ExecuteAction(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(String.Format("Execute Action: {0}", param));
            }

            // Parameters are matched exactly and case-sensitively; any other value only produces
            // the trace line.
            if (param == "SuccessNoEmail")
            {
                InterviewPresenter ip = IntuitDalvevikMapFactory.Ioc.TryResolve<InterviewPresenter>();
                // When TryResolve yields null, the help request is skipped.
                if (ip != null)
                {
                    string pageid = "Scr50017";
                    ip.ShowHelp(HelpType.Index, pageid, true);
                }
            }
            else if (param == "SuccessBack")  // "SuccessBack"
            {
                // The interview is resolved on each call instead of being cached, as the
                // constructor also does.
                Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().SetUserControlResultCode(ResultCodes.kEPRC_Back); //back
            }
            else if (param == "SuccessContinue")  // "SuccessContinue"
            {
                Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().SetUserControlResultCode(ResultCodes.kEPRC_Done); //next
            }
            else if (param =="SuccessHoldGetLateDates")     // "SuccessHoldGetLateDates"
            {
                // Opens whatever URL ParseEFHoldAcceptanceDateRawList stored; HyperlinkUrl is
                // still null if no Entry carried both HyperUrl and LinkName.
                this.ProcessLauncher(this.HyperlinkUrl);
            }
        }
        
        #endregion Process Events
        
        #region Constructor
        
        public ElectronicFilingSuccessHoldViewModel()
        {
            // Length is read directly on the result, so GetEasyStepValue must return a non-null
            // string; an empty string skips the parser and leaves the matching properties null.
            string transmitDate = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().GetEasyStepValue(kTransmitDate);
            if (transmitDate.Length > 0)
            {
                this.ParseEFHoldTransmitDateRawList(transmitDate);
            }
            // This value feeds the hyperlink properties used by the SuccessHoldGetLateDates
            // command.
            string acceptanceDate = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().GetEasyStepValue(kEFHoldAcceptanceDate);
            if (acceptanceDate.Length > 0)
            {
                this.ParseEFHoldAcceptanceDateRawList(acceptanceDate);
            }
            string filedReturns = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().GetEasyStepValue(kFiledReturns);
            if (filedReturns.Length > 0)
            {
                this.ParseEFHoldFiledReturnsRawList(filedReturns);
            }
            string strEmail = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().GetEasyStepValue(kEmail);
            if (strEmail.Length > 0)
            {
                this.ParseEFHoldEmailRawList(strEmail);
            }     
        }
        
        #endregion Constructor
        
        #region Helpers
        
        private void ParseEFHoldTransmitDateRawList(String transmitDateRawList)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Turning the resolver off keeps LoadXml from fetching external DTDs or entities named
            // in the input.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(transmitDateRawList);
            }
            catch (XmlException e)
            {
                // A parse failure is logged and not rethrown, so construction continues and the
                // element search below runs on whatever the document holds.
                Intuit.Dalvevik.Map.Logger.Instance().Error(e);
            }

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(myElementAttribute);
            // Every Entry with a TransmitDate attribute overwrites the property, so the last one
            // wins; e.g. entries with TransmitDate "A" then "B" leave "B".
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].Attributes != null && nodeList[i].Attributes.GetNamedItem(myTransmitDateAttribute) != null)
                {
                    this.TransmitDateData = nodeList[i].Attributes.GetNamedItem(myTransmitDateAttribute).Value.ToString();
                }
            }
        }

        private void ParseEFHoldAcceptanceDateRawList(String efHoldAcceptanceDateRawList)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(efHoldAcceptanceDateRawList);
            }
            catch (XmlException e)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error(e);
            }

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(myElementAttribute);
            for (int i = 0; i < nodeList.Count; i++)
            {
                // HyperUrl and LinkName must both be present on the same Entry; an entry with only
                // one of them is ignored, and the last complete entry wins.
                if (nodeList[i].Attributes != null && nodeList[i].Attributes.GetNamedItem(myHyperUrlAttribute) != null && nodeList[i].Attributes.GetNamedItem(myLinkNameAttribute) != null)
                {
                    HyperlinkUrl = nodeList[i].Attributes.GetNamedItem(myHyperUrlAttribute).Value.ToString();
                    HyperlinkName = nodeList[i].Attributes.GetNamedItem(myLinkNameAttribute).Value.ToString();
                }
            }
        }

        private void ParseEFHoldFiledReturnsRawList(String filedReturnsRawList)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(filedReturnsRawList);
            }
            catch (XmlException e)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error(e);
            }

            // Get the return result list
            StringBuilder retNames = new StringBuilder();
            // Unlike the other parsers, this one always assigns its property, so no matching
            // entries gives an empty string rather than null.
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(myElementAttribute);
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].Attributes != null && nodeList[i].Attributes.GetNamedItem(myFiledReturnsAttribute) != null)
                {
                    retNames.Append(nodeList[i].Attributes.GetNamedItem(myFiledReturnsAttribute).Value.ToString());

                    // Separators are placed by node index, so three Entries with FormsetName A, B
                    // and C produce "A", newline, "B", newline, "C" with no trailing newline;
                    // AppendLine uses Environment.NewLine.
                    if (i != nodeList.Count - 1)
                    {
                        retNames.AppendLine();
                    }
                }
            }
            FiledReturnsData = retNames.ToString();
        }

        private void ParseEFHoldEmailRawList(String emailRawList)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(emailRawList);
            }
            catch (XmlException e)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error(e);
            }

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(myElementAttribute);
            for (int i = 0; i < nodeList.Count; i++)
            {
                // As with the transmit date, the last Entry carrying an Email attribute supplies
                // EmailData.
                if (nodeList[i].Attributes != null && nodeList[i].Attributes.GetNamedItem(myEmailAttribute) != null)
                {
                    EmailData = nodeList[i].Attributes.GetNamedItem(myEmailAttribute).Value.ToString();
                }
            }
        }

        #region Browser Navigate

        /// <summary>
        /// Defaults to Process.Start on first read; the internal setter lets code in the same
        /// assembly swap in another launcher before the command runs.
        /// </summary>
        internal StartProcessHandler ProcessLauncher
        {
            get
            {
                if (this.myProcessLauncher == null)
                {
                    this.myProcessLauncher = new StartProcessHandler(Process.Start);
                }
                return this.myProcessLauncher;
            }
            set
            {
                this.myProcessLauncher = value;
            }
        }

        #endregion
        #endregion Helpers
   }
}
