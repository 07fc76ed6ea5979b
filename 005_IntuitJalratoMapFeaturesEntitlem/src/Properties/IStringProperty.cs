/*
 * Typed read-only view of a property value as a string.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
	public interface IStringProperty
	{
		string StringValue
		{
			get;
		}
	}
}
