namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// Processes configuration entries as they are loaded and stored.
    /// </summary>
    public interface IConfigurationProcessorStrategy
    {
        /// <summary>
        /// Called when an entry is loaded.
        /// </summary>
        /// <param name="key">Key of the entry</param>
        /// <param name="input">Value as read</param>
        /// <returns>The processed value</returns>
        object LoadingEntry(string key, object input);

        /// <summary>
        /// Called when an entry is stored.
        /// </summary>
        /// <param name="key">Key of the entry</param>
        /// <param name="input">Value to store</param>
        /// <returns>The processed value</returns>
        object StoringEntry(string key, object input);
    }
}
