using System;

namespace Intuit.Jalrato.Esd.Core.Util
{
	/// <summary>
	/// Argument checks that throw the standard argument exceptions.
	/// </summary>
	public static class ParamValidator
	{
		public static void CheckIsNotNull(object param, string paramName)
		{
			if (param == null)
			{
				throw new ArgumentNullException(paramName);
			}
		}

		public static void CheckIsNotNullOrEmptyString(string param, string paramName)
		{
			CheckIsNotNull(param, paramName);
			if (param.Length == 0)
			{
				throw new ArgumentException("Empty string.", paramName);
			}
		}

		public static void CheckIsNotNullOrBlankString(string param, string paramName)
		{
			CheckIsNotNull(param, paramName);
			// Trim removes white space, so "  " fails here even though it passes the empty check.
			if (param.Trim().Length == 0)
			{
				throw new ArgumentException("Blank string.", paramName);
			}
		}

		public static void CheckIsGreaterThan(long param, long limit, string paramName)
		{
			// The limit itself fails: CheckIsGreaterThan(0, 0, name) throws.
			if (param <= limit)
			{
				throw new ArgumentOutOfRangeException(paramName, param, "Must be greater than " + limit + ".");
			}
		}
	}
}
