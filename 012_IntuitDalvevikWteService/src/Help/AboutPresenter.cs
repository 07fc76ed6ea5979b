using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Delivery;
using System.IO;
using System.Text;
using Intuit.Dalvevik.Wte.Service.Reporter;
using DataFormats = System.Windows.DataFormats;


namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// This will use MVP for about box
    /// </summary>
    public class AboutPresenter : INotifyPropertyChanged
    {        
        #region INotifyPropertyChanged Members
        
        /// <summary>
        /// Backing delegate for the PropertyChanged event; it is null until someone subscribes, so
        /// every setter checks it before invoking.
        /// </summary>
        PropertyChangedEventHandler myChangedEventHandler;
        string myCopyrightFileName = "version.dat";
        string myCopyrightText = "";

        /// <summary>
        /// Joined to the configured install directory with a backslash; its contents are parsed as
        /// RTF, not plain text.
        /// </summary>
        string myLicenseFileName = "license.txt";
        string myLicenseText = "";

        string myPrivacyTextFileName = "PrivacyInfo.rtf";

        /// <summary>
        /// Both lists start empty, so bound views see a non-null value before
        /// GatherExternalVersionDetails or GatherInternalVersionDetails runs.
        /// </summary>
        DeliveryServiceVersionList myExternalVersionDetails = new DeliveryServiceVersionList();
        DeliveryServiceVersionList myInternalVersionDetails = new DeliveryServiceVersionList();

        public AboutPresenter()
        {
		}

        public string  CopyrightText
        {
            get { return myCopyrightText;}

            set
            {
                myCopyrightText = value;
                if (myChangedEventHandler != null)
                {
                    myChangedEventHandler(this, new PropertyChangedEventArgs("CopyrightText"));
                }
            }
        }

        public void ReadCopyrightFile()
        {
            try
            {
                string strFileName
                                    = PathFinder.CombineWithAbsolutePathOfCallingAssembly(myCopyrightFileName);

                System.Text.StringBuilder sbStrings = new System.Text.StringBuilder();
                string[] strLines = System.IO.File.ReadAllLines(strFileName, System.Text.Encoding.Default);
                foreach (String strLine in strLines)
                {
                    sbStrings.AppendLine(strLine);
                }

                CopyrightText = sbStrings.ToString();
                
            }
            catch (System.IO.FileNotFoundException FileNotFoundException)
            {
                //ignore the exception. This will happen in case of development enviroment
                Logger.Instance().Error(FileNotFoundException);
            }
            catch (System.IO.DirectoryNotFoundException DirNotFoundException)
            {
                Logger.Instance().Error(DirNotFoundException);
            }       
        }

        public string  LicenseText
        {
            get{ return myLicenseText;}

            set
            {
                myLicenseText = value;
                if (myChangedEventHandler != null)
                {
                    myChangedEventHandler(this, new PropertyChangedEventArgs("LicenseText"));
                }
            }
        }

        /// <summary>
        /// If the UninstallInfo.InstDir setting is empty, nothing is read and LicenseText keeps its
        /// old value.
        /// </summary>
        public void ReadLicenseFile()
        {
            try
            {
                // Use uninstall information to determine which location to read files from
                IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.ProductConfiguration);
                string strFileName = config.GetString("UninstallInfo.InstDir", string.Empty);
                // This WinForms RichTextBox is never shown; it only converts the file's RTF into
                // plain text.
                System.Windows.Forms.RichTextBox rtb = new System.Windows.Forms.RichTextBox();

                if (strFileName != null && strFileName.Length > 0)
                {
                    strFileName = strFileName.ToString()+ "\\"+ myLicenseFileName.ToString();
                    using (System.IO.StreamReader Reader = System.IO.File.OpenText(strFileName))
                    {
                        rtb.Rtf = Reader.ReadToEnd();
                    }

                    // RichTextBox.Text separates lines with "\n" alone, so they are widened to
                    // "\r\n". For example, "a\nb" becomes "a\r\nb".
                    LicenseText = rtb.Text.Replace("\n", "\r\n");

                }
            }
            catch (System.IO.FileNotFoundException FileNotFoundException)
            {
                //ignore the exception. This will happen in case of development enviroment
                Logger.Instance().Error(FileNotFoundException);
            }
            catch (System.IO.DirectoryNotFoundException DirNotFoundException)
            {
                Logger.Instance().Error(DirNotFoundException);
            }       
		}

        /// <summary>
        /// Loads the privacy RTF straight into the given WPF control rather than into a property.
        /// The TextRange covers the whole document, so Load replaces whatever content the control
        /// held.
        /// </summary>
        public void LoadPrivacyInfoFile(System.Windows.Controls.RichTextBox rtfControl)
        {
            try
            {
                // Use uninstall information to determine which location to read files from
                IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.ProductConfiguration);
                string strFileName = config.GetString("UninstallInfo.InstDir", string.Empty);

                if (strFileName != null && strFileName.Length > 0)
                {
                    strFileName = strFileName.ToString() + "\\" + myPrivacyTextFileName.ToString();
                    using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                    {
                        TextRange tr = new TextRange(rtfControl.Document.ContentStart, rtfControl.Document.ContentEnd);
                        tr.Load(fs, DataFormats.Rtf);
                    }
                }
            }
            catch (System.IO.FileNotFoundException FileNotFoundException)
            {
                //ignore the exception. This will happen in case of development enviroment
                Logger.Instance().Error(FileNotFoundException);
            }
            catch (System.IO.DirectoryNotFoundException DirNotFoundException)
            {
                Logger.Instance().Error(DirNotFoundException);
            }
            catch (IOException ioException)
            {
                Logger.Instance().Error(ioException);
            }
        }

        /// <summary>
        /// Forwards to the MetricsEventService singleton and raises no PropertyChanged. If the
        /// access throws FileNotFoundException, the getter logs it and reports false, and the
        /// setter logs it and drops the value.
        /// </summary>
        public bool ToggleMetricsSendingSwitch
        {
            get
            {
                try
                {
                    return MetricsEventService.Instance.EnableService;
                }
                catch (System.IO.FileNotFoundException FileNotFoundException)
                {
                    Logger.Instance().Error("Metrix Event Service Disabled");
                    Logger.Instance().Error(FileNotFoundException);
                }

                return false;
            }
            set
            {
                try
                {
                    MetricsEventService.Instance.EnableService = value;
                }
                catch (System.IO.FileNotFoundException FileNotFoundException)
                {
                    Logger.Instance().Error("Metrix Event Service Disabled");
                    Logger.Instance().Error(FileNotFoundException);
                }
            }
        }

        public DeliveryServiceVersionList  ExternalVersionDetails
        {
            get { return myExternalVersionDetails;}

            set
            {
                // A null value is ignored without a notification, so this list is never null.
                if (value != null)
                {
                    myExternalVersionDetails = value;
                    if (myChangedEventHandler != null)
                    {
                        myChangedEventHandler(this, new PropertyChangedEventArgs("ExternalVersionDetails"));
                    }
                }
            }
        }

        /// <summary>
        /// Asks the command mediator for the delivery service instance. If the result is null or
        /// not an IDeliveryService, the list is left unchanged. Unlike
        /// GatherInternalVersionDetails, this method catches nothing.
        /// </summary>
        public void GatherExternalVersionDetails()
        {
            IDeliveryService rService = ServiceMediator.CommandMediator.Publish
                ("Intuit.Dalvevik.Wte.Service.Delivery.IDeliveryServiceInstance", this, new EventArgs()) as IDeliveryService;

            if (rService != null)
            {
                ExternalVersionDetails = rService.GetInstalledList();
            }
        }

        public DeliveryServiceVersionList InternalVersionDetails
        {
            get { return myInternalVersionDetails; }

            set
            {
                // Unlike ExternalVersionDetails, this setter accepts null and still raises the
                // notification.
                myInternalVersionDetails = value;
                if (myChangedEventHandler != null)
                {
                    myChangedEventHandler(this, new PropertyChangedEventArgs("InternalVersionDetails"));
                }
            }
        }
        
        /// <summary>
        /// Uses the same mediator lookup as GatherExternalVersionDetails, but a
        /// FileNotFoundException from the lookup or the call is logged instead of propagated.
        /// </summary>
        public void GatherInternalVersionDetails()
        {
            try
            {
                IDeliveryService rService = ServiceMediator.CommandMediator.Publish
                    ("Intuit.Dalvevik.Wte.Service.Delivery.IDeliveryServiceInstance", this, new EventArgs()) as IDeliveryService;

                if (rService != null)
                {

                    InternalVersionDetails = rService.GetInternalVersionDetails();
                }
                
            }
            catch (System.IO.FileNotFoundException FileNotFoundException)
            {
                Logger.Instance().Error(FileNotFoundException);
            }
        }


        /// <summary>
        /// Custom accessors lock on the instance so that simultaneous subscribe and unsubscribe
        /// calls cannot lose one another's delegate combination. The setters read the delegate
        /// without taking this lock.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (this)
                {
                    myChangedEventHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    myChangedEventHandler -= value;
                }
            }
        }

        #endregion
    }
}
