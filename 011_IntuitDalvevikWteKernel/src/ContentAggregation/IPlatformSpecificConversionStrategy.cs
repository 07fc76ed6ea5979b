namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    using System;
    using System.Collections.Generic;
    using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;

    /// <summary>
    /// A CavView should be created by the Content Aggregation Service.  However, the host is charged with displaying the CavView.
    /// Different hosts, such as the Windows UI and the Web UI need different support.  This interface represents the abstraction
    /// of the differing support.
    /// </summary>
    public interface IPlatformSpecificConversionStrategy
    {
        /// <summary>
        /// Set style sheet. 
        /// </summary>
        /// <param name="styleSheet">The style sheet to set.</param>
        void SetStyleSheet(IContentAggregationStyleSheet styleSheet);

        /// <summary>
        /// Get platform specific developer objects associated with a CavView.
        /// </summary>
        /// <param name="cavView">The CavView</param>
        /// <param name="view">A visual display</param>
        /// <returns>An enumerable of platform specific objects.</returns>
        IList<object> GetPlatformSpecificObjects(CavView cavView, IContentAggregationView view);

        /// <summary>
        /// Update a visual display with new information about a value.
        /// </summary>
        /// <param name="view">The visual display.</param>
        /// <param name="valueContext">Context information about the value to update.</param>
        /// <param name="value">The new value.</param>
        void UpdateValue(IContentAggregationView view, ValueContext valueContext, String value);

        /// <summary>
        /// This event is invoked when the user wants to Set a value.
        /// </summary>
        event EventHandler<SetValueEventArgs> SetValue;

        /// <summary>
        /// This event is invoked when the user wants to perform an action.
        /// </summary>
        event EventHandler<ActionEventArgs> Action;
    }
}
