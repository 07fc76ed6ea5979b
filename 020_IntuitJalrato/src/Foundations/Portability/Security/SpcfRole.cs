using System;

namespace Intuit.Jalrato.Foundations.Portability.Security
{
	/// <summary>
	/// A named role held by a principal, optionally of a role type.
	/// </summary>
	internal abstract class SpcfRole
	{
		public static SpcfRole CreateInstance(String name)
		{
			return SpcfFactory.Instance.CreateRole(name);
		}

		public static SpcfRole CreateInstance(String name, String roleType)
		{
			return SpcfFactory.Instance.CreateRole(name, roleType);
		}

		public abstract String Name { get; }

		public abstract String RoleType { get; }
	}
}
