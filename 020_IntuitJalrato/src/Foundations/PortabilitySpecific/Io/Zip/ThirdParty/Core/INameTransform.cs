namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Core
{
    ///<summary>
    /// An interface for processing file names.
    ///</summary>
    interface INameTransform
    {
        /// <summary>
        /// Given a string returns a string transformed according to implementation rules (default none).
        /// </summary>
        /// <param name="name">The name to transform.</param>
        /// <returns>The string transformed.</returns>
        string TransformFile(string name);

        /// <summary>
        /// Given a string returns a string transformed according to implementation rules (default none).
        /// </summary>
        /// <param name="name">The name to transform.</param>
        /// <returns>The string transformed.</returns>
        string TransformDirectory(string name);
    }
}
