namespace Intuit.Dalvevik.Wte.Service.Print {
    /// <summary>
    /// Provides a way to retrieve the print settings, for use by multiple presenters
    /// </summary>
    public interface IPrintAccessor {
        /// <summary>
        /// Gets tax print settings
        /// </summary>
        /// <value>Tax print settings</value>
        IPrint PrintSettings {
            // Getter only; callers cannot replace the print settings through this accessor.
            get;
        }
    }
}
