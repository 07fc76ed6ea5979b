using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;

using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Support
{
   /// <summary>
   /// Use this  class to launch the ProblemReporter.  By providing the license number, offering code and
   /// other details of your application, users can electronically submit problem reports to Intuit Support.
   /// </summary>
   /// <example>
   /// <code>
   /// using System;
   /// using Intuit.Jalrato.Map.Features.EntitlementClient.Api;
   /// 
   /// namespace APIDoc
   /// {
   ///    class Program
   ///    {
   ///       static void Main (string[] args)
   ///       {
   ///          ProblemReporter problemReporter = null;
   ///          
   ///          try
   ///          {
   ///             EntitlementParam entitlementParam = new EntitlementParam("E-ACCOUNTANTS", "LICENSENUM", "CODE", "JD", "TSTSVC", "DEV");
   ///
   ///             Manifest manifest = new Manifest("manifest.oem");
   ///             manifest.SetEntitlementParam(entitlementParam);
   ///
   ///             ProblemReporter problemReporter = manifest.GetProblemReporter();
   ///
   ///             problemReporter.Launch(null);
   ///          }
   ///          catch (Exception e)
   ///          {
   ///             Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.API_AREA);
   /// 
   ///             if (errorLog != null)
   ///             {
   ///                errorLog.Write("Launching Problem Reporter failed: ", e);
   ///             }
   /// 
   ///             Console.WriteLine(e.Message);
   ///          }
   ///          finally
   ///          {
   ///             if (problemReporter != null)
   ///             {
   ///                problemReporter.Close();
   ///             }
   ///          }
   ///       }
   ///    }
   /// }
   /// </code>
   /// </example>
   [ClassInterface(ClassInterfaceType.None)]
   [ComVisible(false)]
   [EditorBrowsable(EditorBrowsableState.Never)]
   public class ProblemReporter: IProblemReporter
   {
      private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
#region Member Data
      private string mOfferingCode = "";
      private string mLicenseNumber = "";
#endregion

      internal ProblemReporter()
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }

#if API

      /// <summary>
      /// OfferingCode is an optional parameter
      /// </summary>
#endif
      public string OfferingCode
      {
         get
         {
            try
            {
               mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
               return mOfferingCode;
            }
            catch (Exception e)
            {
               mLog.Error(e);
               throw;
            }
         }
         set
         {
            try
            {
               mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), value);
               if (value != null)
               {
                  mOfferingCode = value;
               }
            }
            catch (Exception e)
            {
               mLog.Error(e);
               throw;
            }

         }
      }

#if API

      /// <summary>
      /// LicenseNunmber is an optional parameter
      /// </summary>
#endif
      public string LicenseNumber
      {
         get
         {
            try
            {
               mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
               return mLicenseNumber;
            }
            catch (Exception e)
            {
               mLog.Error(e);
               throw;
            }
         }
         set
         {
            try
            {
               mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), value);
               if (value != null)
               {
                  mLicenseNumber = value;
               }
            }
            catch (Exception e)
            {
               mLog.Error(e);
               throw;
            }
         }
      }

#if API
      /// <summary>
      /// Launch the Problem Reporter
      /// </summary>
      /// <param name="parentWindow">Handle to the parent window.  If null, handle of the foreground window
      /// is used.</param>
