/*
 * Name and untyped value pair, yielded by IPropertyEnumerator.Current.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
	public interface IProperty
	{
		#region Properties

		string Name
		{
			get;
		}

		object Value
		{
			get;
		}
		#endregion
	}
}
