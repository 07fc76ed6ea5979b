namespace Intuit.Jalrato.Foundations.Portability.Threading
{
    ///<summary>
    /// Indicates that a class' instances wish to have their run() methods be 
    /// invoked while they are running in threads.
    ///</summary>
    interface ISpcfRunnable 
    {
        /// <summary>
        /// Run the task.
        /// </summary>
        void Run();
    } // EOF: interface ISpcfRunnable
} // EOF: namespace com.intuit.jalrato.foundations.portability.threading
