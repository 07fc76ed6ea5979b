/*
 * Looks up offering property values by type name, maps values to and from integer ids, tests
 * whether a type exists and enumerates all properties.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
	public interface IOfferingProperties
	{

		object GetPropertyValue( string propertyType );

		int GetPropertyIdByValue( string propertyType, object propertyValue );

		object GetPropertyValueById( string propertyType, int propertyId );

		IPropertyEnumerator PropertyEnumerator
		{
			get;
		}

		bool PropertyExists( string propertyType );
	}
}
