using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Map.SerializationEx
{
  /// <summary>
  /// This is a generic formatter that can utilizie any class
  /// that derives from IFormatter and has a default constructor
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class GenericFormatter<T> : IGenericFormatter
    where T : IFormatter,new()
  {
    #region Public Methods
    /// <summary>
    /// Serializes a class and toplogy of objects beneath it into a 
    /// predetermined stream
    /// </summary>
    /// <typeparam name="K"></typeparam>
    /// <param name="stream">
    /// The stream to serialize to
    /// </param>
    /// <param name="objGraph">
    /// The object to serialize
    /// </param>
    public void Serialize<K>(Stream stream, K objGraph) 
    {
      // K is only the compile-time type. The formatter records the runtime type of objGraph.
      this.myFormatter.Serialize(stream, objGraph);
    }
    /// <summary>
    /// Converts a serialized object to a specific type as defined
    /// by the predetermined T class
    /// </summary>
    /// <typeparam name="K"></typeparam>
    /// <param name="stream">
    /// The stream to read the object from
    /// </param>
    /// <returns></returns>
    public K Deserialize<K>(Stream stream)
    {
      // The cast throws InvalidCastException when the stream holds an object of another type.
      return (K)this.myFormatter.Deserialize(stream);
    }
    #endregion
    #region Constructor
    /// <summary>
    /// Default constructor
    /// </summary>
    public GenericFormatter()
    {
      // Each wrapper owns one formatter, built with T's parameterless constructor, so the
      // formatter's default settings apply.
      this.myFormatter = new T();
    }

    #endregion
    #region Inners
    /// <summary>
    /// The actual unmarshaller
    /// </summary>
    private IFormatter myFormatter;
    #endregion
  }
  /// <summary>
  /// This IGenericFormatter uses the BinaryFormatter
  /// from the BCL
  /// </summary>
  public class GenericBinaryFormatter : GenericFormatter<BinaryFormatter>
  {
  }
  /// <summary>
  /// This is short-hand for the GenericFormatter that is templated
  /// on the SoapFormatter
  /// </summary>
  public class GenericSoapFormatter : GenericFormatter<SoapFormatter>
  {
  }
  /// <summary>
  /// This is a wrapper for the Serialization Info type that allows
  /// you to actually Add and Get values in generically
  /// </summary>
  public class GenericSerializationInfo
  {
    #region Inners
    /// <summary>
    /// The serialization info to store objects
    /// </summary>
    private SerializationInfo m_SerializationInfo;
    #endregion
    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="info"></param>
    public GenericSerializationInfo(SerializationInfo info)
    {
      m_SerializationInfo = info;
    }
    #endregion
    #region Public Methods
    /// <summary>
    /// Add a generic value to the serialization info
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <param name="value"></param>
    public void AddValue<T>(string name, T value)
    {
      // A non-null value is recorded under its runtime type, so a derived instance reads back as
      // itself. A null value falls back to the declared T.
      m_SerializationInfo.AddValue(name, value, value == null ? typeof(T) : value.GetType());      
    }
    [SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification="Is given by the caller implicitly.")]
    public T GetValue<T>(string name)
    {
      object o=m_SerializationInfo.GetValue(name, typeof(T));
      // Asking for a value-type T when null was stored fails at this cast.
      return (T)o;
    }
    #endregion

  }
}
