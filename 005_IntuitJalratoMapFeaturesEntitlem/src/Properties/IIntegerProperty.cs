/*
 * Typed read-only view of a property value as an int.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
	public interface IIntegerProperty
	{
		int IntValue
		{
			get;
		}
	}
}
