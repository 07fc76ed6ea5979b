using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// A tax return opened in the engine: its id, the file it persists to and its save state.
  /// </summary>
  public class TaxReturnProject
  {
    public string Id { get; set; }
    public string RuntimeId { get; set; }
    public string Name { get; set; }
    public string PersistenceName { get; set; }
    public string Key { get; set; }
    public string Version { get; set; }
    public bool Dirty { get; set; }
  }

  /// <summary>
  /// The engine runtime that holds the loaded form sets.
  /// </summary>
  public class TaxRuntime
  {
    public string Id { get; set; }
  }
}
