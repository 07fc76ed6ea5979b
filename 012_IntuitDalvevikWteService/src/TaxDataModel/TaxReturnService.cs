/*
 * Lists tax returns recorded under the current user's registry, finds prior-year returns to
 * transfer, removes stale registry entries, reads report values from the active return and runs a
 * cancellable background disk scan. Registry paths come from configuration as a year key plus a
 * template id, whose values map names to file paths, with a Status subkey that holds the same
 * value names. InsertExistingReturnsFromRegistryKey lists a return only when both entries exist
 * and the file is on disk; otherwise it calls DeleteReturn. The background scan reports each found
 * file through one callback under a lock and uses per-scan token objects to stop superseded or
 * cancelled work, ending with a null notification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Factory;
using SystemFix = Intuit.Dalvevik.Map.SystemFix;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Microsoft.Win32;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  public class TaxReturnService : ITaxReturnService
  {
    /// <summary>
    /// These are keys into the configuration section, not registry paths; the values stored under
    /// the two registry-key names are paths under HKEY_CURRENT_USER.
    /// </summary>
    public const string CurrentYearRegistryKey = "Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.CurrentYearRegistryKey";
    public const string TurboTaxScanDirectories = "Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.TurboTaxScanDirectories";
    public const string BackgroundScanRootFoldersKey = "Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.BackgroundScanRootFoldersKey";
    public const string TurboTaxScanExtension = "Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.TurboTaxScanExtension";
    public const string PreviousYearRegistryKey = "Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.PreviousYearRegistryKey";
    private const string kTaxReturnManagerCannotListFilesErrorMessage = "Darn. TurboTax cannot list the tax file(s) that you saved in the below folder(s) because you no longer have the right permissions.";

    private static ITaxReturnService myTaxReturnService;
    /// <summary>
    /// Every get asks the container first, so any registered instance, including one given to the
    /// internal setter, wins; a new service is created and registered only when none is found, and
    /// the static field is overwritten on each read.
    /// </summary>
    public static ITaxReturnService Instance
    {
      get
      {
        myTaxReturnService = Ioc.TryResolve<ITaxReturnService>();

        if (myTaxReturnService == null)
        {
          myTaxReturnService = new TaxReturnService();
          Ioc.Register(myTaxReturnService);
        }

        return myTaxReturnService;
      }

      internal set
      {
        myTaxReturnService = value;
        Ioc.Register(myTaxReturnService);
      }
    }

    /// <summary>
    /// Filled in by InsertExistingReturnsFromRegistryKey through Instance when a folder permission
    /// check reports a problem; otherwise it stays empty.
    /// </summary>
    private string myDirectoryPermissionError = string.Empty;
    /// <summary>
    /// A non-null callback marks a background scan as active; Start refuses to begin another while
    /// it is set, and clearing it cancels the running scan.
    /// </summary>
    private Action<ReturnInfo> myScanCallback;
    private object myScanSentry = new object();
    /// <summary>
    /// Identifies the most recently started scan; a worker whose own token differs knows a newer
    /// scan has replaced it.
    /// </summary>
    private object myScanToken;
    /// <summary>
    /// Thread-static, so each worker thread keeps the token of the scan it runs and compares it
    /// against myScanToken.
    /// </summary>
    [ThreadStatic]
    private static object myWorkerScanToken;

    internal TaxReturnService()
    {
    }

    public IList<ReturnInfo> GetExistingReturns()
    {
      return GetExistingReturnsList();
    }

    public IList<ReturnInfo> TransferableReturns
    {
      get
      {
        return GetTransferableReturnsList();
      }
    }

    public IList<ReturnInfo> TransferableBizReturns
    {
      get
      {
        return GetTransferableBizReturnsList();
      }
    }

    public TaxFileFormat GetLatestTaxFileFormat()
    {
      return TaxFileFormatManager.GetLatestFileFormat();
    }

    public bool TransferReturn(string fileName)
    {
      return false;
    }

    public bool DeleteReturn(string fileName, string templateId)
    {
      bool isReturnDeleted = false;
      string regKey = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(TaxReturnService.CurrentYearRegistryKey, "");
      if (string.IsNullOrEmpty(regKey))
      {
        Logger.Instance().Error("Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.DeleteReturn() - Missing CurrentYearRegistryKey in WntaConfiguratino; Returning Empty List");
        return isReturnDeleted;
      }

      // For example, the key "Root" and the template "T1" give "Root\T1\", and the Status subkey
      // becomes "Root\T1\Status\".
      regKey = regKey + "\\" + templateId + "\\";
      RegistryKey existingReturn = null;
      RegistryKey status = null;

      try
      {
        // Both keys are opened writable because values are deleted from them; a missing key gives
        // null, and nothing is deleted.
        existingReturn = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey, true);

        string path = string.Format("{0}{1}",
                                       regKey,
                                       @"Status\");
        status = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);

        if (null != existingReturn)
        {
          string[] valueNames = existingReturn.GetValueNames();
          string valueNameToRemove = string.Empty;
          // The file path is matched against each value's data, not its name; only the first match
          // is taken, and the same value name is then removed from Status.
          foreach (string valueName in valueNames)
          {
            object valueObject = existingReturn.GetValue(valueName);
            if (null != valueObject)
            {
              if (fileName == valueObject.ToString())
              {
                valueNameToRemove = valueName;
                break;
              }
            }
          }

          if (!string.IsNullOrEmpty(valueNameToRemove))
          {
            // throwOnMissingValue is true, so a missing value throws; the catch below logs it and
            // the method returns false.
            existingReturn.DeleteValue(valueNameToRemove, true);
          }

          if ((null != status) && (!string.IsNullOrEmpty(valueNameToRemove)))
          {
            status.DeleteValue(valueNameToRemove, true);
          }
        }

        // Reached whenever nothing threw, including when the key is absent or no value held the
        // path.
        isReturnDeleted = true;
      }
      catch (Exception e)
      {
        Logger.Instance().Error(e);
      }
      finally
      {
        // Both keys are closed whether or not a deletion threw.
        if (null != existingReturn)
        {
          existingReturn.Close();
        }
        if (null != status)
        {
          status.Close();
        }
      }

      return isReturnDeleted;

    }

    public TransferReportData TransferReport
    {
      get
      {
        // Each read of this property builds a new context from the active project and queries the
        // transfer service once per field.
        TaxReturnProjectContext context = new TaxReturnProjectContext(Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject);

        TransferReportData transferReportData = new TransferReportData
        {
          // Personal information TP
          TaxPayerFirstName = TransferReturnService.Instance.GetFormFieldValue(context, "FINFOWKS.TFN"),
          TaxPayerLastName = TransferReturnService.Instance.GetFormFieldValue(context, "FINFOWKS.TLN"),
          TaxPayerMiddleInitial = TransferReturnService.Instance.GetFormFieldValue(context, "FINFOWKS.TMI"),
          TaxPayerSuffix = TransferReturnService.Instance.GetFormFieldValue(context, "FINFOWKS.TSF"),

          // Personal information SP
          SpouseFirstName = TransferReturnService.Instance.GetFormFieldValue(context, "FINFOWKS.SFN"),
          SpouseLastName = TransferReturnService.Instance.GetFormFieldValue(context, "FINFOWKS.SLN"),
          SpouseMiddleInitial = TransferReturnService.Instance.GetFormFieldValue(context, "FINFOWKS.SMI"),
          SpouseSuffix = TransferReturnService.Instance.GetFormFieldValue(context, "FINFOWKS.SSF"),

          //Form data
          Address = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.ACCTADDR"),
          AdjustedGrossIncome = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.ADJINC"),
          CityStateZip = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.ACCTCSZ"),
          Credits = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.CREDS"),
          DeductionsTaken = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.DEDS"),
          EmailAddress = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.ACCTEML"),
          FederalRebates = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.FEDREB"),
          FederalRefund = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.FEDREF"),
          FederalBalanceDue = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.FEDDUE"),
          FilingMethod = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.FILEMETH"),
          FilingStatus = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.FILESTAT"),
          FormsEnteredOrImported = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.FORMSENT"),
          Name = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.ACCTNAME"),
          Phone = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.ACCTPHO"),
          StateRefund = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.STREF"),
          StateBalanceDue = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.STDUE"),
          Dependents = TransferReturnService.Instance.GetFormFieldValue(context, "FONLINE.DPNAME"),
        };

        return transferReportData;
      }
    }

    public YearToYearComparisonData YearToYearComparison
    {
      get
      {
        TaxReturnProjectContext context = new TaxReturnProjectContext(Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject);

        YearToYearComparisonData yearToYearData = new YearToYearComparisonData
        {
          LastYearDeduction = TransferReturnService.Instance.GetFormFieldValue(context, "FADVICE.BDANDC"),
          ThisYearDeduction = TransferReturnService.Instance.GetFormFieldValue(context, "FADVICE.DANDC"),
          LastYearIncome = TransferReturnService.Instance.GetFormFieldValue(context, "FADVICE.BINC"),
          ThisYearIncome = TransferReturnService.Instance.GetFormFieldValue(context, "FADVICE.INC"),
          LastYearTax = TransferReturnService.Instance.GetFormFieldValue(context, "FADVICE.BTAX"),
          ThisYearTax = TransferReturnService.Instance.GetFormFieldValue(context, "FADVICE.TAX"),
          LastYearWithHolding = TransferReturnService.Instance.GetFormFieldValue(context, "FADVICE.BWITHOLD"),
          ThisYearWithHolding = TransferReturnService.Instance.GetFormFieldValue(context, "FADVICE.WITHOLD"),
          PrevYearDataExists = TransferReturnService.Instance.GetFormFieldValue(context, "FADVICE.NODATA")
        };

        return yearToYearData;
      }
    }

    public bool HasFederalYearToYearTransfer
    {
      get
      {
        bool hasFederalYearToYear;

        TaxReturnProjectContext context = new TaxReturnProjectContext(Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject);

        // True exactly when the active return has a non-empty federal source conversion formset
        // id.
        if (string.IsNullOrEmpty(TransferReturnService.Instance.GetFederalSourceConversionFormsetId(context)))
        {
          hasFederalYearToYear = false;
        }
        else
        {
          hasFederalYearToYear = true;
        }

        return hasFederalYearToYear;
      }
    }

    public bool IsUnnamedTaxFile
    {
      get
      {
        TaxReturnProjectContext context = new TaxReturnProjectContext(Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject);

        return TransferReturnService.Instance.IsUnnamedTaxFile(context);
      }
    }

    public String DirectoryPermissionError
    {
      get
      {
        return myDirectoryPermissionError;
      }
      set
      {
        myDirectoryPermissionError = value;
      }
    }

    private static void ScanForTurboTaxFiles(IList<ReturnInfo> returns)
    {
      // An empty setting or the literal "NoDirectoriesToScan" skips the scan; otherwise only files
      // matching the fixed pattern below are collected.
      string scanDirectories = ConfigManager.GetString(ConfigConst.WntaConfiguration, TurboTaxScanDirectories, String.Empty);
      if (string.IsNullOrEmpty(scanDirectories) || scanDirectories.Equals("NoDirectoriesToScan"))
      {
        return;
      }

      string scanPatter = "*.tax2022";
      ScanForFilesInDirectory(returns, scanDirectories, scanPatter);
    }

    private static void ScanForFilesInDirectory(IList<ReturnInfo> returns, string scanDirectories, string scanPattern)
    {
      // Entries are separated by ';' and folder macros are expanded for each one;
      // Directory.GetFiles here lists only the top folder, and an error on one folder is logged
      // while the loop moves on to the next.
      string[] dirs = scanDirectories.Split(';');

      foreach (var directoryName in dirs)
      {
        string path = string.Empty;
        try
        {
          path = Intuit.Dalvevik.Map.Config.FolderMapperStrategy.ReplaceMacroFolder(directoryName);
          foreach (var filename in Directory.GetFiles(path, scanPattern))
          {
            ReturnInfo taxReturn = new ReturnInfo(filename, String.Empty, String.Empty);

            // Only occurs when two registered dirs have the same subdir, such as My Docs and My Docs\My Tax Returns
            if (!returns.Contains(taxReturn))
              returns.Add(taxReturn);
          }
        }
        catch (IOException e)
        {
          Logger.Instance().Error(e);
        }
        catch (UnauthorizedAccessException e)
        {
          Logger.Instance().Error(e);
        }
        catch (ArgumentException e)
        {
          // path is still empty here if ReplaceMacroFolder itself threw.
          Logger.Instance().Error("GetFiles failed with path argument [" + path + "].", e);
        }
        catch (AccessViolationException e)
        {
          Logger.Instance().Error(e);
        }
        catch (Exception e)
        {
          Logger.Instance().Error(e);
        }
      }
    }

    private static void InsertExistingReturnsFromRegistryKey(string regKey, IList<ReturnInfo> returnList, string templateId)
    {
      // Opened read-only; a missing key adds nothing.
      RegistryKey existingReturn = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey);
      if (null != existingReturn)
      {
        string[] valueNames = existingReturn.GetValueNames();
        if (null != valueNames)
        {
          // this dictionary is used to track the state registry entries for this template id; 
          // use the dictinary when we are enumerating the status registry key to determine the valuenames
          Dictionary<string, string> valueMap = new Dictionary<string, string>();
          // Registry value names are unique within one key, so Add cannot meet a duplicate; values
          // with null data are left out.
          foreach (string valuename in valueNames)
          {
            object rVal = existingReturn.GetValue(valuename);
            if (rVal != null)
            {
              valueMap.Add(valuename, rVal.ToString());
            }
          }

          // get the status subkey
          string status = string.Format("{0}{1}",
                                                   regKey,
                                                   @"Status\");
          RegistryKey existingReturnStatus = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(status);
          if (null != existingReturnStatus)
          {
            string permissionError = string.Empty;

            // enumerate all the names in the returns/status reg key
            string[] statusValueNames = existingReturnStatus.GetValueNames();
            // Only names present in both the base key and Status are considered, and the Status
            // data becomes the second ReturnInfo argument.
            foreach (string valueName in statusValueNames)
            {
              // value names should be the same with the base key
              if (valueMap.ContainsKey(valueName))
              {
                try
                {
                  // Each entry overwrites permissionError, so after the loop it holds the result
                  // for the last entry checked.
                  FileInfo fileInfo = new FileInfo(valueMap[valueName].Substring(0));
                  permissionError = SystemFix.FolderPermissions.EnsureFolderPermissions(fileInfo.DirectoryName);
                  if (!string.IsNullOrEmpty(permissionError))
                  {
                    permissionError = kTaxReturnManagerCannotListFilesErrorMessage;
                    permissionError += "\n\n" + fileInfo.DirectoryName;
                  }
                }
                catch (System.ArgumentException argumentEx)
                {
                  Logger.Instance().Error("Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.InsertExistingReturnsFromRegistryKey() - " + valueMap[valueName] + " has " + argumentEx.Message);
                }

                object fileExists = existingReturnStatus.GetValue(valueName);
                // File.Exists returns false for an invalid path as well, so such entries also go
                // to the delete branch.
                if (null != fileExists && File.Exists(valueMap[valueName]))
                {
                  returnList.Add(new ReturnInfo(valueMap[valueName], fileExists.ToString(), templateId));
                }
                else
                {
                  // DeleteReturn reopens the key writable and removes the value whose data equals
                  // this path, together with the same name under Status.
                  myTaxReturnService.DeleteReturn(valueMap[valueName], templateId);
                }
              }
            }

            // The message is stored on whatever service Instance resolves, which is where
            // DirectoryPermissionError is later read from.
            if (!string.IsNullOrEmpty(permissionError))
            {
              ITaxReturnService serviceObject = TaxReturnService.Instance;

              if (serviceObject != null)
              {
                serviceObject.DirectoryPermissionError = permissionError;
              }
            }

            existingReturnStatus.Close();
          }

          existingReturn.Close();
        }
      }
    }

    private static IList<ReturnInfo> GetExistingReturnsList()
    {
      List<ReturnInfo> returns = new List<ReturnInfo>();

      IBaseConfiguration configuration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);

      string regKey = configuration.GetString(CurrentYearRegistryKey, "");
      if (string.IsNullOrEmpty(regKey))
      {
        Logger.Instance().Error("Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.GetExistingReturnsList() - Missing CurrentYearRegistryKey in WntaConfiguratino; Returning Empty List");
        return returns;
      }

      // UE may have more than one template when processing. Get them all from the WNTA config
      string templateIds = configuration.GetString("Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.GroupTemplatesKey", "");
      if (string.IsNullOrEmpty(templateIds))
      {
        Logger.Instance().Error("Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.GetExistingReturnsList() - Missing GroupTemplatesKey in WntaConfiguratino; Returning Empty List");
        return returns;
      }
      // For example, "A;B" scans "Root\A\" and then "Root\B\", adding both to one list; a single
      // id builds the same path a one-element split would.
      if (templateIds.Contains(";"))
      {
        string[] allTemplateIds = templateIds.Split(';');
        foreach (string oneId in allTemplateIds)
        {
          InsertExistingReturnsFromRegistryKey(regKey + "\\" + oneId + "\\", returns, oneId);
        }
      }
      else
      {
        // Handle the case of only one templateId
        InsertExistingReturnsFromRegistryKey(regKey + "\\" + templateIds + "\\", returns, templateIds);
      }
      return returns;
    }

    private static IList<ReturnInfo> GetTransferableReturnsList()
    {
      List<ReturnInfo> returns = new List<ReturnInfo>();

      string regKey = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(PreviousYearRegistryKey, "");
      if (string.IsNullOrEmpty(regKey))
      {
        Logger.Instance().Error("Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.GetTransferableReturnsList() - Missing PreviousYearRegistryKey in WntaConfiguratino; Returning Empty List");
        return returns;
      }

      // Prior-year registry entries are read only for the active return's federal formset id; the
      // files found on disk are appended afterwards.
      string templateId = TransferReturnService.Instance.GetFederalSourceConversionFormsetId(new TaxReturnProjectContext(Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject));
      if (!String.IsNullOrEmpty(templateId) && templateId.Length > 0)
      {
        InsertExistingReturnsFromRegistryKey(regKey + "\\" + templateId + "\\", returns, templateId);
      }

      // Collect all of the prior-year files found on disk from the scan of hard codes locations
      // onto TransferableReturns.
      ScanForTurboTaxFiles(returns);
      return returns;
    }

    /// <summary>
    /// Returns the Transferable Biz return Register Entries
    /// </summary>
    /// <returns>IList<ReturnInfo></returns>
    private static IList<ReturnInfo> GetTransferableBizReturnsList()
    {
      List<ReturnInfo> returns = new List<ReturnInfo>();

      try
      {
        string regKey = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(PreviousYearRegistryKey, "");
        if (!string.IsNullOrEmpty(regKey))
        {
          RegistryKey priorYearKey = Registry.CurrentUser.OpenSubKey(regKey, false);
          if (null != priorYearKey)
          {
            string[] taxTypeIds = priorYearKey.GetSubKeyNames();
            if (taxTypeIds.Length > 0)
            {
              foreach (var taxTypeId in taxTypeIds)
              {
                // Only subkeys whose names contain one of the three markers are used, and each
                // subkey name serves as its template id; any exception is logged and the entries
                // gathered so far are returned.
                if (taxTypeId.Contains("1065") || taxTypeId.Contains("1120") || taxTypeId.Contains("1041"))
                {
                  RegistryKey taxTypeIdKey = priorYearKey.OpenSubKey(taxTypeId);
                  if (null != taxTypeIdKey)
                  {
                    InsertExistingReturnsFromRegistryKey(regKey + "\\" + taxTypeId + "\\", returns, taxTypeId);
                    taxTypeIdKey.Close();
                  }
                }
              }
            }
            priorYearKey.Close();
          }
        }
      }
      catch (Exception exception)
      {
        Logger.Instance().Error("Can't open Prior Year Registry Key : " , exception);
      }

      return returns;
    }

    /// <summary>
    /// The lock makes the check and the claim one step, so a second Start throws while a callback
    /// is set. After EndScanForTransferableReturns, a new scan can start while the old worker is
    /// still running, and the new token makes that old worker stop at its next check.
    /// </summary>
    public void StartScanForTransferableReturns(Action<ReturnInfo> callBack)
    {
      object scanToken = new object();
      lock (myScanSentry)
      {
        if (myScanCallback != null)
        {
          throw new ApplicationException("Background Scan Already in Progress");
        }

        myScanCallback = callBack;
        myScanToken = scanToken;
      }

      // The worker sets its thread-static token before scanning, so every later check compares
      // against the scan that started it.
      Action scanDelegate = new Action(delegate { myWorkerScanToken = scanToken; ScanForTransferableReturns(); });
      scanDelegate.BeginInvoke(
                         delegate(IAsyncResult asyncResult)
                         {
                           // We do not need to call EndInvoke, since the callback is invoked on the Sync. Context Anyway
                           // Implementation of AsyncCallback is required in order to avoid deadlocking the .NET FW.
                         }
                         , null);
    }

    /// <summary>
    /// The cancellation check throws an ApplicationException, which none of the catches here
    /// handle. It therefore unwinds every recursion level up to ScanForTransferableReturns.
    /// </summary>
    private void RecursiveScanForFiles(string dir, string scanPattern)
    {
      try
      {
        if (myScanCallback == null || myScanToken != myWorkerScanToken)
        {
          throw new ApplicationException("Background Scan Ended");
        }

        // A hidden or system folder has its files skipped, but its subfolders are still visited by
        // the second try block.
        DirectoryInfo directoryInfo = new DirectoryInfo(dir);
        // only scan non-hidden and non-system folders
        if (((directoryInfo.Attributes & FileAttributes.System) == 0)
                && ((directoryInfo.Attributes & FileAttributes.Hidden) == 0))
        {
          // For example, "*.tax2022;*.tax2021" lists the folder once for each pattern.
          string[] patternToScan = scanPattern.Split(';');

          foreach (string pattern in patternToScan)
          {
            foreach (var filename in Directory.GetFiles(dir, pattern))
            {
              ReturnInfo taxReturn = new ReturnInfo(filename, String.Empty, String.Empty);
              NotifyFoundReturn(taxReturn);
            }
          }
        }
      }
      catch (IOException)
      {
        // Expected during normal operation
      }
      catch (UnauthorizedAccessException)
      {
        // Expected during normal operation
      }
      catch (ArgumentException)
      {
        // Expected during normal operation
      }

      // A failure to list subfolders ends the descent below this folder only.
      try
      {
        foreach (string subDir in Directory.GetDirectories(dir))
        {
          RecursiveScanForFiles(subDir, scanPattern);
        }
      }
      catch (IOException)
      {
        // Expected during normal operation
      }
      catch (UnauthorizedAccessException)
      {
        // Expected during normal operation
      }
      catch (ArgumentException)
      {
        // Expected during normal operation
      }
    }

    private void ScanForTransferableReturns()
    {
      try
      {
        // The default applies when the key is absent; an explicitly empty value returns early, and
        // the finally block still sends the null end notification.
        string scanPattern = ConfigManager.GetString(ConfigConst.WntaConfiguration, TurboTaxScanExtension, "*.tax2022");
        if (string.IsNullOrEmpty(scanPattern))
        {
          return;
        }

        // Scan the local disk for prior-year files
        string userRoots = ConfigManager.GetString(ConfigConst.WntaConfiguration, BackgroundScanRootFoldersKey, string.Empty);
        if (!string.IsNullOrEmpty(userRoots))
        {
          string[] rootFolders = userRoots.Split(';');
          foreach (string rootFolder in rootFolders)
          {
            RecursiveScanForFiles(Intuit.Dalvevik.Map.Config.FolderMapperStrategy.ReplaceMacroFolder(rootFolder), scanPattern);
          }
        }

        // Also scan external drives, removeable media for prior-year fils
        foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
        {
          switch (driveInfo.DriveType)
          {
            case DriveType.Removable:
            case DriveType.Fixed:
            case DriveType.CDRom:
            case DriveType.Ram:
              if (driveInfo.IsReady && driveInfo.RootDirectory.Exists)
              {
                string rootDir = driveInfo.RootDirectory.Name;
                if (string.IsNullOrEmpty(rootDir))
                {
                  //It is empty, we can't to anything.
                }
                else
                {
                  RecursiveScanForFiles(rootDir, scanPattern);
                }
              }
              break;

            default:
              break;
          }
        }
      }
      catch (ApplicationException)
      {
        // Expected whe n background scan canceled with EndScanForTransferableReturns
      }
      catch (IOException)
      {
        // Expected during normal operation
      }
      catch (UnauthorizedAccessException)
      {
        // Expected during normal operation
      }
      finally
      {
        // Sends the final null only when the scan was not cancelled; the callback is cleared in
        // either case, unless a newer scan has already started, so a new scan can start.
        lock (myScanSentry)
        {
          if (myScanToken == myWorkerScanToken)
          {
            if (myScanCallback != null)
            {
              myScanCallback(null); // End of notifications
            }

            myScanCallback = null;
          }
        }
      }
    }

    private void NotifyFoundReturn(ReturnInfo taxReturn)
    {
      // The callback runs on the worker thread while the lock is held, so
      // EndScanForTransferableReturns from another thread waits until that notification returns;
      // Monitor locks are re-entrant, so a callback that ends the scan on its own thread does not
      // block.
      lock (myScanSentry)
      {
        if (myScanCallback == null || myScanToken != myWorkerScanToken)
        {
          throw new ApplicationException("ScanForTransferableReturns has been terminated; canceling client notification");
        }
        myScanCallback(taxReturn);
      }
    }

    /// <summary>
    /// After this, the worker throws at its next check and sends no null end notification, because
    /// the callback is already null when its finally block runs.
    /// </summary>
    public void EndScanForTransferableReturns()
    {
      lock (myScanSentry)
      {
        myScanCallback = null;
      }
    }
  }
}
