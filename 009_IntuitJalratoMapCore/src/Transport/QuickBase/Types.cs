using System;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	#region 3.1

	#region Enumerations

	public enum FieldMode
	{
		Standard,
		Formula,
		Lookup
	}

	public enum FieldType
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
	}

	/// <summary>
	/// The values are bit flags so that options can be combined. There is no 8, so abs is 16.
	/// </summary>
	[Flags]
	public enum GenResultTableOptions
	{
		ned = 1,
		nvw = 2,
		phd = 4,
		abs = 16,
		csv = 32,
		tsv = 64,
		/// <summary>
		/// Underscores become hyphens when the option string is built.
		/// </summary>
		sortorder_A = 128,
		sortorder_D = 256
	}

	/// <summary>
	/// Options of API_DoQuery; underscores become hyphens and flags are joined with dots when the
	/// option string is built.
	/// </summary>
	[Flags]
	public enum DoQueryOptions
	{
		onlynew = 1,
		nosort = 2,
		sortorder_A = 4,
		sortorder_D = 8
	}

	public enum PermissionLevel
	{
		none,
		any,
		own
	}

	public enum QueryOutputFormat
	{
		Flat,
		Structured
	}

	#endregion

	#endregion 3.1
}
