namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Core
{
    /// <summary>
    /// This interface is used to select appropriate names in file scanning.
    /// A name can be a director or a file only.
    /// </summary>
    interface IScanFilter
    {
        /// <summary>
        /// Test a name to see if it mateches the filter.
        /// </summary>
        /// <param name="name">The name to test</param>
        /// <returns>True if the name matches, false otherwise.</returns>
        bool IsMatch(string name);
    }
}
