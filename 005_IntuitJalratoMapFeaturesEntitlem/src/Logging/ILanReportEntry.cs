/*
 * Read-only report row carrying license number, partition, action, time stamp, available key count
 * and bound resource ids as a key-value list.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
	using System;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;

	public interface ILanReportEntry
	{
		#region Properties

		int AvailableKeyCount
		{
			get;
		}

		string LicenseNumber
		{
			get;
		}

		string Partition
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

		IKeyValueList BoundResourceIds
		{
			get;
		}

		#endregion
	}
}
