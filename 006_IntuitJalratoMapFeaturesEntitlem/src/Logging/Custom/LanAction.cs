namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging.Custom
{
    /// <summary>
    /// Defines the valid lan logging actions.
    /// </summary>
	public enum LanAction
	    {
		/// <summary>
		/// Values follow declaration order, 0 to 4. Reordering changes any stored numbers.
		/// </summary>
		CheckIn,
		CheckOut,
		ForceOff,
		DenyAccess,
		Miscellaneous
	    }
}
