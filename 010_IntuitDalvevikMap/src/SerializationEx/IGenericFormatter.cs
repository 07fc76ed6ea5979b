using System.IO;

namespace Intuit.Dalvevik.Map.SerializationEx
{
    /// <summary>
    /// Typed serialization of an object graph to and from a stream.
    /// </summary>
    public interface IGenericFormatter
    {
        void Serialize<K>(Stream stream, K objGraph);

        K Deserialize<K>(Stream stream);
    }
}
