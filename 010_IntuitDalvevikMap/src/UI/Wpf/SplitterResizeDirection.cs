namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Specifies how a splitter is resizing adjacent elements.
    /// </summary>
    internal enum SplitterResizeDirection
    {
        /// <summary>
        /// Adjacent elements are resized in the left-right direction.
        /// </summary>
        LeftRight = 1,

        /// <summary>
        /// Adjacent elements are resized in the up-down direction.
        /// </summary>
        UpDown = 2,
    }
}
