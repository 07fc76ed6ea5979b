namespace Intuit.Dalvevik.Wte.Service.Community
{
    /// <summary>
    /// State of the community feature
    /// </summary>
    internal enum CommunityState
    {
        /// <summary>
        /// Values are fixed explicitly, so the numbers stay stable if members are reordered.
        /// </summary>
        Active = 0,
        Suspended = 1,
        SilentMonitor = 2,
    }
}
