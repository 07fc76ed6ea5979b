/*
 * Three permission levels with explicit values: none 0, any 1, own 2.
 */
namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	internal enum PermissionLevel
	{
		none	= 0,
		any	= 1,
		own	= 2
	};
}
