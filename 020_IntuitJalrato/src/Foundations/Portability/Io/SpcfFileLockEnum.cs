namespace Intuit.Jalrato.Foundations.Portability.Io
{
    /// <summary>
    /// This enumeration can be used to represent file lock status.
    /// </summary>
    internal enum SpcfFileLockEnum
    {
        /// <summary>
        /// Exclusive lock, no other process can obtain a lock on the specified file.
        /// </summary>
        Exclusive,

        /// <summary>
        /// Shared lock, other process may also hold shared lock on the same file.
        /// </summary>
        Shared,

        /// <summary>
        /// No lock, other process may obtain locks.
        /// </summary>
        None
    }
}
