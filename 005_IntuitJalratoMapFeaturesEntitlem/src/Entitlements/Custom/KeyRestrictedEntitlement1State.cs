using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	/// <summary>
	///		This is an internal class used by the KeyRestrictedEntitlement1 object.
	///		It contains the current state (status and reason).
	/// </summary>
	[ClassInterface( ClassInterfaceType.None ), ComVisible( false ), EditorBrowsable( EditorBrowsableState.Never )]
	public class KeyRestrictedEntitlement1State: IKeyRestrictedEntitlement1State
	{
		#region - - - - - - Fields - - - - - -
		private KeyRestrictedEntitlement1Status mStatus;
		/// <summary>
		/// This initial value is replaced by the constructor, which is the only way to build an
		/// instance, so it never shows through.
		/// </summary>
		private KeyRestrictedEntitlement1Reason mReason = KeyRestrictedEntitlement1Reason.GraceTimeExpired;
		#endregion

		/// <summary>
		/// Internal, so only this assembly can create a state. Outside callers can read the state
		/// through the read-only properties but cannot change it.
		/// </summary>
		internal KeyRestrictedEntitlement1State( KeyRestrictedEntitlement1Status status,
				KeyRestrictedEntitlement1Reason reason )
		{
			mStatus = status;
			mReason = reason;
		}

		/// <summary>
		///		The status.
		/// </summary>
		public KeyRestrictedEntitlement1Status Status
		{
			get { return mStatus; }
		}

		/// <summary>
		///		The reason.
		/// </summary>
		public KeyRestrictedEntitlement1Reason Reason
		{
			get { return mReason; }
		}
	}
}
