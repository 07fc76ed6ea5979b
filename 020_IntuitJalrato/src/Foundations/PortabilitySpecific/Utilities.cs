namespace Intuit.Jalrato.Foundations.PortabilitySpecific
{
    /// <summary>
    /// A utility class used to store util methods that can be called by other modules in the library.
    /// </summary>
    internal class Utilities
    {
        #region Constructors

        /// <summary>
        /// Hide the public constructor.
        /// </summary>
        protected Utilities()
        {
        }

        #endregion
    }
}
