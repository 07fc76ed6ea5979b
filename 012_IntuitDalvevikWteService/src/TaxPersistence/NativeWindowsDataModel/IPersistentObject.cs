
namespace Intuit.Dalvevik.Wte.Service.TaxPersistence.NativeWindowsDataModel
{
    /// <summary>
    /// Type tag. Attachement is spelled as it stands, because callers use it by that name.
    /// </summary>
    public enum PersistentObjectType
    {
        Attachement,
        TaxLink
    }
    // All Classes which represents persistence data should be derived from this class
    public interface IPersistentObject
    {
        /// <summary>
        /// Read-only tag that callers can use to tell attachments from tax links without a type
        /// test.
        /// </summary>
        PersistentObjectType PersistentObjectType { get;}

        void StoreData(string dataType, object value);

        object RetrieveData(string dataType);

        void Serialize(NativeWindowsPersistentObjects serializer);

        /// <summary>
        /// Unlike Serialize, this returns a bool, so callers can detect data that could not be read
        /// back.
        /// </summary>
        bool Deserialize(NativeWindowsPersistentObjects deserializer);
    }
}