#endif
      public void Launch(IntPtr parentWindow)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), parentWindow);
            LogDetails();
         }
         catch (Exception e)
         {
            mLog.Error(e);
         }

         try
         {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            ProblemReport report = new ProblemReport(new ProductInfo("Entitlement Client", "Windows", version.ToString(), ""));

            QuickBaseReportSender reportSender = new QuickBaseReportSender(report);
            reportSender.QuickBaseTicket = "YOUR_QUICKBASE_TICKET";
            reportSender.ApplicationId = "YOUR_QUICKBASE_APP_ID";
            reportSender.ReportFileFieldName = "Report File";
            reportSender.UserCommentsFieldName = "Problem Description";
            reportSender.AddReportField("License_Number", mLicenseNumber);
            reportSender.AddReportField("Offering_Code", mOfferingCode);
            FileVersionInfo fv = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            reportSender.AddReportField("Version", fv.FileVersion);

            report.AddInfo(new AssemblyDetailInfo("Intuit.Jalrato.Map.EntitlementClient.Api, Version=4.0.0.0, Culture=neutral, PublicKeyToken=a922845d7afbdebc"));
            report.AddInfo(new AssemblyDetailInfo("Intuit.Jalrato.Map.EntitlementClient.Api, Version=3.0.0.0, Culture=neutral, PublicKeyToken=a922845d7afbdebc"));
            report.AddInfo(new AssemblyDetailInfo("Intuit.Jalrato.Map.EntitlementClient.Api, Version=2.0.0.0, Culture=neutral, PublicKeyToken=a922845d7afbdebc"));
            report.AddInfo(new AssemblyDetailInfo("Intuit.EntitlementClient, Version=1.0.0.29, Culture=neutral, PublicKeyToken=a922845d7afbdebc"));

            string commonFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            DirectoryInfo clientCommonDirectory = new DirectoryInfo(DirectoryUtilities.GetCommonDirectoryLocation());
            report.AddInfo(new DirectoryDetailInfo(clientCommonDirectory.FullName));

            string dataFolder = DirectoryUtilities.GetDataDirectoryLocation();
            DirectoryInfo clientDataDirectory = new DirectoryInfo(dataFolder);

            // Attach every file in the data folder
            foreach (FileInfo fi in clientDataDirectory.GetFiles())
            {
               report.AddAttachment(fi.FullName);
            }

            string commonAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            DirectoryInfo ClientDataFolder = new DirectoryInfo(DirectoryUtilities.GetDataDirectoryLocation());
            report.AddInfo(new DirectoryDetailInfo(ClientDataFolder.FullName));

            report.AddInfo(new ServiceInfo("Intuit Entitlement Service"));
            report.AddInfo(new ServiceInfo(ConfigurationUtilities.GetEntitlementClientServiceName()));

            WinFormsViewConfiguration viewConfiguration = new WinFormsViewConfiguration();
            viewConfiguration.HeaderWhenSolutionNotFound = "The application has encountered a problem and needs to close.  We are sorry for any inconvenience.";

            NativeWindow hostWindow = new NativeWindow();
            hostWindow.AssignHandle(parentWindow);

            viewConfiguration.Owner = hostWindow;
            viewConfiguration.Title = "Problem Reporter";
            viewConfiguration.AppShortName = "product";
            viewConfiguration.BodyBackgroundColor = SystemColors.ControlLightLight;

            ProblemReportController problemReportController = new ProblemReportController(reportSender, viewConfiguration);
            problemReportController.ShowModal(ProblemReportOperation.ValidateReport);

            // There are few references to c# objects within ocx that are left open.  Displaying further UI
            // without this GC call would result in #cs objects being finalized in a different thread together with UI thread.
            // Hence would result in cross thread op exception.
            GC.Collect();
         }
         catch (Exception e)
         {
            mLog.Error(e);
         }
      }

      /// <exclude />
      private void LogDetails()
      {
         try
         {
            mLog.Info("Logging diagnostic information");

            foreach (Manifest manifest in Manifest.GetCachedManifests())
            {
               manifest.LogDetails();
            }

            EntitlementDataStore edsObj = EntitlementDataStore.GetEntitlementDataStore();
            if (null != edsObj)
            {
               edsObj.LogDetails();
            }

            if (mLicenseNumber == "" || mLicenseNumber == null || mOfferingCode == "" || mOfferingCode == null)
            {
               mLog.Info("License Number and Offering Code not provided. Unable to get additional details.");
            }

            else if (!(edsObj.IsEntitlementInstalled(mLicenseNumber, mOfferingCode)))
            {
               mLog.Info(String.Format("{0}:{1} is not installed", mLicenseNumber, mOfferingCode));
            }
            else
            {
               mLog.Info(String.Format("{0}:{1} is installed", mLicenseNumber, mOfferingCode));
            }
            mLog.Info("Done Logging diagnostic information");

         }
         catch (Exception e)
         {
            mLog.Error(e);
         }
      }
   }

}
