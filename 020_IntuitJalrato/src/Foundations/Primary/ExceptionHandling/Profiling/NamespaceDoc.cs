namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Profiling
{
    /// <summary>
    /// The SpcfProfiler class...
    /// </summary>
    /// <remarks>
    /// RI.EXCEP.PROF.01: EXECP Profiling subcomponent shall provide 
    /// an interface to send profiling events to any implementation that 
    /// adheres to the interface.
    /// </remarks>
    internal class NamespaceDoc 
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NamespaceDoc() : base()
        {
        }
    }
}
