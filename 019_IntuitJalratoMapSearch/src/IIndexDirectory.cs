using System.IO;

namespace Intuit.Jalrato.Map.Search
{
    /// <summary>
    /// Abstraction for directories containing (zipped) index files
    /// </summary>
    public interface IIndexDirectory
    {
        /// <summary>
        /// i runs from 0 to Length minus 1; GetName and GetStream with the same i refer to the same
        /// entry.
        /// </summary>
        string GetName(int i);
        Stream GetStream(int i);
        int Length { get; }
        void Close();
    }
}
