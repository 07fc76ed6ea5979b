using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Delivery
{
  /// <summary>
  /// Downloads and installs the state form sets that a return needs.
  /// </summary>
  public interface IDeliveryService
  {
    bool IsStateAvailable(string formsetId);
    bool StateFulfill(StateFulfillEventArgs args, bool isStateAlreadyEntitled, bool useSpecialRebuildTabBar = false);
    DeliveryServiceVersionList GetInstalledList();
    DeliveryServiceVersionList GetInternalVersionDetails();
    void CheckForUpdatesAsync();
    bool IsUpdateAvailable();
    bool IsCriticalUpdatesAvailable();
    bool ManualUpdate(System.Windows.Forms.IWin32Window owner);
    int PreferenceLookup();
  }

  /// <summary>
  /// The user's answers to the automatic update preference.
  /// </summary>
  public static class Preference
  {
    public const int Yes = 1;
    public const int No = 2;
  }

  /// <summary>
  /// The modules (update components, form sets, engine) and their versions.
  /// </summary>
  public class DeliveryServiceVersionList
  {
    public DeliveryServiceVersionList()
    {
      VersionList = new List<DeliveryServiceVersion>();
    }

    public List<DeliveryServiceVersion> VersionList { get; set; }
  }

  /// <summary>
  /// One module and its version.
  /// </summary>
  public class DeliveryServiceVersion
  {
    public string ModuleName { get; set; }
    public string ModuleVersion { get; set; }
  }

  /// <summary>
  /// The form set ids of the states to download and install.
  /// </summary>
  public class StateFulfillEventArgs : EventArgs
  {
    public StateFulfillEventArgs()
    {
      StateList = new List<string>();
    }

    public List<string> StateList { get; set; }
  }

  /// <summary>
  /// One file to download: the web client, the address and the local file it is written to.
  /// </summary>
  public class DownloadXMLFileEventArgs : EventArgs
  {
    public object Client { get; set; }
    public string Address { get; set; }
    public string FileLocation { get; set; }
  }
}
