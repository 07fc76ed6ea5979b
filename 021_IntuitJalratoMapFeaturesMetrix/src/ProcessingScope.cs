/*
 * Public enum with two processing scopes, global or specific.
 */
namespace Intuit.Jalrato.Map.Features.Metrix
{
	public enum ProcessingScope
	{
		Global,
		Specific
	}
}
