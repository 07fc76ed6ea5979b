namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// Values kept with the return and shared between its parts.
  /// </summary>
  public interface IPersistentStore
  {
    void StoreValue(string key, string value);
    string GetValue(string key);
    void LoadPersistence();
  }

  /// <summary>
  /// Calls back when a form field changes.
  /// </summary>
  public interface IFieldChangeNotifications
  {
    void AddNotification(string formId, string fieldId, int elementIndex, System.Action<string, string, int> handler);
    void RemoveNotification(string formId, string fieldId, int elementIndex, System.Action<string, string, int> handler);
    void RemoveAllNotifications();
  }
}
