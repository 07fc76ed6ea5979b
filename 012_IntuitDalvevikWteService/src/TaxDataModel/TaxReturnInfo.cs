using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// A return as the cloud return store lists it.
  /// </summary>
  public class TaxReturnInfo
  {
    public string Key { get; set; }
    public string Name { get; set; }
    public string Version { get; set; }
    public string TaxYear { get; set; }
    public string FormsetID { get; set; }
    public TaxDocumentFormat Format { get; set; }
    public DateTime LastModifiedDate { get; set; }
    public ApplicationID ApplicationID { get; set; }
    public string DeviceID { get; set; }
    public string DeviceName { get; set; }
  }

  /// <summary>
  /// The application that saved a return to the cloud.
  /// </summary>
  public enum ApplicationID
  {
    WTE,
    TTW = WTE,
    iLBox
  }

  /// <summary>
  /// A return with its data, as saved to and read from the cloud return store.
  /// </summary>
  public class TaxReturnDocument
  {
    public TaxReturnInfo TaxReturnInfo { get; set; }
    public string TaxMLData { get; set; }
  }
}
