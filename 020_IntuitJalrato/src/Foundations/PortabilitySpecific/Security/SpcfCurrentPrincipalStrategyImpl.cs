/*
 * Keeps an SpcfPrincipal on the current thread by wrapping it in a private IPrincipal adapter and
 * assigning that adapter to Thread.CurrentPrincipal. Reading returns the wrapped principal only
 * when the thread's principal is such an adapter; any other principal, or none, reads as null. The
 * adapter exposes no identity and answers false for every role.
 */
using System.Security.Principal;
using Intuit.Jalrato.Foundations.Portability.Security;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Security
{
	class SpcfCurrentPrincipalStrategyImpl : SpcfCurrentPrincipalStrategy
	{
		public SpcfCurrentPrincipalStrategyImpl()
		{
			// Nothing to do.
		}

		private class SpcfPrincipalWrapper : IPrincipal
		{
			private SpcfPrincipal mPrincipal;

			public SpcfPrincipalWrapper(SpcfPrincipal principal)
			{
				mPrincipal = principal;
			}

			public SpcfPrincipal UnderlyingPrincipal
			{
				get
				{
					return mPrincipal;
				}
			}

			public IIdentity Identity
			{
				get
				{
					IIdentity x = null;
					return x;
				}
			}

			public bool IsInRole(string role)
			{
				bool b = false;
				return b;
			}
		} // SpcfPrincipalWrapper

		public override SpcfPrincipal CurrentPrincipal
		{
			get
			{
				if (System.Threading.Thread.CurrentPrincipal == null)
				{
					return null;
				}
				if (System.Threading.Thread.CurrentPrincipal is SpcfPrincipalWrapper)
				{
					return ((SpcfPrincipalWrapper)(System.Threading.Thread.CurrentPrincipal)).UnderlyingPrincipal;
				}
				else
				{
					return null;
				}
			}

			set
			{
				System.Threading.Thread.CurrentPrincipal = new SpcfPrincipalWrapper(value);
			}
		} // getter/setter
	}
}
