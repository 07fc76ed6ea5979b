namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// Defines the execution context under which the View will run.
    /// </summary>
    public enum ViewExecutionContext
    {
        /// <summary>
        /// The view runs in design mode
        /// </summary>
        DesignTime = 0,

        /// <summary>
        /// The view runs under any known debugger
        /// </summary>
        DebugTime = 1,

        /// <summary>
        /// The view runs at run time
        /// </summary>
        RunTime = 2
    }
}
