/*
 * Names three field modes with the implicit values 0, 1 and 2.
 */
namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	internal enum FieldMode
	{
		Standard,
		Formula,
		Lookup
	};
}
