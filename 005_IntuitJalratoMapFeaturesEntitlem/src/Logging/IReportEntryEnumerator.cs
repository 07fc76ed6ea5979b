/*
 * Typed cursor over IReportEntry items with the MoveNext, Current and Reset shape of IEnumerator.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
	public interface IReportEntryEnumerator
	{
		#region Properties

		IReportEntry Current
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
