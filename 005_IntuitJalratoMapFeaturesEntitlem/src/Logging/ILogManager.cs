/*
 * Exposes log entries as an enumerator of strings.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
	
	public interface ILogManager
	{
		IStringEnumerator GetLogEntries();
	}
}
