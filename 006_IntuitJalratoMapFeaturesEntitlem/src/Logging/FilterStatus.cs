namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
    /// <summary>
    /// Whether to pass or reject a log request.
    /// </summary>
    enum FilterStatus
    {
        /// <summary>
        /// Pass is 0 and Reject is 1, by declaration order.
        /// </summary>
        Pass,
        Reject
    }
}
