/*
 * Builds bindable lists of selected formsets and taxpayer PINs from two XML-encoded easy-step
 * values read in the constructor, and routes the screen's help, back and transmit commands. Each
 * value, when non-empty, is loaded into an XmlDocument, and its ENTRY elements become
 * SelectedFormsetInfo or TaxpayerPinInfo items. Parsing the PINs also picks singular or plural
 * introduction text from how many PIN entries were found.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Windows.Input;

using IntuitDalvevikMapFactory = Intuit.Dalvevik.Map.Factory;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ElectronicFiling
{
    public class ElectronicFilingTransmitViewModel : ViewModelBase
    {
        #region Variables

        private string mySignatureIntroduction;
        /// <summary>
        /// Chosen in ParsePinRawList; the plural text is used only when more than one PIN entry is
        /// parsed.
        /// </summary>
        private string kSignatureIntroductionSingle = "Here is the information on your tax return signature that we already gathered.";
        private string kSignatureIntroductionMultiple = "Here is the information on your tax return signatures that we already gathered.";
        /// <summary>
        /// Both collections stay null unless the matching easy-step value is non-empty. Their
        /// setters raise no change notification, so only collections assigned during construction
        /// are seen by a view bound afterwards.
        /// </summary>
        private ObservableCollection<SelectedFormsetInfo> mySelectedFormsetsCollection;
        private ObservableCollection<TaxpayerPinInfo> myTaxpayerPinCollection;
        private RelayCommand<string> myActionCommand;

        /// <summary>
        /// The tag name is upper-case ENTRY here, and GetElementsByTagName is case-sensitive, so
        /// elements named Entry would be skipped.
        /// </summary>
        private string myElementAttribute = "ENTRY";
        private string myFormsetNameAttribute = "FormsetName";
        private string myFirstNameAttribute = "FirstName";
        private string myPinAttribute = "Pin";

        private const string kSelectedFormsets = "ElectronicFilingTransmit.SelectedFormsets";
        private const string kTaxpayerPin = "ElectronicFilingTransmit.TaxpayerPin";

        #endregion Variables

        #region Properties

        public string SignatureIntroduction
        {
            get
            {
                return mySignatureIntroduction;
            }
            set
            {
                mySignatureIntroduction = value;
                OnPropertyChanged("SignatureIntroduction");
            }
        }

        public ObservableCollection<SelectedFormsetInfo> SelectedFormsetsCollection
        {
            get
            {
                return mySelectedFormsetsCollection;
            }
            set
            {
                mySelectedFormsetsCollection = value;
            }
        }

        public ObservableCollection<TaxpayerPinInfo> TaxpayerPinCollection
        {
            get
            {
                return myTaxpayerPinCollection;
            }
            set
            {
                myTaxpayerPinCollection = value;
            }
        }

        /// <summary>
        /// Returns action command.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                // Created once on first read and reused afterwards.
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

            // Parameters are matched exactly and case-sensitively; unrecognised values only reach
            // the trace log.
            if (param == "TransmitExplainThis")
            {
                InterviewPresenter ip = IntuitDalvevikMapFactory.Ioc.TryResolve<InterviewPresenter>();
                if (ip != null)
                {
                    string pageid = "Scr50011";
                    ip.ShowHelp(HelpType.Index, pageid, true);
                }
            }
            else if (param == "TransmitBack")  // "TransmitBack"
            {
                Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().SetUserControlResultCode(ResultCodes.kEPRC_Back); //back
            }
            else if (param == "TransmitNow")  // "TransmitNow"
            {
                // Only the done result code is set here; this class sends nothing itself.
                Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().SetUserControlResultCode(ResultCodes.kEPRC_Done);
            }
        }

        #endregion Process Events

        #region Constructor

        public ElectronicFilingTransmitViewModel()
        {
            // Length is read on the returned string, so a null result would throw; an empty one
            // leaves SelectedFormsetsCollection null.
            string rtnInformation = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().GetEasyStepValue(kSelectedFormsets);
            if (rtnInformation.Length > 0)
            {
                this.ParseFormsetsInReturnRawList(rtnInformation);
            }
            // When the PIN value is empty, SignatureIntroduction is never set and stays null.
            string pin = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().GetEasyStepValue(kTaxpayerPin);
            if (pin.Length > 0)
            {
                this.ParsePinRawList(pin);
            }
        }

        #endregion Constructor

        #region Helpers

        private void ParseFormsetsInReturnRawList(String formsetsInReturnRawList)
        {
            // The collection is created before loading, so malformed or entry-less XML still
            // yields an empty, non-null list.
            SelectedFormsetsCollection = new ObservableCollection<SelectedFormsetInfo>();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(formsetsInReturnRawList);
            }
            catch (XmlException e)
            {
                // A parse error is only logged, letting the constructor finish with whatever
                // entries the document holds.
                Intuit.Dalvevik.Map.Logger.Instance().Error(e);
            }

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(myElementAttribute);
            for (int i = 0; i < nodeList.Count; i++)
            {
                // Entries without FormsetName are skipped, and the list follows document order.
                if (nodeList[i].Attributes != null && nodeList[i].Attributes.GetNamedItem(myFormsetNameAttribute) != null)
                {
                    SelectedFormsetsCollection.Add(new SelectedFormsetInfo(nodeList[i].Attributes.GetNamedItem(myFormsetNameAttribute).Value.ToString()));
                }
            }
        }

        private void ParsePinRawList(String pinRawList)
        {
            TaxpayerPinCollection = new ObservableCollection<TaxpayerPinInfo>();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(pinRawList);
            }
            catch (XmlException e)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error(e);
            }

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(myElementAttribute);
            for (int i = 0; i < nodeList.Count; i++)
            {
                // An entry needs both FirstName and Pin to be added; TaxpayerPinInfo turns the
                // name into a possessive label.
                if (nodeList[i].Attributes != null && nodeList[i].Attributes.GetNamedItem(myFirstNameAttribute) != null && nodeList[i].Attributes.GetNamedItem(myPinAttribute) != null)
                {
                    TaxpayerPinCollection.Add(new TaxpayerPinInfo(nodeList[i].Attributes.GetNamedItem(myFirstNameAttribute).Value.ToString(), nodeList[i].Attributes.GetNamedItem(myPinAttribute).Value.ToString()));
                }
            }

            // Example: two complete entries give a Count of 2 and the plural text; zero or one
            // entry gives the singular text.
            this.SignatureIntroduction = (TaxpayerPinCollection.Count > 1) ? kSignatureIntroductionMultiple : kSignatureIntroductionSingle;
        }

        #endregion Helpers
    }
}
