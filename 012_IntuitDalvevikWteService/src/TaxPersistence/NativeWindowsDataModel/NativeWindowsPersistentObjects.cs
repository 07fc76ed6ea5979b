using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.TaxPersistence.NativeWindowsDataModel
{
  /// <summary>
  /// The objects kept in the return's native data, as written with XmlSerializer.
  /// </summary>
  [XmlRoot("NativeWindowsPersistentObjects")]
  public class NativeWindowsPersistentObjects
  {
    public AttachmentsInfoElement[] PdfAttachments;
    public TaxLink QuickenTaxLink;
  }

  /// <summary>
  /// The link of a return to the personal finance file it was filled from.
  /// </summary>
  public class TaxLink
  {
    public int modificationTime;
    public string name;
    public int version;
  }

  /// <summary>
  /// Keeps attachment and tax link data with the return and writes it to the native data.
  /// </summary>
  public interface INativeWindowsPersistentObjectService
  {
    void StoreData(string objectType, string dataType, object value);
    object RetrieveData(string objectType, string dataType);
    byte[] Serialize();
    void Deserialize(byte[] nativeData);
  }
}
