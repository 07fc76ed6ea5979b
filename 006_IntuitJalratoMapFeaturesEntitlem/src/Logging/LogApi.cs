namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
    /// <summary>
    /// The API names that ILog.Method entries are tagged with.
    /// </summary>
    public static class LogApi
    {
        /// <summary>
        /// Calls into the public entitlement client API.
        /// </summary>
        public const string ECAPI = "ECAPI";
    }
}
