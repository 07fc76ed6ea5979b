namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
	using System;

	/// <summary>
	/// Represents an individual entry from the Entitlement Manager's report.
	/// </summary>
	public interface IReportEntry
	{
		#region Properties

		string LicenseNumber
		{
			get;
		}

		string Action
		{
			get;
		}

		DateTime TimeStamp
		{
			get;
		}
		#endregion
	}
}
