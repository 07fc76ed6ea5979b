namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    using System;

    /// <summary>
    /// A specialization of the style sheet that can map
    /// content aggregation elements to UI controls and parameters.
    /// </summary>
    public interface IContentAggregationStyleSheet
    {
        /// <summary>
        /// Given a content aggregation element, return a new UI Control that can
        /// represent that element based on the style rule.
        /// </summary>
        /// <param name="cavElement">The content aggregation element.</param>
        /// <returns>A platform specific new UI Control that represents the content aggregation element.</returns>
        Object GetUIControl(CavElement cavElement);

        /// <summary>
        /// Load style sheet definitions from a source.
        /// </summary>
        void LoadStyleSheet();
    }
}
