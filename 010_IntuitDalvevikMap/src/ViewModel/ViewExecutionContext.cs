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
        RunTime = 2,

        /// <summary>
        /// The view runs at run time and may change the return (the interview's own screens)
        /// </summary>
        ReadWrite = RunTime,

        /// <summary>
        /// The view runs in a fresh interview process
        /// </summary>
        FreshInterviewProcess = 3,

        /// <summary>
        /// The view runs in the interview of a new tax profile
        /// </summary>
        NewTaxProfileInterview = 4,

        /// <summary>
        /// The view shows the form updates of the forms availability check
        /// </summary>
        FormsAvailableFormUpdates = 5
    }
}
