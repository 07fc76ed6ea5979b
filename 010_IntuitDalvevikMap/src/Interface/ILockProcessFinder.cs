using System.Collections.Generic;
using System.Diagnostics;

namespace Intuit.Dalvevik.Map.Interface
{
    /// <summary>
    /// Interface for Retrieval of Processes and the Files that they are using
    /// </summary>
    public interface ILockProcessFinder
    {
        /// <summary>
        /// Get the Processes that has a handle to the given File
        /// </summary>
        /// <param name="filePath">The complete file, including the name, whose Processes that are using the file.</param>
        /// <returns>the list of processes that are using the given file</returns>
        List<Process> GetProcessesLockingFile(string filePath);

        /// <summary>
        /// Reverse lookup of GetProcessesLockingFile: the files the given process holds open.
        /// </summary>
        List<string> GetFilesLockedBy(Process process);
    }
}
