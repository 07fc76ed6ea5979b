using System;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Portability.Security
{
	/// <summary>
	/// The security principal of a thread of execution: its identity, current realm, roles and
	/// effective realms.
	/// </summary>
	internal abstract class SpcfPrincipal
	{
		public static SpcfPrincipal CreateInstance(String id, SpcfRealm realm, String name, SpcfList<SpcfRole> roles, SpcfList<SpcfRealm> effectiveRealms)
		{
			return SpcfFactory.Instance.CreatePrincipal(id, realm, name, roles, effectiveRealms);
		}

		public abstract Boolean IsAuthenticated();

		public abstract String Id { get; }

		public abstract String Name { get; }

		public abstract SpcfRealm CurrentRealm { get; set; }

		public abstract SpcfList<SpcfRealm> Realms { get; }

		public abstract SpcfList<SpcfRole> Roles { get; }
	}
}
