/*
 * Logs network traffic for a debug view. The view model subscribes to web transaction events on
 * the service mediator and renders each Simple-source request or response as a colour-coded
 * section of a FlowDocument. It can clear the log or save it as RTF to the system temp folder,
 * which it then opens. Start and Release subscribe and unsubscribe the same handler, and the user
 * control only loads its XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.UI.Wpf;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    /// <summary>
    /// Interaction logic for NetworkTrafficDebugView.xaml
    /// </summary>
    public partial class NetworkTrafficDebugView : UserControl
    {
        public NetworkTrafficDebugView()
        {
            InitializeComponent();
        }
    }

    public class NetworkTrafficDebugViewModel : ViewModelBase
    {
        private FlowDocument myTrafficDocument;
        private RelayCommand myClearTrafficCommand;
        private RelayCommand mySaveTrafficCommand;

        public NetworkTrafficDebugViewModel()
        {
            // Seeds the log with a heading; each transaction is appended below it as a section.
            FlowDocument doc = new FlowDocument();
            Paragraph p = new Paragraph();
            p.Inlines.Add(new Run("Network Traffic"));
            doc.Blocks.Add(p);
            TrafficDocument = doc;
        }

        public void Start()          
        {
            ServiceMediator.EventMediator.Subscribe(EasyStepDebugTransactions.WebTransaction, WebTransactionHandler);
        }

        public void Release()       
        {
            ServiceMediator.EventMediator.Unsubscribe(EasyStepDebugTransactions.WebTransaction, WebTransactionHandler);
        }

        public FlowDocument TrafficDocument
        {
            get
            {
                return myTrafficDocument;
            }
            set
            {
                myTrafficDocument = value;
                OnPropertyChanged("TrafficDocument");
            }
        }

        internal void WebTransactionHandler(object sender, EventArgs args)
        {
            EasyStepDebugWebTransactionEventArgs webEventArgs = args as EasyStepDebugWebTransactionEventArgs;
            // Only events from the Simple source are logged; other sources and other argument
            // types are ignored.
            if (webEventArgs != null && webEventArgs.Source == WebDataSource.Simple)
            {
                Section doc = new Section();
                Paragraph p = new Paragraph();
                doc.Blocks.Add(p);

                // Responses get a blue background and requests a green one, each headed by a bold
                // 14-point title.
                if (webEventArgs.IsResponse)
                {
                    // Light blue
                    doc.Background = System.Windows.Media.Brushes.LightBlue;
                    Run r = new Run(webEventArgs.Title + " - Response:");
                    r.FontSize = 14;
                    r.FontWeight = System.Windows.FontWeights.Bold;
                    p.Inlines.Add(r);
                }
                else
                {
                    // Light green
                    doc.Background = System.Windows.Media.Brushes.LightGreen;
                    Run r = new Run(webEventArgs.Title + " - Request:");
                    r.FontSize = 14;
                    r.FontWeight = System.Windows.FontWeights.Bold;
                    p.Inlines.Add(r);
                }

                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new LineBreak());

                // Null or empty data turns the section coral and shows an error line in place of a
                // body.
                if (string.IsNullOrEmpty(webEventArgs.Data))
                {
                    doc.Background = System.Windows.Media.Brushes.LightCoral;
                    p.Inlines.Add(new Run($"Error in Response"));
                }
                else if (webEventArgs.DataType == WebDataType.String)
                {
                    // String payloads are shown as text with NUL characters swapped for spaces.
                    p.Inlines.Add(new Run(CleanData(webEventArgs.Data)));
                }
                else
                {
                    // Non-string payloads are rendered into the section by PrettyXmlConverter.
                    PrettyXmlConverter converter = new PrettyXmlConverter();
                    converter.RenderToSection(doc, webEventArgs.Data);
                }
                // Appended to the current document, then change notification refreshes the viewer.
                TrafficDocument.Blocks.Add(doc);
                OnPropertyChanged("TrafficDocument");
            }
        }

        private static string GetTempPath()
        {
            return System.IO.Path.GetTempPath();
        }

        /// <summary>
        /// Replaces each NUL character with a space, keeping the length.
        /// </summary>
        private string CleanData(string data)
        {
            return data.Replace('\0', ' ');
        }

        /// <summary>
        /// Save the document to a file
        /// </summary>
        internal void SaveTrafficDocument()
        {
            if (TrafficDocument != null)
            {
                // Spans the whole document, heading and all sections, for RTF export.
                TextRange documentAsFormattedText = new TextRange(TrafficDocument.ContentStart, TrafficDocument.ContentEnd);
                if (documentAsFormattedText.CanSave(System.Windows.DataFormats.Rtf))
                {
                    // Saves to the user's temp folder and opens that folder afterwards.
                    string partnerTempFolder = GetTempPath();
                    // CreateNew throws if the file exists; the GUID in a name like
                    // NetworkLog_<guid>.RTF makes each save a new file.
                    FileStream fileOut = new FileStream(System.IO.Path.Combine(partnerTempFolder, "NetworkLog_" + Guid.NewGuid().ToString() + ".RTF"), System.IO.FileMode.CreateNew, FileAccess.Write);
                    using (fileOut)
                    {
                        documentAsFormattedText.Save(fileOut, DataFormats.Rtf);
                    }
                    // The folder is opened only after the file is written and the stream disposed.
                    Kernel.ProcessStart.Instance.StartAtUrl(partnerTempFolder);
                }
            }
        }

        /// <summary>
        /// ClearTrafficCommand
        /// </summary>
        public ICommand ClearTrafficCommand
        {
            get
            {
                if (myClearTrafficCommand == null)
                {
                    myClearTrafficCommand = new RelayCommand(() =>
                    {
                        ExecuteClearEFileTransactions();
                    });
                }
                return myClearTrafficCommand;
            }
        }

        private void ExecuteClearEFileTransactions()
        {
            if (IsInDesignMode)
            {
                return;
            }
            // The fresh document has no heading paragraph, unlike the constructor's.
            TrafficDocument = new FlowDocument();
        }

        /// <summary>
        /// SaveTrafficCommand
        /// </summary>
        public ICommand SaveTrafficCommand
        {
            get
            {
                if (mySaveTrafficCommand == null)
                {
                    mySaveTrafficCommand = new RelayCommand(() =>
                    {
                        // Runs the RTF save of the traffic log.
                        ExecuteSaveEFileTransactions();
                    });
                }
                return mySaveTrafficCommand;
            }
        }

        private void ExecuteSaveEFileTransactions()
        {
            if (IsInDesignMode)
            {
                return;
            }
            SaveTrafficDocument();
        }
    }
}
