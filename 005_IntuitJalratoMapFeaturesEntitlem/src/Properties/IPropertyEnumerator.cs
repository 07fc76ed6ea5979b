/*
 * Cursor over IProperty items with the MoveNext, Current and Reset shape of IEnumerator.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
	public interface IPropertyEnumerator
	{
		#region Properties

		IProperty Current
		{
			get;
		}
		#endregion

		#region Methods

		bool MoveNext();

		void Reset();

		#endregion
	}
}
