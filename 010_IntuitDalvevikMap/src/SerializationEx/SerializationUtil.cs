using System.IO;

namespace Intuit.Dalvevik.Map.SerializationEx
{
  /// <summary>
  /// Copies a serializable object graph by value, through a binary serialization round trip.
  /// </summary>
  public static class SerializationUtil
  {
    public static T Clone<T>(T source)
    {
      GenericBinaryFormatter formatter = new GenericBinaryFormatter();
      using (MemoryStream stream = new MemoryStream())
      {
        formatter.Serialize(stream, source);
        stream.Position = 0;
        return formatter.Deserialize<T>(stream);
      }
    }
  }
}
