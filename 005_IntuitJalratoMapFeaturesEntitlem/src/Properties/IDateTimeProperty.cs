/*
 * Typed read-only view of a property value as a DateTime.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
	using System;

	public interface IDateTimeProperty
	{
		DateTime DateTimeValue
		{
			get;
		}
	}
}
