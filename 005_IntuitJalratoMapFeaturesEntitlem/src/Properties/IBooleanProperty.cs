/*
 * Typed read-only view of a property value as a bool.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
	public interface IBooleanProperty
	{
		bool BoolValue
		{
			get;
		}
	}
}
