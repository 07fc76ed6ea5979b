/*
 * Lists thirteen field types, with implicit values 0 through 12 in declaration order.
 */
namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	internal enum FieldType
	{
		Checkbox,
		Dblink,
		Date,
		Duration,
		Email,
		File,
		Float,
		Currency,
		Rating,
		Phone,
		Text,
		Timeofday,
		Url
	};
}
