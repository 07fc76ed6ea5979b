using System;

namespace Intuit.Jalrato.Foundations.Portability.Security
{
	/// <summary>
	/// A security realm, known by its id. Two realms with the same id are equal.
	/// </summary>
	internal class SpcfRealm
	{
		public SpcfRealm(String realmId)
		{
			SpcfParamValidator.CheckIsNotNullOrBlankString(realmId, "realmId");
			mRealmId = realmId;
		}

		public static SpcfRealm CreateInstance(String realmId)
		{
			return SpcfFactory.Instance.CreateRealm(realmId);
		}

		public virtual String RealmId
		{
			get { return mRealmId; }
		}

		public override bool Equals(object o)
		{
			SpcfRealm r = o as SpcfRealm;
			return r != null && mRealmId.Equals(r.RealmId);
		}

		public override int GetHashCode()
		{
			return mRealmId.GetHashCode();
		}

		private String mRealmId;
	}
}
