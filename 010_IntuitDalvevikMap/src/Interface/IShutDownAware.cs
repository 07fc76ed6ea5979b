namespace Intuit.Dalvevik.Map.Interface
{
    /// <summary>
    /// Implementers take part in shutdown; returning false from CanShutdown aborts a system wide
    /// shutdown for every participant.
    /// </summary>
    public interface IShutdownAware
    {
        /// <summary>
        /// This is called when a process (e.g. BootstrapperProcessManager) is shutting down
        /// and any final cleanup is required.  Each class that has been registered to handle
        /// shutdown only needs to think about itself.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// This is used during a system wide shutdown (e.g. for a restart).  If ANY class can
        /// NOT allow a shutdown via this method, the whole shutdown operation will abort.
        /// Sure, you could try saving any unsaved work, but in the end, you HAVE to allow the
        /// shut down via this method.
        /// </summary>
        /// <returns></returns>
        bool CanShutdown();
    }
}
