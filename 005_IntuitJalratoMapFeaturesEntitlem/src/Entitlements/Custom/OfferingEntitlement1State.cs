/*
 * Wraps one status and one reason as a read-only pair. Assembly code fills both through the
 * internal constructor, and callers read them through the public properties of
 * IOfferingEntitlement1State.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

using EntitlementManifest = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Manifest;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class OfferingEntitlement1State : IOfferingEntitlement1State
	{
		internal OfferingEntitlement1State( OfferingEntitlement1Status status, OfferingEntitlement1Reason reason ) {
			mStatus = status;
			mReason	= reason;
		}

		public OfferingEntitlement1Status Status {
			get { return mStatus; }
		}

		public OfferingEntitlement1Reason Reason {
			get { return mReason; }
		}

		private OfferingEntitlement1Status	mStatus;
		/// <summary>
		/// The constructor assigns mReason after this initializer runs, so Reason always returns
		/// the constructor's argument.
		/// </summary>
		private OfferingEntitlement1Reason mReason = OfferingEntitlement1Reason.GraceTimeExpired;
	}
}
