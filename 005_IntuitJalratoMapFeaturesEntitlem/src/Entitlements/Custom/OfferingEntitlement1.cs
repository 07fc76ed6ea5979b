/*
 * Exposes OfferingEntitlement behavior through IOfferingEntitlement1 without adding any members of
 * its own. The internal constructor passes the manifest file and entitlement parameters straight
 * to the base class, so only code in this assembly can create instances.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class OfferingEntitlement1 : OfferingEntitlement, IOfferingEntitlement1
	{
		///
		///	Internal constructor. Creates instance using EntitlementManager.
		///
		internal OfferingEntitlement1( FileInfo manifestFileInfo, EntitlementParam entitlementParam ) : base(manifestFileInfo, entitlementParam)
		{
		}
	}
}
