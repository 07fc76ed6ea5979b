using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	/// <summary>
	/// Provides API for programmatically running an IM_Offering_1 entitlement.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OfferingEntitlement : Entitlement
	{

		/// <summary>
		/// Every public member reloads the entitlement data from the store. No state is cached
		/// between calls except the override resource id.
		/// </summary>
		private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// These values are compared with input lowered by the invariant culture, so they must stay
		/// lower case.
		/// </summary>
		private static readonly String EnabledIdentifiedSystemId = "system #";
		private static readonly String NoEnabledIdentifiedSystemId = "none";
		private static readonly String ApplicationDataId = "applicationdata";

		private static readonly String GraceResetMethodViaLicenseCodeManipulation = "lcm";
		/// <summary>
		/// CanResetGrace allows a reset only while GraceResetCount is below this value, so two
		/// resets in total.
		/// </summary>
		private static readonly int GraceResetCountMax = 2;

		#region Fields

		/// <summary>
		/// Full file name to the manifest file containing list of entitlements
		/// </summary>
		protected FileInfo mManifestFileInfo;

		/// <remarks>
		/// This member is read-only. Do not assign to it.
		/// </remarks>
		protected EntitlementParam mEntitlementParam;

		/// <summary>
		/// Override default binding value. Used for offline enablements.
		/// </summary>
		protected String mBindableResourceIdOverride;

		#endregion Fields

		/// <param name="manifestFileInfo">
		/// The entitlements manifest file info.
		/// </param>
		/// <remarks>
		/// You must call EntitlementManager.Initialize before calling this
		/// OfferingEntitlement constructor.
		/// </remarks>
		internal OfferingEntitlement(FileInfo manifestFileInfo, EntitlementParam entitlementParam)
			: base()
		{
			// The param object is shared with the caller and not copied. A license transfer at
			// 1504 changes it in place.
			mManifestFileInfo = manifestFileInfo;
			mEntitlementParam = entitlementParam;
		}

		/// <returns></returns>
		/// <exception cref="Intuit.Spc.Map.Entitlement.EntitlementParamException">
		/// If the license number given is invalid.
		/// </exception>
		public String LicenseNumber
		{
			get
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				mLog.Info("Returned LicenseNumber Successfully");
				return mEntitlementParam.CustomParam;
			}
		}

		/// <returns>
		/// The offering code
		/// </returns>
		public String OfferingCode
		{
			get
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				mLog.Info("Returned OfferingCode Successfully");
				return mEntitlementParam.OfferingCode;
			}
		}

		/// <returns>
		/// The status and the reason.
		/// Disregard the reason if the
		/// status is Enabled or Restricted.
		/// </returns>
		/// <exception cref="Intuit.Spc.Map.Entitlement.EntitlementParamException">
		/// If the license number given is invalid.
		/// </exception>
		public IOfferingEntitlement1State State
		{
			get
			{
				try
				{
					mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
					IOfferingEntitlement1State state =
						CalculateState(GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam));
					mLog.Info(MethodBase.GetCurrentMethod().Name + ", Return Status=" +
						state.Status.ToString() + ", Return Reason=" +
						state.Reason.ToString());
					return state;
				}
				catch (Exception ex)
				{
					mLog.Error(ex);
					throw;
				}
			}
		}

		/// <param name="offeringEntitlement1Data"></param>
		private static void ValidateProperties(OfferingEntitlement1Data offeringEntitlement1Data)
		{
			// Grace
			if (IsPresent(offeringEntitlement1Data.GraceUses) &&
				IsPresent(offeringEntitlement1Data.GraceTimeHours))
			{
				throw new InvalidPropertiesException("Cannot have both GRACE_USES and GRACE_TIME_HOURS");
			}
			if (IsPresent(offeringEntitlement1Data.GraceUses))
			{
				ValidatePropertyIntegerRange(offeringEntitlement1Data.GraceUses, "GRACE_USES",
					false);
			}
			if (IsPresent(offeringEntitlement1Data.GraceTimeHours))
			{
				ValidatePropertyIntegerRange(offeringEntitlement1Data.GraceTimeHours, "GRACE_TIME_HOURS",
					false);
			}

			// Enabled
			if (IsPresent(offeringEntitlement1Data.EnabledUses) &&
				IsPresent(offeringEntitlement1Data.EnabledTimeHours))
			{
				throw new InvalidPropertiesException("Cannot have both ENABLED_USES and ENABLED_TIME_HOURS");
			}
			if (IsPresent(offeringEntitlement1Data.EnabledUses))
			{
				// The third argument is true only for the ENABLED pair. Those are the only limits
				// that the state checks compare against InfiniteStateUsage as unlimited.
				ValidatePropertyIntegerRange(offeringEntitlement1Data.EnabledUses, "ENABLED_USES",
					true);
			}
			if (IsPresent(offeringEntitlement1Data.EnabledTimeHours))
			{
				ValidatePropertyIntegerRange(offeringEntitlement1Data.EnabledTimeHours, "ENABLED_TIME_HOURS",
					true);
			}

			// Restricted
			if (IsPresent(offeringEntitlement1Data.RestrictedUses) &&
				IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
			{
				throw new InvalidPropertiesException("Cannot have both RESTICTED_USES and RESTRICTED_TIME_HOURS");
			}
			if (IsPresent(offeringEntitlement1Data.RestrictedUses))
			{
				ValidatePropertyIntegerRange(offeringEntitlement1Data.RestrictedUses, "RESTRICTED_USES",
					false);
			}
			if (IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
			{
				ValidatePropertyIntegerRange(offeringEntitlement1Data.RestrictedTimeHours, "RESTRICTED_TIME_HOURS",
					false);
			}
			// Restricted is reached only after an enablement, so a restricted limit without any
			// enabled limit would be unreachable and is rejected.
			if (IsPresent(offeringEntitlement1Data.RestrictedUses) ||
				IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
			{
				if (!(IsPresent(offeringEntitlement1Data.EnabledUses) ||
					  IsPresent(offeringEntitlement1Data.EnabledTimeHours)))
				{
					throw new InvalidPropertiesException(
						"Cannot have RESTRICTED_USES/RESTRICTED_TIME_HOURS without ENABLED_USES/ENABLED_TIME_HOURS");
				}
			}

			// EnablementIdentifiedResourceType
			String enablementIdentifiedResourceType = offeringEntitlement1Data.EnablementIdentifiedResourceType;
			// The comparison is case-insensitive, because the input is lowered with the invariant
			// culture and the constants are already lower case.
			if (IsPresent(enablementIdentifiedResourceType) &&
			    !enablementIdentifiedResourceType.ToLower(CultureInfo.InvariantCulture)
				.Equals(NoEnabledIdentifiedSystemId) &&
			    !enablementIdentifiedResourceType.ToLower(CultureInfo.InvariantCulture)
				.Equals(EnabledIdentifiedSystemId) &&
			    !enablementIdentifiedResourceType.ToLower(CultureInfo.InvariantCulture)
				.Equals(ApplicationDataId))
			{
				throw new InvalidPropertiesException("ENABLEMENT_IDENTIFIED_RESOURCE_TYPE must be '" +
					NoEnabledIdentifiedSystemId + "' or '" + EnabledIdentifiedSystemId + "' or '" +
					ApplicationDataId + "'");
			}
		}

		/// <param name="offeringEntitlement1Data"></param>
		private static IOfferingEntitlement1State CalculateState(OfferingEntitlement1Data offeringEntitlement1Data)
		{
			OfferingEntitlement1Status returnStatus = OfferingEntitlement1Status.Inactive;
			OfferingEntitlement1Reason returnReason = OfferingEntitlement1Reason.NoUsage;
			DateTime now = DateTime.UtcNow;
			// Order matters. Inactive comes first, so nothing else is judged before
			// RegisterOfferingStart. Conked comes before Enabled, so a passed conk date or a
			// NO_USAGE_BEFORE_DATE still ahead overrides an enablement. Grace is last, so it is
			// only reached when every paid state has nothing left.
			if (IsInactive(offeringEntitlement1Data, now, out returnReason))
			{
				returnStatus = OfferingEntitlement1Status.Inactive;
			}
			else if (IsConked(offeringEntitlement1Data, now, out returnReason))
			{
				returnStatus = OfferingEntitlement1Status.Conked;
			}
			else if (IsEnabled(offeringEntitlement1Data, now, out returnReason))
			{
				returnStatus = OfferingEntitlement1Status.Enabled;
			}
			else if (IsRestricted(offeringEntitlement1Data, now, out returnReason))
			{
				returnStatus = OfferingEntitlement1Status.Restricted;
			}
			else if (IsGrace(offeringEntitlement1Data, now, out returnReason))
			{
				// Clock wind-back is checked only while the result would be Grace. Grace time is
				// the only state that records GraceDateTimeLastUsage, written at 783.
				if (IsPresent(offeringEntitlement1Data.GraceDateTimeLastUsage) &&
					WasClockBackRewind(now, offeringEntitlement1Data.GraceDateTimeLastUsage))
				{
					returnStatus = OfferingEntitlement1Status.Conked;
					returnReason = OfferingEntitlement1Reason.GraceClockWindBacking;
				}
				else
				{
					returnStatus = OfferingEntitlement1Status.Grace;
				}
			}
			else
			{
				// Falling off the end of the chain means every state that was configured is used
				// up. CalculateFinalConkReason picks the reason from the enable state and from the
				// last non-conked status.
				returnStatus = OfferingEntitlement1Status.Conked;
				CalculateFinalConkReason(offeringEntitlement1Data, out returnReason);
			}

			return new OfferingEntitlement1State(returnStatus, returnReason);
		}

		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="reason"></param>
		/// <returns>
		/// True if data file indicates conked status, false otherwise.
		/// </returns>
		private static bool IsConked(OfferingEntitlement1Data offeringEntitlement1Data, DateTime now,
		                             out OfferingEntitlement1Reason reason)
		{
			bool returnValue = true;
			reason = OfferingEntitlement1Reason.NoUsage;

			// Expiration Conked Date first
			if (DateExceeded(offeringEntitlement1Data.ExpirationConkDate, now))
			{
				reason = OfferingEntitlement1Reason.ConkDateExceeded;
			}
			else if (IsPresent(offeringEntitlement1Data.NoUsageBeforeDate) &&
				!DateExceeded(offeringEntitlement1Data.NoUsageBeforeDate, now))
			{
				reason = OfferingEntitlement1Reason.NoUsageBeforeDate;
			}
			else if (NoGraceAndEnabledExpirations(offeringEntitlement1Data))
			{
				reason = OfferingEntitlement1Reason.NoGraceAndEnabledExpirations;
			}
			else
			{
				returnValue = false;
			}

			return returnValue;
		}

		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="reason"></param>
		/// <returns>
		/// True if data file indicates inactive status, false otherwise.
		/// </returns>
		/// <remarks>
		/// See state flowchart for details.
		/// </remarks>
		private static bool IsInactive(OfferingEntitlement1Data offeringEntitlement1Data, DateTime now,
		                               out OfferingEntitlement1Reason reason)
		{
			bool returnValue = true;
			reason = OfferingEntitlement1Reason.NoUsage;

			// Inactive means RegisterOfferingStart has never stored a usage start. Every other
			// state needs that mark.
			if (IsPresent(offeringEntitlement1Data.UsageDateTimeStart))
			{
				returnValue = false;
			}

			return returnValue;
		}

		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="reason"></param>
		/// <returns>
		/// True if data file indicates enabled status, false otherwise.
		/// </returns>
		/// <remarks>
		/// Ah, yet another mess. Because we're here, we already know that we've started
		/// a Grace usage, else we'd be straight conked. These checks are all simple,
		/// though, because the "remaining" checks such as grace uses remaining are all done
		/// in the chain for grace, as it's the last state in the chain. We don't worry about
		/// remaining here.
		/// </remarks>
		internal static bool IsEnabled(OfferingEntitlement1Data offeringEntitlement1Data, DateTime now,
		                               out OfferingEntitlement1Reason reason)
		{
			bool returnValue = false;
			reason = OfferingEntitlement1Reason.NoUsage;

			// Check for decommissioned
			if (offeringEntitlement1Data.EnabledState == OfferingEntitlement1Data.EnabledStateStates.Enabled)
			{
				if (IsPresent(offeringEntitlement1Data.EnabledUses))
				{
					// The count holds the starts already taken, and ConsumeStarts increments it
					// only after the state is computed. With ENABLED_USES 3, starts one to three
					// are Enabled. The fourth start finds the count at 3, raises it to 4, and is
					// then recounted in the next state.
					if (offeringEntitlement1Data.EnabledUses == InfiniteStateUsage ||
						offeringEntitlement1Data.EnabledUses >= offeringEntitlement1Data.EnabledUsesCount)
					{
						reason = OfferingEntitlement1Reason.EnabledUsesAvailable;
						returnValue = true;
						return returnValue;
					}
				}
				// Time-based enablement is open while the hours have not run out from
				// EnabledDateTimeStart, or without limit when the hours equal InfiniteStateUsage.
				if ((IsPresent(offeringEntitlement1Data.EnabledTimeHours) &&
					offeringEntitlement1Data.EnabledTimeHours == InfiniteStateUsage) ||
					(IsPresent(offeringEntitlement1Data.EnabledTimeHours) &&
					!UsageHoursExceeded(offeringEntitlement1Data.EnabledTimeHours,
						offeringEntitlement1Data.EnabledDateTimeStart, now)))
				{
					reason = OfferingEntitlement1Reason.EnabledTimeAvailable;
					returnValue = true;
				}
			}

			return returnValue;
		}

		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="reason"></param>
		/// <returns>
		/// True if data file indicates restricted status, false otherwise.
		/// </returns>
		private static bool IsRestricted(OfferingEntitlement1Data offeringEntitlement1Data, DateTime now,
		                                 out OfferingEntitlement1Reason reason)
		{
			bool returnValue = false;
			reason = OfferingEntitlement1Reason.NoUsage;

			// Restricted may kick in uncondtionally upon decomission.
			if (offeringEntitlement1Data.EnabledState != OfferingEntitlement1Data.EnabledStateStates.None)
			{
				if (IsPresent(offeringEntitlement1Data.RestrictedUses) &&
					offeringEntitlement1Data.RestrictedUses >= offeringEntitlement1Data.RestrictedUsesCount)
				{
					returnValue = true;
				}
				else if (IsPresent(offeringEntitlement1Data.RestrictedTimeHours) &&
					!UsageHoursExceeded(offeringEntitlement1Data.RestrictedTimeHours,
						offeringEntitlement1Data.RestrictedDateTimeStart, now))
				{
					returnValue = true;
				}
				if (returnValue)
				{
					// Decommissioned takes priority as the reason. Otherwise the reason names
					// which kind of enabled limit ran out.
					if (offeringEntitlement1Data.EnabledState ==
						OfferingEntitlement1Data.EnabledStateStates.Decommissioned)
					{
						reason = OfferingEntitlement1Reason.Decommissioned;
					}
					else if (IsPresent(offeringEntitlement1Data.EnabledUses))
					{
						reason = OfferingEntitlement1Reason.EnabledUsesExpired;
					}
					else
					{
						reason = OfferingEntitlement1Reason.EnabledTimeExpired;
					}
				}
			}

			return returnValue;
		}

		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="reason"></param>
		/// <returns>
		/// True if data file indicates grace status, false otherwise
		/// </returns>
		/// <remarks>
		/// This is the core algorithm logic in chain of responsibility. 
		/// The item it's most up in the air on is whether decommissioning should
		/// always kick in restricted. It's a bit of a dilemma. The semantics of enablements
		/// is that otherwise the enablement will kick in automatically. By decommissioning,
		/// the app is clearly indicating that they don'tw ant it to automatically kick in
		/// even if 0 usages are granted in the enablement transaction. Thus, we want to
		/// go straight to conked or grace. On the other hand, because we never implicitly
		/// transfer any state intra-vendor, it may be the case that we're going straight to 
		/// conked or grace when it might otherwise have allowed enabled. More thought needed.
		/// </remarks>
		private static bool IsGrace(OfferingEntitlement1Data offeringEntitlement1Data, DateTime now,
		                            out OfferingEntitlement1Reason reason)
		{
			bool returnValue = false;
			reason = OfferingEntitlement1Reason.NoUsage;

			if ((IsPresent(offeringEntitlement1Data.GraceUses) &&
				offeringEntitlement1Data.GraceUses - offeringEntitlement1Data.GraceUsesCount >= offeringEntitlement1Data.GraceUsesCountOtherStates) ||
				(IsPresent(offeringEntitlement1Data.GraceTimeHours) &&
					!UsageHoursExceeded(offeringEntitlement1Data.GraceTimeHours,
						offeringEntitlement1Data.GraceDateTimeStart, now)))
			{
				returnValue = true;
			}

			if (returnValue)
			{
				// A decommission reason is shown only when no restricted limit exists; otherwise
				// the reason names the restricted limit that expired.
				if (offeringEntitlement1Data.EnabledState == OfferingEntitlement1Data.EnabledStateStates.Decommissioned &&
					!IsPresent(offeringEntitlement1Data.RestrictedUses) && !IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
				{
					reason = OfferingEntitlement1Reason.Decommissioned;
				}
				else if (offeringEntitlement1Data.EnabledState != OfferingEntitlement1Data.EnabledStateStates.None &&
					IsPresent(offeringEntitlement1Data.RestrictedUses))
				{
					reason = OfferingEntitlement1Reason.RestrictedUsesExpired;
				}
				else if (offeringEntitlement1Data.EnabledState != OfferingEntitlement1Data.EnabledStateStates.None &&
					IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
				{
					reason = OfferingEntitlement1Reason.RestrictedTimeExpired;
				}
				else if (offeringEntitlement1Data.EnabledState == OfferingEntitlement1Data.EnabledStateStates.Enabled &&
					IsPresent(offeringEntitlement1Data.EnabledUses))
				{
					reason = OfferingEntitlement1Reason.EnabledUsesExpired;
				}
				else if (offeringEntitlement1Data.EnabledState == OfferingEntitlement1Data.EnabledStateStates.Enabled &&
					IsPresent(offeringEntitlement1Data.EnabledTimeHours))
				{
					reason = OfferingEntitlement1Reason.EnabledTimeExpired;
				}
				else if (IsPresent(offeringEntitlement1Data.GraceTimeHours))
				{
					reason = OfferingEntitlement1Reason.GraceTimeAvailable;
				}
				else
				{
					reason = OfferingEntitlement1Reason.GraceUsesAvailable;
				}
			}

			return returnValue;
		}

		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="defaultReason"></param>
		/// <returns></returns>
		private static OfferingEntitlement1Reason CalculateConkFromLastStateReason(OfferingEntitlement1Data offeringEntitlement1Data, OfferingEntitlement1Reason defaultReason)
		{
			OfferingEntitlement1Reason returnReason = defaultReason;
			// The reason reflects the last non-conked state stored by RegisterOfferingStart. With
			// no stored state the default reason from CalculateFinalConkReason is kept.
			switch (offeringEntitlement1Data.LastNoConkedStatus)
			{
				case OfferingEntitlement1Status.Enabled:
					if (offeringEntitlement1Data.EnabledState == OfferingEntitlement1Data.EnabledStateStates.Decommissioned)
					{
						returnReason = OfferingEntitlement1Reason.Decommissioned;
					}
					else if (IsPresent(offeringEntitlement1Data.EnabledUses))
					{
						returnReason = OfferingEntitlement1Reason.EnabledUsesExpired;
					}
					else if (IsPresent(offeringEntitlement1Data.EnabledTimeHours))
					{
						returnReason = OfferingEntitlement1Reason.EnabledTimeExpired;
					}
					break;
				case OfferingEntitlement1Status.Restricted:
					if (IsPresent(offeringEntitlement1Data.RestrictedUses))
					{
						returnReason = OfferingEntitlement1Reason.RestrictedUsesExpired;
					}
					else if (IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
					{
						returnReason = OfferingEntitlement1Reason.RestrictedTimeExpired;
					}
					break;
				case OfferingEntitlement1Status.Grace:
					if (IsPresent(offeringEntitlement1Data.GraceUses))
					{
						returnReason = OfferingEntitlement1Reason.GraceUsesExpired;
					}
					else if (IsPresent(offeringEntitlement1Data.GraceTimeHours))
					{
						returnReason = OfferingEntitlement1Reason.GraceTimeExpired;
					}
					break;
			}

			return returnReason;
		}


		/// <param name="reason"></param>
		/// <param name="offeringEntitlement1Data"></param>
		private static void CalculateFinalConkReason(OfferingEntitlement1Data offeringEntitlement1Data,
			out OfferingEntitlement1Reason reason)
		{
			reason = OfferingEntitlement1Reason.NoUsage;

			switch (offeringEntitlement1Data.EnabledState)
			{
				case OfferingEntitlement1Data.EnabledStateStates.Enabled:
					// After an enablement the default reason is grace uses expired, unless the
					// last state gives a more specific one.
					reason = CalculateConkFromLastStateReason(offeringEntitlement1Data, OfferingEntitlement1Reason.GraceUsesExpired);
					break;
				case OfferingEntitlement1Data.EnabledStateStates.Decommissioned:
					reason = CalculateConkFromLastStateReason(offeringEntitlement1Data, OfferingEntitlement1Reason.Decommissioned);
					break;
				// With no enablement the offering conked out of grace, or had no grace to begin
				// with.
				default: // May happen anywhere in chain
                    if (IsPresent(offeringEntitlement1Data.GraceUses))
                    {
                        reason = OfferingEntitlement1Reason.GraceUsesExpired;
                    }
                    else if (IsPresent(offeringEntitlement1Data.GraceTimeHours))
                    {
                        reason = OfferingEntitlement1Reason.GraceTimeExpired;
                    }
                    else
                    {
                        reason = OfferingEntitlement1Reason.NoGraceExpiration;
                    }
					break;
			}
		}

		/// <param name="offeringEntitlement1Data"></param>
		/// <returns></returns>
		private static bool NoGraceAndEnabledExpirations(OfferingEntitlement1Data offeringEntitlement1Data)
		{
			return !IsPresent(offeringEntitlement1Data.GraceUses) &&
				!IsPresent(offeringEntitlement1Data.GraceTimeHours) &&
				!IsPresent(offeringEntitlement1Data.EnabledUses) &&
				!IsPresent(offeringEntitlement1Data.EnabledTimeHours);
		}

		#region Time and Usage Query Methods

		/// <returns>True if any time left in state</returns>
		public bool GetTimeRemainingInState(OfferingEntitlement1Status status, out int daysRemaining,
		                                    out int hoursRemaining, out int minutesRemaining)
		{
			bool returnValue = false;
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), status);
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				switch (status)
				{
					case OfferingEntitlement1Status.Grace:
						if (!IsPresent(offeringEntitlement1Data.GraceTimeHours))
						{
							throw new ArgumentOutOfRangeException("No grace time hours defined.");
						}
						// Hours are passed as minutes. For example, GRACE_TIME_HOURS 48 gives
						// 2880.
						returnValue = CalculateTimeRemaining(offeringEntitlement1Data.GraceDateTimeStart,
							offeringEntitlement1Data.GraceTimeHours * 60, out daysRemaining, out hoursRemaining,
							out minutesRemaining);
						break;
					case OfferingEntitlement1Status.Enabled:
						if (!IsPresent(offeringEntitlement1Data.EnabledTimeHours))
						{
							throw new ArgumentOutOfRangeException("No enabled time hours defined.");
						}
						// A decommissioned enablement reports no time left and false, whatever
						// hours were set.
						if (offeringEntitlement1Data.EnabledState ==
							OfferingEntitlement1Data.EnabledStateStates.Decommissioned)
						{
							returnValue = false;
							daysRemaining = 0;
							hoursRemaining = 0;
							minutesRemaining = 0;
						}
						else
						{
							returnValue = CalculateTimeRemaining(offeringEntitlement1Data.EnabledDateTimeStart,
								offeringEntitlement1Data.EnabledTimeHours == InfiniteStateUsage
									? InfiniteStateUsage
									: offeringEntitlement1Data.EnabledTimeHours * 60,
								out daysRemaining, out hoursRemaining, out minutesRemaining);
						}
						break;
					case OfferingEntitlement1Status.Restricted:
						if (!IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
						{
							throw new ArgumentOutOfRangeException("No restricted time hours defined.");
						}
						returnValue = CalculateTimeRemaining(offeringEntitlement1Data.RestrictedDateTimeStart,
							offeringEntitlement1Data.RestrictedTimeHours * 60, out daysRemaining, out hoursRemaining,
							out minutesRemaining);
						break;
					// For Conked the restricted start and hours are measured with
					// CalculateTimeRemainingEx.
					case OfferingEntitlement1Status.Conked:
						if (!IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
						{
							throw new ArgumentOutOfRangeException("No conked time hours defined.");
						}
						returnValue = CalculateTimeRemainingEx(offeringEntitlement1Data.RestrictedDateTimeStart,
							offeringEntitlement1Data.RestrictedTimeHours * 60, out daysRemaining, out hoursRemaining,
							out minutesRemaining);
						break;
					default:
						throw new ArgumentOutOfRangeException(
							"Status must be either Grace, Enabled or Restricted");
				}
				mLog.Info(MethodBase.GetCurrentMethod().Name + " returned daysRemaining=" + daysRemaining +
					", hoursRemaining=" +
					hoursRemaining + ", minutesRemaining=" + minutesRemaining);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}

			return returnValue;
		}

		/// <remarks>
		/// If the specified status has not "started" yet, do not modify daysConsumed and hoursConsumed.
		/// </remarks>
		public void GetTimeConsumedInState(OfferingEntitlement1Status status, out int daysConsumed,
		                                   out int hoursConsumed, out int minutesConsumed)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), status);
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				switch (status)
				{
					case OfferingEntitlement1Status.Grace:
						if (!IsPresent(offeringEntitlement1Data.GraceTimeHours))
						{
							throw new ArgumentOutOfRangeException("No grace time hours defined.");
						}
						// The time-consumed helpers get the same minutes conversion as the
						// time-remaining ones.
						CalculateTimeConsumed(offeringEntitlement1Data.GraceDateTimeStart,
							offeringEntitlement1Data.GraceTimeHours * 60, out daysConsumed,
							out hoursConsumed, out minutesConsumed);
						break;
					case OfferingEntitlement1Status.Enabled:
						if (!IsPresent(offeringEntitlement1Data.EnabledTimeHours))
						{
							throw new ArgumentOutOfRangeException("No enabled time hours defined.");
						}
						CalculateTimeConsumed(offeringEntitlement1Data.EnabledDateTimeStart,
							offeringEntitlement1Data.EnabledTimeHours == InfiniteStateUsage
								? InfiniteStateUsage
								: offeringEntitlement1Data.EnabledTimeHours * 60, out daysConsumed,
							out hoursConsumed, out minutesConsumed);
						break;
					case OfferingEntitlement1Status.Restricted:
						if (!IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
						{
							throw new ArgumentOutOfRangeException("No restricted time hours defined.");
						}
						CalculateTimeConsumed(offeringEntitlement1Data.RestrictedDateTimeStart,
							offeringEntitlement1Data.RestrictedTimeHours == InfiniteStateUsage
								? InfiniteStateUsage
								: offeringEntitlement1Data.RestrictedTimeHours * 60, out daysConsumed,
							out hoursConsumed, out minutesConsumed);
						break;
					default:
						throw new ArgumentOutOfRangeException(
							"Status must be either Grace, Enabled or Restricted");
				}
				mLog.Info(MethodBase.GetCurrentMethod().Name + " returned daysConsumed=" + daysConsumed +
					", hoursConsumed=" +
					hoursConsumed +
					", minutesConsumed=" + minutesConsumed);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <remarks>
		/// If the start date is empty, do not modify days consumed or hours consumed.
		/// </remarks>
		public void GetTimeConsumedSinceStart(out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				// Time since start is measured against an unlimited span, so it is not capped by
				// any state limit.
				CalculateTimeConsumed(GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam).UsageDateTimeStart,
					InfiniteStateUsage, out daysConsumed, out hoursConsumed, out minutesConsumed);
				mLog.Info(MethodBase.GetCurrentMethod().Name + " returned daysConsumed=" + daysConsumed +
					", hoursConsumed=" +
					hoursConsumed + ", minutesConsumed=" + minutesConsumed);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <remarks>
		/// This operation is idempotent; can be called many times.
		/// </remarks>
		public void RegisterOfferingStart()
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				bool mustSave = false;
				if (!IsPresent(offeringEntitlement1Data.UsageDateTimeStart))
				{
					// The start time is set before CalculateState so that the first call already
					// leaves Inactive and is charged to a real state. It is never overwritten,
					// which is what makes repeated calls safe.
					offeringEntitlement1Data.UsageDateTimeStart = DateTime.UtcNow;
					mustSave = true;
				}

				IOfferingEntitlement1State state = CalculateState(offeringEntitlement1Data);
				OfferingEntitlement1Status endStatus;
				if (ConsumeStarts(offeringEntitlement1Data, state.Status, out endStatus))
				{
					mustSave = true;
				}

				// Only non-conked outcomes are stored. CalculateConkFromLastStateReason reads this
				// field later to explain which state ran out, so overwriting it with Conked would
				// lose that reason.
				if (endStatus != OfferingEntitlement1Status.Conked && endStatus != offeringEntitlement1Data.LastNoConkedStatus)
				{
					offeringEntitlement1Data.LastNoConkedStatus = endStatus;
					mustSave = true;
				}

				if (mustSave)
				{
					SaveOfferingEntitlement1Data(mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam);
				}
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="status"></param>
		/// <param name="endStatus"></param>
		/// <returns>True if anything was saved to the data store, false otherwise</returns>
		private static bool ConsumeStarts(OfferingEntitlement1Data offeringEntitlement1Data,
			OfferingEntitlement1Status status, out OfferingEntitlement1Status endStatus)
		{
			endStatus = status;
			bool returnFlag = false;

			DateTime now = DateTime.UtcNow;
			switch (status)
			{
				case OfferingEntitlement1Status.Grace:
					if (IsPresent(offeringEntitlement1Data.GraceUses))
					{
						returnFlag = true;
						offeringEntitlement1Data.GraceUsesCount = IncrementUsageCount(offeringEntitlement1Data.GraceUsesCount);
						// Same budget test as IsGrace, made after the increment. The start that
						// uses up the last grace unit still runs, but it is reported as ending in
						// Conked, so LastNoConkedStatus is not moved to Grace.
						if (offeringEntitlement1Data.GraceUses - offeringEntitlement1Data.GraceUsesCount < offeringEntitlement1Data.GraceUsesCountOtherStates)
						{
							endStatus = OfferingEntitlement1Status.Conked;
						}
					}
					else if (IsPresent(offeringEntitlement1Data.GraceTimeHours))
					{
						returnFlag = true;
						offeringEntitlement1Data.GraceDateTimeLastUsage = now;
						if (!IsPresent(offeringEntitlement1Data.GraceDateTimeStart))
						{
							offeringEntitlement1Data.GraceDateTimeStart = now;
						}
					}
					break;
				case OfferingEntitlement1Status.Enabled:
					if (IsPresent(offeringEntitlement1Data.EnabledUses))
					{
						returnFlag = true;
						offeringEntitlement1Data.EnabledUsesCount = IncrementUsageCount(offeringEntitlement1Data.EnabledUsesCount);
						if (offeringEntitlement1Data.EnabledUses != InfiniteStateUsage &&
							offeringEntitlement1Data.EnabledUses < offeringEntitlement1Data.EnabledUsesCount)
						{
							// Enabled is all used up, kick it down to next best state.
							IOfferingEntitlement1State newState = CalculateState(offeringEntitlement1Data);
							ConsumeStarts(offeringEntitlement1Data, newState.Status, out endStatus);
							// This break skips the GraceUsesCountOtherStates increment below. The
							// recursive call has already done the accounting for the state the
							// start really landed in.
							break;
						}
					}
					else if (IsPresent(offeringEntitlement1Data.EnabledTimeHours))
					{
						// 1st use case: Enabled state isn't "claimed" yet
						if (!IsPresent(offeringEntitlement1Data.EnabledDateTimeStart))
						{
							returnFlag = true;
							offeringEntitlement1Data.EnabledDateTimeStart = now;
						}
					}

					// This is here because the grace state's usage count values are
					// dependent on values in other states.
					if (IsPresent(offeringEntitlement1Data.GraceUses))
					{
						// Each Enabled start is charged against the grace budget as well. That
						// charge is what makes the test at 419 shrink even while grace itself is
						// not being used.
						offeringEntitlement1Data.GraceUsesCountOtherStates =
							IncrementUsageCount(offeringEntitlement1Data.GraceUsesCountOtherStates);
						returnFlag = true;
					}
					break;
				case OfferingEntitlement1Status.Restricted:
					if (IsPresent(offeringEntitlement1Data.RestrictedUses))
					{
						returnFlag = true;
						offeringEntitlement1Data.RestrictedUsesCount = IncrementUsageCount(offeringEntitlement1Data.RestrictedUsesCount);
						if (offeringEntitlement1Data.RestrictedUses < offeringEntitlement1Data.RestrictedUsesCount)
						{
							// Restricted is all used up, kick it down to next best state.
							IOfferingEntitlement1State newState = CalculateState(offeringEntitlement1Data);
							// Same fall-through as for Enabled. Enabled was already ruled out when
							// Restricted was chosen, and the raised count now rules out Restricted
							// too.
							ConsumeStarts(offeringEntitlement1Data, newState.Status, out endStatus);
							// This break skips the other-states increment; the recursive call has
							// already charged the start.
							break;
						}
					}
					else if (IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
					{
						// 1st use case: Restricted state isn't "claimed" yet
						if (!IsPresent(offeringEntitlement1Data.RestrictedDateTimeStart))
						{
							returnFlag = true;
							offeringEntitlement1Data.RestrictedDateTimeStart = now;
						}
					}

					// This is here because the grace state's usage count values are
					// dependent on values in other states.
					if (IsPresent(offeringEntitlement1Data.GraceUses))
					{
						// Restricted starts are charged against the grace budget in the same way
						// as Enabled starts.
						offeringEntitlement1Data.GraceUsesCountOtherStates =
							IncrementUsageCount(offeringEntitlement1Data.GraceUsesCountOtherStates);
						returnFlag = true;
					}
					break;
			}

			return returnFlag;
		}

		/// <returns></returns>
		public StateUsageType GetUsageTypeForState(OfferingEntitlement1Status status)
		{
			StateUsageType stateUsageType;

			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), status);
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				switch (status)
				{
					case OfferingEntitlement1Status.Grace:
						if (IsPresent(offeringEntitlement1Data.GraceUses))
						{
							stateUsageType = StateUsageType.UsageCount;
						}
						else if (IsPresent(offeringEntitlement1Data.GraceTimeHours))
						{
							stateUsageType = StateUsageType.Time;
						}
						else
						{
							stateUsageType = StateUsageType.StateNotAvailable;
						}
						break;
					case OfferingEntitlement1Status.Enabled:
						if (IsPresent(offeringEntitlement1Data.EnabledUses))
						{
							stateUsageType = StateUsageType.UsageCount;
						}
						else if (IsPresent(offeringEntitlement1Data.EnabledTimeHours))
						{
							stateUsageType = StateUsageType.Time;
						}
						else
						{
							stateUsageType = StateUsageType.StateNotAvailable;
						}
						break;
					case OfferingEntitlement1Status.Restricted:
						if (IsPresent(offeringEntitlement1Data.RestrictedUses))
						{
							stateUsageType = StateUsageType.UsageCount;
						}
						else if (IsPresent(offeringEntitlement1Data.RestrictedTimeHours))
						{
							stateUsageType = StateUsageType.Time;
						}
						else
						{
							stateUsageType = StateUsageType.StateNotAvailable;
						}
						break;
					default:
						throw new ArgumentOutOfRangeException(
							"Status must be either Grace, Enabled or Restricted");
				}
				mLog.Info(MethodBase.GetCurrentMethod().Name + " returned=" + stateUsageType.ToString());
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}

			return stateUsageType;
		}

		/// <returns></returns>
		/// <remarks>
		/// This may return int.MaxValue if infinite usage
		/// </remarks>
		public int GetOfferingStartsRemainingInState(OfferingEntitlement1Status status)
		{
			int returnValue;

			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), status);
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				switch (status)
				{
					case OfferingEntitlement1Status.Grace:
						if (!IsPresent(offeringEntitlement1Data.GraceUses))
						{
							throw new ArgumentOutOfRangeException("No grace usage count defined.");
						}
						// Grace remaining also subtracts the starts spent in other states,
						// matching the budget test at 419.
						returnValue = CalculateOfferingStartsRemaining(offeringEntitlement1Data.GraceUses,
							offeringEntitlement1Data.GraceUsesCount,
							offeringEntitlement1Data.GraceUsesCountOtherStates);
						break;
					case OfferingEntitlement1Status.Enabled:
						if (!IsPresent(offeringEntitlement1Data.EnabledUses))
						{
							throw new ArgumentOutOfRangeException("No Enabled usage count defined.");
						}
						// A decommissioned enablement has no starts left, whatever the counts say.
						if (offeringEntitlement1Data.EnabledState ==
							OfferingEntitlement1Data.EnabledStateStates.Decommissioned)
						{
							returnValue = 0;
						}
						else
						{
							returnValue = CalculateOfferingStartsRemaining(offeringEntitlement1Data.EnabledUses,
								offeringEntitlement1Data.EnabledUsesCount, 0);
						}
						break;
					case OfferingEntitlement1Status.Restricted:
						if (!IsPresent(offeringEntitlement1Data.RestrictedUses))
						{
							throw new ArgumentOutOfRangeException("No restricted usage count defined.");
						}
						returnValue = CalculateOfferingStartsRemaining(offeringEntitlement1Data.RestrictedUses,
							offeringEntitlement1Data.RestrictedUsesCount, 0);
						break;
					default:
						throw new ArgumentOutOfRangeException(
							"Status must be either Grace, Enabled or Restricted");
				}
				mLog.Info(MethodBase.GetCurrentMethod().Name + " returned=" + returnValue);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}

			return returnValue;
		}

		/// <remarks>
		/// This number will always be between 0 and max usages.
		/// </remarks>
		public int GetOfferingStartsConsumedInState(OfferingEntitlement1Status status)
		{
			int returnValue = 0;

			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), status);
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				switch (status)
				{
					case OfferingEntitlement1Status.Grace:
						if (!IsPresent(offeringEntitlement1Data.GraceUses))
						{
							throw new ArgumentOutOfRangeException("No grace usage count defined.");
						}
						// Consumed grace starts include those charged from other states.
						returnValue = CalculateOfferingStartsConsumed(offeringEntitlement1Data.GraceUses,
							offeringEntitlement1Data.GraceUsesCount,
							offeringEntitlement1Data.GraceUsesCountOtherStates);
						break;
					case OfferingEntitlement1Status.Enabled:
						if (!IsPresent(offeringEntitlement1Data.EnabledUses))
						{
							throw new ArgumentOutOfRangeException("No enabled usage count defined.");
						}
						returnValue = CalculateOfferingStartsConsumed(offeringEntitlement1Data.EnabledUses,
							offeringEntitlement1Data.EnabledUsesCount, 0);
						break;
					case OfferingEntitlement1Status.Restricted:
						if (!IsPresent(offeringEntitlement1Data.RestrictedUses))
						{
							throw new ArgumentOutOfRangeException(
								"No restricted usage count defined.");
						}
						returnValue = CalculateOfferingStartsConsumed(offeringEntitlement1Data.RestrictedUses,
							offeringEntitlement1Data.RestrictedUsesCount, 0);
						break;
					default:
						throw new ArgumentOutOfRangeException(
							"Status must be either Grace, Enabled or Restricted");
				}
				mLog.Info(MethodBase.GetCurrentMethod().Name + " returned=" + returnValue);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}

			return returnValue;
		}

		#endregion Time and Uage Query Methods

		#region Bindable Resource

		/// <param name="manifestFileInfo"></param>
		/// <param name="offeringEntitlement1Data"></param>
		/// <returns>null if identified system is not defined</returns>
		internal static String GetSystemIdIfRequired(FileInfo manifestFileInfo, OfferingEntitlement1Data offeringEntitlement1Data)
		{
			String systemId = null;
			if (IsPresent(offeringEntitlement1Data.EnablementIdentifiedResourceType) &&
				offeringEntitlement1Data.EnablementIdentifiedResourceType.ToLower(CultureInfo.InvariantCulture)
					.Equals(EnabledIdentifiedSystemId))
			{
				// Only the "system #" resource type asks the data store for a value. "none",
				// "applicationdata" or a missing property all give null.
				systemId = EntitlementDataStore.GetEntitlementDataStore(manifestFileInfo).GetIdentifiedResourceValue();
			}
			return systemId;
		}

		/// <param name="gatewayTransaction"></param>
		/// <param name="offeringEntitlement1Data"> May be null </param>
		private void PrepareTransaction(GatewayTransaction gatewayTransaction,
			OfferingEntitlement1Data offeringEntitlement1Data)
		{
			if (offeringEntitlement1Data == null)
			{
				offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
			}
			String systemId = GetSystemIdIfRequired(mManifestFileInfo, offeringEntitlement1Data);
			if (systemId != null)
			{
				// The override replaces the system id only when the offering is bound to a system.
				// For other resource types DefaultResourceValue is left as the transaction set it.
				if (mBindableResourceIdOverride != null)
				{
					gatewayTransaction.DefaultResourceValue = mBindableResourceIdOverride;
				}
				else
				{
					gatewayTransaction.DefaultResourceValue = systemId;
				}
			}
		}

		#endregion Bindable Resource

		#region CheckEnablement via Internet

		/// <returns>The check enablement request</returns>
		/// <remarks>
		/// Purpose of ths method is to see how many tokens this user would consume if he
		/// were to enable this app. This method is not subject to feature read/write testing.
		/// </remarks>
		public byte[] GenerateInternetCheckEnablementRequest(out String contentType)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				contentType = GatewayTransactionHelper.GetRequestContentType();
				CheckEnablementTransaction checkEnablementTransaction =
					new CheckEnablementTransaction(mEntitlementParam);
				PrepareTransaction(checkEnablementTransaction, null);
				byte[] data = checkEnablementTransaction.GenerateInternetRequest();

				mLog.Info("CheckEnablementRequest: fetched successfully");

				return data;
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <param name="checkEnablementResponse"></param>
		/// <param name="hasBeenEnabled">
		/// If true, purchasedUnits has the total purchased units.
		/// </param>
		/// <param name="purchasedUnits">
		/// If hasBeenEnabled is true, then this value represents the purchased units,
		/// a value greater than 0.
		/// </param>
		/// <param name="enablementUnitsConsumed">
		/// Total number of enablement units consumed. This value, if not 0, represents
		/// nighttime hours unless totalEnablementUnits is -1.
		/// </param>
		/// <param name="totalEnablementUnits">
		/// Total number of nighttime hours for this vendor; applies only to nightly limit
		/// metered usage; otherwise tihs value is -1.
		/// </param>
		/// <param name="wouldEnablementSucceed">
		/// True if the enablement code would succeed, false otherwise.
		/// </param>
		/// <param name="wouldBeReEnablement">
		/// True if this is a re-enablement meaning that the user's machine has the max activations
		/// and would consume one of those if he were to enable the app; false otherwise.
		/// </param>
		/// <param name="reason">
		/// If wouldEnablementSucceed is false, this explains the reason why. Otherwise
		/// it has not meaning and should not be used.
		/// </param>
		public void ApplyInternetCheckEnablementResponse(byte[] checkEnablementResponse,
		                                                 out bool hasBeenEnabled, out int purchasedUnits,
		                                                 out int enablementUnitsConsumed,
		                                                 out int totalEnablementUnits,
		                                                 out bool wouldEnablementSucceed,
		                                                 out bool wouldBeReEnablement,
		                                                 out EnablementDeniedReason reason)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), checkEnablementResponse);
				mLog.Info("checkEnablementResponse=" +
					(checkEnablementResponse != null ?
						Encoding.UTF8.GetString(checkEnablementResponse) : "null"));
				// Verify arguments
				ErrorUtilities.ValidateArgumentsNotNull("checkEnablementResponse", checkEnablementResponse);

				CheckEnablementTransaction checkEnablementTransaction =
					new CheckEnablementTransaction(mEntitlementParam);
				PrepareTransaction(checkEnablementTransaction, null);
				checkEnablementTransaction.ApplyInternetResponse(checkEnablementResponse);
				hasBeenEnabled = checkEnablementTransaction.HasBeenEnabled;
				wouldEnablementSucceed = checkEnablementTransaction.WouldEnablementSucceed;
				purchasedUnits = checkEnablementTransaction.BindingFields.BoughtUnits;
				enablementUnitsConsumed = checkEnablementTransaction.BindingFields.EnablementUnitsConsumed;
				totalEnablementUnits = checkEnablementTransaction.BindingFields.TotalEnablementUnits;
				wouldBeReEnablement = checkEnablementTransaction.WouldBeReEnablement;
				reason = checkEnablementTransaction.BindingFields.ReasonForNotGranted;

				// Behaviour consistency with the 8 server business logic.
				if (wouldEnablementSucceed && !wouldBeReEnablement)
				{
					// A fresh enablement that would succeed reports one unit fewer consumed. A
					// re-enablement keeps the server's figure.
					--enablementUnitsConsumed;
				}

				mLog.Info(MethodBase.GetCurrentMethod().Name + " returned hasBeenEnabled=" +
					hasBeenEnabled.ToString() + ", wouldEnablementSucceed=" +
					wouldEnablementSucceed.ToString() + ", purchasedUnits=" +
					purchasedUnits + ", enablementUnitsConsumed=" +
					enablementUnitsConsumed + ", totalEnablementUnits=" +
					totalEnablementUnits + ", wouldBeReEnablement=" +
					wouldBeReEnablement.ToString() + ", reasonDenied=" +
					reason);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <param name="parentWindowHandle"></param>
		/// <param name="gatewayUrl"></param>
		/// <param name="userCancelled">
		/// True if the user hit cancel.
		/// In this case, all values below are invalid.
		/// </param>
		/// <param name="hasBeenEnabled">
		/// True if this software product has already been enabled.
		/// Use this in place of mManifest.IsEntitlementEnabled().
		/// </param>
		/// <param name="purchasedUnits">
		/// Total number of purchased units for this vendor; applies only to unit based offerings metered usage.
		/// </param>
		/// <param name="enablementUnitsConsumed">
		/// Total number of enablement units consumed; totalEnablementUnits minus
		/// enablementUnitsConsumed is the number of enablements remaning.
		/// </param>
		/// <param name="totalEnablementUnits">
		/// Total number of nighttime hours for this vendor; applies only to nightly limit
		/// metered usage.
		/// </param>
		/// <param name="wouldEnablementSucceed">
		/// True if the enablement code would succeed, false otherwise.
		/// </param>
		/// <param name="wouldBeReEnablement">
		/// True if this is a re-enablement meaning that the user's machine has the max activations
		/// and would consume one of those if he were to enable the app; false otherwise.
		/// </param>
		/// <param name="reason">
		/// If wouldEnablementSucceed is false, this explains the reason why.  Otherwise
		/// it has not meaning and should not be used.
		/// </param>
		/// <remarks>
		/// Purpose of this method is to see how many tokens this user would consume if he
		/// were to enable this app. This method is not subject to feature read/write testing.
		/// </remarks>
		public void CheckEnablementViaInternet(IntPtr parentWindowHandle, String gatewayUrl,
		                                       out bool userCancelled, out bool hasBeenEnabled,
		                                       out int purchasedUnits, out int enablementUnitsConsumed,
		                                       out int totalEnablementUnits, out bool wouldEnablementSucceed,
		                                       out bool wouldBeReEnablement,
		                                       out EnablementDeniedReason reason)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), parentWindowHandle, gatewayUrl);
				String contentType;
				byte[] checkEnablementResponse =
					GatewayTransactionHelper.SendRequest(GenerateInternetCheckEnablementRequest(out contentType),
						parentWindowHandle, gatewayUrl, out userCancelled);
				// Every out parameter must be assigned before returning. After a cancel these
				// values carry no meaning.
				if (userCancelled)
				{
					mLog.Info("SendRequest got cancelled by the user.");
					// Ensure any out parameter is instantiated
					hasBeenEnabled = false;
					purchasedUnits = 0;
					enablementUnitsConsumed = 0;
					totalEnablementUnits = 0;
					wouldEnablementSucceed = false;
					wouldBeReEnablement = false;
					reason = EnablementDeniedReason.NotApplicable;
					return;
				}
				ApplyInternetCheckEnablementResponse(checkEnablementResponse, out hasBeenEnabled,
					out purchasedUnits, out enablementUnitsConsumed, out totalEnablementUnits,
					out wouldEnablementSucceed, out wouldBeReEnablement, out reason);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		#endregion CheckEnablement via Internet

		#region Enablement


		internal static void VerifyCanEnable(OfferingEntitlement1Data offeringEntitlement1Data, DateTime now, bool isAdditionalEntitlement)
		{
			String reason;
			if (!InternalCanEnable(offeringEntitlement1Data, now, out reason, isAdditionalEntitlement))
			{
				throw new CannotEnableException("Cannot enable. " + reason);
			}
		}

		/// <param name="offeringEntitlement1Data"></param>
		private static void VerifyCanDecommission(OfferingEntitlement1Data offeringEntitlement1Data)
		{
			String reason;
			if (!InternalCanDecommmission(offeringEntitlement1Data, out reason))
			{
				throw new CannotDecommissionException("Cannot decommission. " + reason);
			}
		}

		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="reason"></param>
		/// <returns>
		/// Returns true if the
		/// Enable* method would not throw an ApplicationException for
		/// e.g. calling an enable method when already in state enabled.
		/// </returns>
		/// <remarks>
		/// Note that this method returns true for a conk date exceeded and for successful
		/// call to AcquireNewActivation even if another activation is in use.
		/// </remarks>
		private static bool InternalCanEnable(OfferingEntitlement1Data offeringEntitlement1Data,
		                                      DateTime now, out String reason, bool isAdditionalEntitlement)
		{
			bool returnFlag = false;
			reason = null;
			if (!isAdditionalEntitlement)
			{
				// Additional entitlements skip the start-registered check; the primary entitlement
				// must have left Inactive first.
				returnFlag = IsPresent(offeringEntitlement1Data.UsageDateTimeStart);
				if (!returnFlag)
				{
					reason = "In Inactive state because RegisterOfferingStart() has never been called.";
					return returnFlag;
				}
			}

			// There must be an Enabled limit for an enablement to grant anything.
			returnFlag = IsPresent(offeringEntitlement1Data.EnabledUses) ||
				IsPresent(offeringEntitlement1Data.EnabledTimeHours);
			if (!returnFlag)
			{
				reason = "Enabled state doesn't exist.";
				return returnFlag;
			}

			if (IsPresent(offeringEntitlement1Data.ExpirationConkDate))
			{
				// An absent conk date puts no limit on enabling.
				returnFlag = !DateExceeded(offeringEntitlement1Data.ExpirationConkDate, now);
				if (!returnFlag)
				{
					reason = "After expiration conk date.";
					return returnFlag;
				}
			}
			if (IsPresent(offeringEntitlement1Data.NoUsageBeforeDate))
			{
				returnFlag = DateExceeded(offeringEntitlement1Data.NoUsageBeforeDate, now);
				if (!returnFlag)
				{
					reason = "Before start usage date.";
					return returnFlag;
				}
			}
			OfferingEntitlement1Reason reasonTmp;
			// Enabling again while still enabled is refused. Once the enabled limit has run out,
			// enabling is allowed again, which resets the counts through SetAndSaveEnableState.
			returnFlag = !IsEnabled(offeringEntitlement1Data, DateTime.UtcNow, out reasonTmp);
			if (!returnFlag)
			{
				reason = "Enablement cannot happen while already in Enabled state.";
				return returnFlag ;
			}

			return returnFlag;
		}

		/// <summary>
		/// Determines if the Enable* methods can be called to start a usage
		/// in state Enabled. If this method returns false, the Enable* methods
		/// will throw an ApplicationException.
		/// </summary>
		public bool CanEnable
		{
			get
			{
				try
				{
					mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
					OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
					DateTime now = DateTime.UtcNow;
					String reason;
					// The public check always treats the offering as primary, so it requires a
					// registered start.
					bool returnFlag = InternalCanEnable(offeringEntitlement1Data, now, out reason, false);
					mLog.Info(MethodBase.GetCurrentMethod().Name + " return=" + returnFlag.ToString() + " " + reason);
					return returnFlag;
				}
				catch (Exception ex)
				{
					mLog.Error(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// True if you called GenerateInternetEnablementRequest without calling a follow-on
		/// Apply method yet, false otherwise.
		/// </summary>
		/// <remarks>
		/// If this method returns true, your app cannot close because it's expecting an enablement
		/// request to come back.
		/// </remarks>
		public bool IsEnablementRequestPending
		{
			get
			{
				try
				{
					mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
					// The flag is set by the Generate* request methods and cleared by the Apply*
					// methods, even when the response is rejected.
					bool returnFlag = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam).EnablementRequestPending;
					mLog.Info(MethodBase.GetCurrentMethod().Name + " return=" + returnFlag.ToString());
					return returnFlag;
				}
				catch (Exception ex)
				{
					mLog.Error(ex);
					throw;
				}
			}
		}

		/// <summary>
		///  id or identitifier value to present to the user
		/// </summary>
		public String BindableResourceId
		{
			get
			{
				try
				{
					mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
					OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
					String returnValue = GetSystemIdIfRequired(mManifestFileInfo, offeringEntitlement1Data);
					mLog.Info(MethodBase.GetCurrentMethod().Name + " return=" + returnValue);
					return returnValue;
				}
				catch (Exception ex)
				{
					mLog.Error(ex);
					throw;
				}
			}
		}


		#region Enablement via Internet

		private byte[] InternalGenerateInternetEnablementRequest(OfferingEntitlement1Data offeringEntitlement1Data)
		{
			BindingTransaction bindingTransaction = new BindingTransaction(mManifestFileInfo, mEntitlementParam);
			PrepareTransaction(bindingTransaction, offeringEntitlement1Data);
			byte[] data = bindingTransaction.GenerateInternetRequest();
			// The pending flag is set in memory only. GenerateInternetEnablementRequest saves it
			// at 1465. EnableViaInternet instead goes straight to the apply step, which clears the
			// flag and saves.
			offeringEntitlement1Data.EnablementRequestPending = true;

			mLog.Info("InternetEnablementRequest=" + Encoding.UTF8.GetString(data));

			return data;
		}

		/// <returns>
		/// The enablement request. Throws an exception if
		/// the enable methods cannot be called.
		/// This method is not subject to read/write testing since it does not
		/// consume a token, else a user could subvert the enablement mechanism.
		/// </returns>
		public byte[] GenerateInternetEnablementRequest(out String contentType)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				contentType = GatewayTransactionHelper.GetRequestContentType();
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				VerifyCanEnable(offeringEntitlement1Data, DateTime.UtcNow, false);

				byte[] data = InternalGenerateInternetEnablementRequest(offeringEntitlement1Data);

				SaveOfferingEntitlement1Data(mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam);

				return data;
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		internal void InternalApplyInternetEnablementResponse(OfferingEntitlement1Data offeringEntitlement1Data,
			byte[] enablementResponse, out String licenseNumber, out EnablementDeniedReason reason)
		{
			// The pending flag is cleared and saved before the response is parsed. A malformed
			// response that throws still leaves no request marked as pending.
			offeringEntitlement1Data.EnablementRequestPending = false;
			SaveOfferingEntitlement1Data(mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam);
			BindingTransaction bindingTransaction = new BindingTransaction(mManifestFileInfo, mEntitlementParam);
			PrepareTransaction(bindingTransaction, offeringEntitlement1Data);
			bindingTransaction.ApplyInternetResponse(enablementResponse);
			reason = bindingTransaction.BindingFields.ReasonForNotGranted;

			// License number may have transferred
			if (mEntitlementParam is EntitlementLicenseParam)
			{
				// A granted or refused response may still carry a different license number for a
				// license param.
				licenseNumber = bindingTransaction.LicenseNumberReturned;
				if (!licenseNumber.Equals(mEntitlementParam.CustomParam))
				{
					mLog.Info("InternetEnablementResponse contains new licenseNumber='" +
						licenseNumber + "'");
					// Verify new license number
					IEntitlementManager entitlementManager = new EntitlementManager();
					// The new number is checked before the data store is moved to it.
					if (!entitlementManager.CheckLicenseNumber(licenseNumber))
					{
						throw new ArgumentOutOfRangeException(
							"Invalid Gateway returned license number");
					}
					// The data store is moved to the new license number first, because entries are
					// looked up by CustomParam. Changing the param before this would point the
					// transfer at an entry that does not exist yet.
					EntitlementDataStore.GetEntitlementDataStore(mManifestFileInfo).TransferLicense(
						mEntitlementParam.OfferingCode, mEntitlementParam.CustomParam, licenseNumber);
					// Modify license number in "live" entitlement object
					((EntitlementLicenseParam)mEntitlementParam).LicenseNumber = licenseNumber;
				}
			}
			else
			{
				// Non-license params have no license number to return.
				licenseNumber = null;
			}

			if (bindingTransaction.BindingFields.IsGranted)
			{
				SetAndSaveEnableState(mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam);
				mLog.Info("InternetEnablement was granted");
				// Additional Entitlements
				if (mEntitlementParam is EntitlementUserIdParam)
				{
					// Additional entitlements are granted only for user-id params. Each one is
					// read and saved under its own offering code, with the same user id and PIN.
					foreach (String additionalEntitlement in bindingTransaction.AdditionalEntitlements)
					{
						EntitlementParam additionalEntitlementParam =
							new EntitlementUserIdParam(mEntitlementParam.CustomParam,
								((EntitlementUserIdParam)mEntitlementParam).Pin,
								additionalEntitlement);
						OfferingEntitlement1Data additionalOfferingEntitlement1Data =
							GetAndValidateOfferingEntitlement1Data(mManifestFileInfo,
								additionalEntitlementParam);
						OfferingEntitlement1Reason aeReason;
						bool aeIsEnabled = IsEnabled(additionalOfferingEntitlement1Data, DateTime.Now, out aeReason);
						// Nothing to do if is enabled already
						if (!aeIsEnabled)
						{
							// The additional-entitlement flag skips the start-registered check,
							// since these offerings may never have been started on this machine.
							// If one of them fails verification, those earlier in the list stay
							// enabled and later ones are not touched.
							VerifyCanEnable(additionalOfferingEntitlement1Data, DateTime.Now, true);
							SetAndSaveEnableState(mManifestFileInfo, additionalOfferingEntitlement1Data,
								additionalEntitlementParam);
						}
					}
				}
			}
			else
			{
				mLog.Info("InternetEnablement was NOT granted by Gateway");
			}
		}

		/// <param name="enablementResponse">
		/// Response received from the Gateway in response
		/// to the request generated by the GenerateEnablementRequestForInternet
		/// method.
		/// </param>
		/// <param name="reason">
		/// If the enablement was not granted, this is the reason. This
		/// will be an EnablementDeniedReason value. This value is not applicable
		/// and should not be accessed if the enablement is granted.
		/// </param>
		/// <remarks>
		/// If the enablement response was granted, then the reason parameter
		/// is meaningless and should not be accessed. If the enablement response
		/// was not granted, then the licenseNumber is meaningless and should
		/// not be accessed.
		/// In some healing cases, the enablement response may contain a new license
		/// number.
		/// </remarks>
		public void ApplyInternetEnablementResponse(byte[] enablementResponse,
			out String licenseNumber, out EnablementDeniedReason reason)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), enablementResponse);
				mLog.Info("enablementResponse=" +
					(enablementResponse != null ? Encoding.UTF8.GetString(enablementResponse) : "null"));
				// Verify argument
				ErrorUtilities.ValidateArgumentsNotNull("enablementResponse", enablementResponse);

				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				VerifyCanEnable(offeringEntitlement1Data, DateTime.UtcNow, false);

				InternalApplyInternetEnablementResponse(offeringEntitlement1Data, enablementResponse, out licenseNumber, out reason);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}

		}

		/// <param name="parentWindowHandle">
		/// The window handle of the parent in the client environment.
		/// </param>
		/// <param name="gatewayUrl">
		/// The url of the Gateway; if you pass null, then the default
		/// gatway url will be used.
		/// </param>
		/// <param name="userCancelled">
		/// True if the user cancelled the operation, in which case the other
		/// parameters do not contain meaningful values.
		/// </param>
		/// <param name="licenseNumber">
		/// If the specified entitlment is licensed, and the attempt to enable yielded a
		/// new license number, then this contains the new license number.
		/// If the enablement response was granted, then the reason
		/// parameter is meaningless and should not be accessed. If the enablement response
		/// was not granted, then the licenseNumber is meaningless and should
		/// not be accessed.
		/// </param>
		/// <param name="reason">
		/// If the enablement was not granted, this is the reason. This
		/// will be an EnablementDeniedReason value. This value is not applicable
		/// and should not be accessed if the enablement is granted.
		/// </param>
		public void EnableViaInternet(IntPtr parentWindowHandle, String gatewayUrl,
		                              out bool userCancelled, out String licenseNumber,
		                              out EnablementDeniedReason reason)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), parentWindowHandle, gatewayUrl);
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				VerifyCanEnable(offeringEntitlement1Data, DateTime.UtcNow, false);

				byte[] enablementResponse =
					GatewayTransactionHelper.SendRequest(InternalGenerateInternetEnablementRequest(offeringEntitlement1Data),
						parentWindowHandle, gatewayUrl, out userCancelled);
				if (userCancelled)
				{
					mLog.Info("SendRequest got cancelled by the user.");
					// After a cancel the current license number is returned unchanged.
					if (mEntitlementParam is EntitlementLicenseParam)
					{
						licenseNumber = ((EntitlementLicenseParam)mEntitlementParam).LicenseNumber;
					}
					else
					{
						licenseNumber = null;
					}
					reason = EnablementDeniedReason.NotApplicable;
					return;
				}
				mLog.Info("EnablementResponse=" +
					(enablementResponse != null ? Encoding.UTF8.GetString(enablementResponse) : "null"));
				InternalApplyInternetEnablementResponse(offeringEntitlement1Data, enablementResponse, out licenseNumber, out reason);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		#endregion Enablement via Internet

		#region Enablement via Phone

		/// <summary>
		/// Generates the data the client will use in the enablement.
		/// </summary>
		/// <param name="entitlementParam">may return null for unsigned</param>
		/// <param name="bindableResourceId">may return null for unbinded</param>
		/// <remarks>
		/// This code is common to both touchtone and verbal enablements.
		/// </remarks>
		internal void InternalGenerateTouchToneEnablementRequest(out EntitlementParam entitlementParam,
			out String bindableResourceId)
		{
			OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
			VerifyCanEnable(offeringEntitlement1Data, DateTime.UtcNow, false);
			// Shared by touch-tone and verbal requests. The pending flag is saved here because the
			// answer arrives in a later call.
			offeringEntitlement1Data.EnablementRequestPending = true;
			SaveOfferingEntitlement1Data(mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam);
			entitlementParam = mEntitlementParam;
			bindableResourceId = GetSystemIdIfRequired(mManifestFileInfo, offeringEntitlement1Data);
		}

		/// <summary>
		/// Generates the void enablement request that the vendor app generates
		/// prior to telling the user to read off his license, offering code, and
		/// bindable resource id (if not null), to the vendor, where a call
		/// to the void ApplyTouchToneEnablementResponse can be made.
		/// </summary>
		/// <param name="licenseNumber">
		/// The signed license number being assigned to the machine.
		/// </param>
		/// <param name="offeringCode">
		/// The offering code being assigned to the machine.
		/// </param>
		/// <param name="bindableResourceId">
		/// The bindable resource id to present to the user; if the value is Null
		/// the app should not present this to the user.
		/// bindable resource to associate with the machine via the bindable resource dialog.
		/// </param>
		/// <remarks>
		/// This method, like the enablement methods does not consume a runtime use, which
		/// would open up a security hole.
		/// 
		/// This remains to support clients that only call this and not Verbal second level
		/// </remarks>
		public void GenerateTouchToneEnablementRequest(out String licenseNumber, out String offeringCode, out String bindableResourceId)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				EntitlementParam entitlementParamLocal;

				InternalGenerateTouchToneEnablementRequest(out entitlementParamLocal, out bindableResourceId);

				licenseNumber = entitlementParamLocal.CustomParam;
				offeringCode = entitlementParamLocal.OfferingCode;

				mLog.Info(MethodBase.GetCurrentMethod().Name +
				          " returned licenseNumber,offeringCode,bindableResourceId successfully");
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <returns></returns>
		internal bool IsLicenseCodeManipulationResponse(OfferingEntitlement1Data offeringEntitlement1Data, String enablementResponse)
		{
			bool isLicenseCodeManipulationResponse = false;
			if (mEntitlementParam is EntitlementLicenseParam &&
				IsPresent(offeringEntitlement1Data.GraceResetMethod) &&
				offeringEntitlement1Data.GraceResetMethod.ToLower(CultureInfo.InvariantCulture).Equals(GraceResetMethodViaLicenseCodeManipulation))
			{
				// Used for grace reset over the phone. A four-character answer must equal the
				// first four characters of the license number reversed, ignoring case. For
				// example, for "ABCD1234" the expected answer is "DCBA".
				if (enablementResponse.Length == 4 && mEntitlementParam.CustomParam.Length >= 4)
				{
					Char[] licenseCodeChars =
						mEntitlementParam.CustomParam.Substring(0, 4).ToCharArray();
					Array.Reverse(licenseCodeChars);
					String reverseStringLicenseCode = new String(licenseCodeChars);
					isLicenseCodeManipulationResponse =
						reverseStringLicenseCode.ToLower(CultureInfo.InvariantCulture).
							Equals(enablementResponse.ToLower(CultureInfo.InvariantCulture));
				}
				else
				{
					// Swap first and last characters
					StringBuilder licenseCodeChars = new StringBuilder(mEntitlementParam.CustomParam);
					Char firstChar = licenseCodeChars[0];
					licenseCodeChars[0] = licenseCodeChars[licenseCodeChars.Length - 1];
					licenseCodeChars[licenseCodeChars.Length - 1] = firstChar;
					isLicenseCodeManipulationResponse =
						licenseCodeChars.ToString().ToLower(CultureInfo.InvariantCulture).Equals(enablementResponse.ToLower(CultureInfo.InvariantCulture));
				}
			}

			if (isLicenseCodeManipulationResponse)
			{
				mLog.Info("Received a License Code Manipulation value");
			}
			return isLicenseCodeManipulationResponse;
		}
		
		/// <remarks>
		/// If we've tried grace reset too many times, we stop doing it.
		/// This isn't the best logic because we'll fall into conked with
		/// differing reasons later.
		/// </remarks>
		internal static bool CanResetGrace(OfferingEntitlement1Data offeringEntitlement1Data)
		{
			bool canResetGrace = false;
			// A reset needs a grace state to exist and fewer than GraceResetCountMax resets so
			// far. With a max of 2, the third attempt is refused. A missing count counts as zero
			// resets.
			canResetGrace = IsPresent(offeringEntitlement1Data.GraceUses) || IsPresent(offeringEntitlement1Data.GraceTimeHours);
			if (canResetGrace)
			{
				// Too many grace reset attempts. Can no longer attempt.
				canResetGrace = !IsPresent(offeringEntitlement1Data.GraceResetCount) ||
					offeringEntitlement1Data.GraceResetCount < GraceResetCountMax;
			}
			if (canResetGrace)
			{
				// We do not allow multiple consecutive grace resets unless we're in
				// grace or a conk state that wasn't due to usage conk. If you need
				// multiple consecutive grace resets, the decommission method is
				// designed just for this purpose.
				IOfferingEntitlement1State state = CalculateState(offeringEntitlement1Data);
				// A reset is allowed only from Grace, or from a conk not caused by the conk date
				// or a clock rollback. Resetting grace cannot lift either of those.
				canResetGrace = state.Status == OfferingEntitlement1Status.Grace ||
					(state.Status == OfferingEntitlement1Status.Conked &&
						state.Reason != OfferingEntitlement1Reason.ConkDateExceeded &&
						state.Reason != OfferingEntitlement1Reason.GraceClockWindBacking);
			}
			if (!canResetGrace)
			{
				mLog.Info("Grace is not allowed to be reset");
			}

			return canResetGrace;
		}

		/// <remarks>caller must save the data</remarks>
		internal void ResetGrace(OfferingEntitlement1Data offeringEntitlement1Data)
		{
			if (IsPresent(offeringEntitlement1Data.GraceUses))
			{
				// Use counts are cleared only for use-based grace. The time marks are cleared in
				// both cases, so time-based grace restarts its clock on the next grace start.
				offeringEntitlement1Data.GraceUsesCount = 0;
				offeringEntitlement1Data.GraceUsesCountOtherStates = 0;
			}
			offeringEntitlement1Data.GraceDateTimeStart = nullDateTime;
			offeringEntitlement1Data.GraceDateTimeLastUsage = nullDateTime;
			// This counter is what CanResetGrace limits. It is incremented even from absent,
			// through IncrementUsageCount.
			offeringEntitlement1Data.GraceResetCount = IncrementUsageCount(offeringEntitlement1Data.GraceResetCount);

			SaveOfferingEntitlement1Data(mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam);
		}

		/// <summary>
		/// Applies the enablement response to the offering entitlement file.
		/// </summary>
		/// <param name="enablementResponse">
		/// The enablement code; min length is 1.
		/// </param>
		/// <remarks>
		/// This code is common to both touchtone and verbal enablements.
		/// </remarks>
		/// <returns>True if valid enablement code, false if not valid.</returns>
		internal bool InternalApplyTouchToneEnablementResponse(String enablementResponse)
		{
			// Verify arguments
			ErrorUtilities.ValidateStringArguments("enablementResponse", enablementResponse);

			bool returnValue = false;
			OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
			// The pending flag is cleared and saved before the code is judged. A wrong or rejected
			// code therefore still ends the pending request.
			offeringEntitlement1Data.EnablementRequestPending = false;
			SaveOfferingEntitlement1Data(mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam);

			// A grace reset answer is tested before VerifyCanEnable. This means it still works in
			// states where enabling would be refused, such as before the first start or while
			// already enabled.
			if (IsLicenseCodeManipulationResponse(offeringEntitlement1Data, enablementResponse))
			{
				returnValue = CanResetGrace(offeringEntitlement1Data);
				if (returnValue)
				{
					ResetGrace(offeringEntitlement1Data);
					mLog.Info("Grace reset was applied successfully.");
				}
			}
			else
			{
				// A normal enablement code must pass the same enable checks as the internet path.
				VerifyCanEnable(offeringEntitlement1Data, DateTime.UtcNow, false);

				String systemId = GetSystemIdIfRequired(mManifestFileInfo, offeringEntitlement1Data);
				returnValue = new PhoneTransactionManager().IsEnablementCodeValid(
					mEntitlementParam.CustomParam, mEntitlementParam.OfferingCode,
					systemId, enablementResponse);

				if (returnValue)
				{
					// Add a certified license term in the data store that indicates this offering
					// is enabled at the server.  This operation REQUIRES external binding.
                    UpdateDataStoreForApplyTouchToneEnablementResponse(enablementResponse, systemId);

					SetAndSaveEnableState(mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam);
				}
				mLog.Info("Enablement code was valid = " + returnValue.ToString());
			}

			return returnValue;
		}

		/// <param name="enablementResponse">
		/// The enablement code; min length is 1.
		/// </param>
		/// <returns>False if an exception was thrown or the code was invalid, true if enablement code is valid</returns>
		/// <remarks>
		/// This method is never declared to throw anything so that an interrupted enablement sequence
		/// doesn't result in crashes in the client app.
		/// </remarks>
		public bool ApplyTouchToneEnablementResponse(String enablementResponse)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), enablementResponse);
				// Verify argument
				ErrorUtilities.ValidateArgumentsNotNull("enablementResponse",
					enablementResponse);
				// The inner catch turns every failure after the null check into a false result.
				// Only the null argument check reaches the outer rethrow.
				try
				{
					bool returnValue = InternalApplyTouchToneEnablementResponse(enablementResponse);
					return returnValue;
				}
				catch (Exception ex)
				{
					// Swallow any exception here for USA client backward compatibility
					mLog.Warning(ex);
					return false;
				}
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Generates the void enablement request that the vendor app generates
		/// prior to telling the user to read off his license, offering code, and
		/// bindable resource id (if not null), to the vendor, where a call
		/// to the void ApplyVerbalEnablementResponse can be made.
		/// </summary>
		/// <param name="licenseNumber">
		/// The license number being assigned to the machine. If the app is calling
		/// this method for an unsigned offering, then the license number returned will
		/// be Absent.
		/// </param>
		/// <param name="offeringCode">
		/// The offering code being assigned to the machine.
		/// </param>
		/// <param name="bindableResourceId">
		/// The bindable resource id to present to the user; if the value is Absent
		/// the app should not present this to the user.
		/// bindable resource to associate with the machine via the bindable resource dialog.
		/// </param>
		/// <remarks>
		/// This method, like the enablement methods does not consume a runtime use, which
		/// would open up a security hole.
		/// </remarks>
		public void GenerateVerbalEnablementRequest(out String licenseNumber, out String offeringCode,
                                            out String bindableResourceId)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				EntitlementParam entitlementParamLocal;
				InternalGenerateTouchToneEnablementRequest(out entitlementParamLocal, out bindableResourceId);
				licenseNumber = entitlementParamLocal.CustomParam;
				offeringCode = entitlementParamLocal.OfferingCode;

				mLog.Info(MethodBase.GetCurrentMethod().Name +
					" returned licenseNumber,offeringCode, bindableResourceId successfully");
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <param name="enablementResponse">
		/// The enablement code.
		/// </param>
		/// <returns>False if an exception was thrown or the code was invalid, true if enablement code is valid</returns>
		/// <remarks>
		/// This method is never declared to throw anything so that an interrupted enablement sequence
		/// doesn't result in crashes in the client app.
		/// </remarks>
		public bool ApplyVerbalEnablementResponse(String enablementResponse)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), enablementResponse);
				// Verify argument
				ErrorUtilities.ValidateArgumentsNotNull("enablementResponse",
					enablementResponse);
				// Same swallowing as the touch-tone method: any failure while applying the answer
				// becomes false.
				try
				{
					bool returnValue = InternalApplyTouchToneEnablementResponse(enablementResponse);
					return returnValue;
				}
				catch (Exception ex)
				{
					// Swallow any exception for backward compatibility
					mLog.Warning(ex);
					return false;
				}
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		#endregion Enablement via Phone

		#endregion Enablement

		#region Decommission

		/// <summary>
		/// Determines if the Decommission methods can be called. If this method returns false,
		/// the decommission methods will throw an ApplicationException.
		/// </summary>
		private static bool InternalCanDecommmission(OfferingEntitlement1Data offeringEntitlement1Data, out String reason)
		{
			reason = "";
			// Decommission is allowed only from Enabled. The reason tells apart "never enabled"
			// from "already decommissioned".
			bool returnFlag = offeringEntitlement1Data.EnabledState == OfferingEntitlement1Data.EnabledStateStates.Enabled;
			if (!returnFlag)
			{
				if (offeringEntitlement1Data.EnabledState == OfferingEntitlement1Data.EnabledStateStates.None)
				{
					reason = "Enable has never been called successfully.";
					return returnFlag;
				}
				reason = "Already decommissioned.";
			}
			return returnFlag;
		}

		/// <summary>
		/// Determines if the Decommission methods can be called. If this method returns false,
		/// the decommission methods will throw an ApplicationException.
		/// </summary>
		public bool CanDecommission
		{
			get
			{
				bool returnFlag;
				try
				{
					mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
					OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
					String reason;
					returnFlag = InternalCanDecommmission(offeringEntitlement1Data, out reason);
					mLog.Info(MethodBase.GetCurrentMethod().Name + " returned=" + returnFlag +
						" " + reason);
				}
				catch (Exception ex)
				{
					mLog.Error(ex);
					throw;
				}
				return returnFlag;
			}
		}

		#region Decommission via Internet

		/// <param name="onlyIfDecomissionedAtServer"></param>
		/// <param name="offeringEntitlement1Data"></param>
		/// <returns> decommission request</returns>
		private byte[] InternalGenerateInternetDecommissionRequest(bool onlyIfDecomissionedAtServer,
		                                                           OfferingEntitlement1Data offeringEntitlement1Data)
		{
			GatewayTransaction gatewayTransaction = null;
			// The query transaction is used when the local state should change only if the server
			// already reports the offering as not enabled.
			if (onlyIfDecomissionedAtServer)
			{
				gatewayTransaction = new EntitlementQueryTransaction(mEntitlementParam);
			}
			else
			{
				gatewayTransaction = new UnbindingTransaction(mEntitlementParam);
			}
			PrepareTransaction(gatewayTransaction, offeringEntitlement1Data);
			byte[] data = gatewayTransaction.GenerateInternetRequest();

			mLog.Info("InternetDecommissionRequest=" + Encoding.UTF8.GetString(data));

			return data;
		}

		/// <returns>The decommission request</returns>
		/// <remarks>
		/// This method is not subject to read/write permissions testing, since it
		/// consumes no tokens. We need the vendor app to be able to issue this
		/// request regardless of what it's token usage is.
		/// </remarks>
		public byte[] GenerateInternetDecommissionRequest(bool onlyIfDecomissionedAtServer, out String contentType)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), onlyIfDecomissionedAtServer);
				contentType = GatewayTransactionHelper.GetRequestContentType();
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);

				VerifyCanDecommission(offeringEntitlement1Data);

				return InternalGenerateInternetDecommissionRequest(onlyIfDecomissionedAtServer,
					offeringEntitlement1Data);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		private void InternalApplyInternetDecommissionResponse(OfferingEntitlement1Data offeringEntitlement1Data,
		                                                       byte[] decommissionResponse)
		{
			// Both request kinds have their responses applied through an unbinding transaction.
			GatewayTransaction gatewayTransaction = new UnbindingTransaction(mEntitlementParam);
			PrepareTransaction(gatewayTransaction, offeringEntitlement1Data);
			gatewayTransaction.ApplyInternetResponse(decommissionResponse);

			// Update decommissioned state if necessary
			if (gatewayTransaction.EntitlementStatesAtServer.GetEntitlementCount() == 0 ||
				!gatewayTransaction.EntitlementStatesAtServer.
				        IsEntitlementEnabledAtServer(mEntitlementParam.OfferingCode))
			{
				Decommission(offeringEntitlement1Data);
			}
		}

		/// <param name="decommissionResponse"></param>
		/// <remarks>
		/// Deletes any certified license term indicating the offering is enabled
		/// at the server where the GSN_VENDOR and GSN_OFFERING match the optional the specified
		/// installer and offering class and the GSN_RULE_OBJECT equals "UNBINDING_CODE".
		/// </remarks>
		public void ApplyInternetDecommissionResponse(byte[] decommissionResponse)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), decommissionResponse);
				mLog.Info("decommissionResponse=" +
					(decommissionResponse != null ? Encoding.UTF8.GetString(decommissionResponse) : "null"));
				// Verify argument
				ErrorUtilities.ValidateArgumentsNotNull("decommissionResponse", decommissionResponse);

				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				VerifyCanDecommission(offeringEntitlement1Data);

				InternalApplyInternetDecommissionResponse(offeringEntitlement1Data, decommissionResponse);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <param name="parentWindowHandle"></param>
		/// <param name="gatewayUrl"></param>
		/// <param name="userCancelled"></param>
		/// <remarks>
		/// This method does not consume any token, since that would provide a security
		/// hole. Always work, regardless of token usage.
		/// Deletes any certified license term indicating the offering is enabled
		/// at the server where the GSN_VENDOR and GSN_OFFERING match the optional the specified
		/// installer and offering class and the GSN_RULE_OBJECT equals "UNBINDING_CODE".
		/// </remarks>
		public void DecommissionViaInternet(bool onlyIfDecomissionedAtServer, IntPtr parentWindowHandle, String gatewayUrl, out bool userCancelled)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), onlyIfDecomissionedAtServer, parentWindowHandle, gatewayUrl);
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				VerifyCanDecommission(offeringEntitlement1Data);
				byte[] decommissionRespone =
					GatewayTransactionHelper.SendRequest(InternalGenerateInternetDecommissionRequest(onlyIfDecomissionedAtServer, offeringEntitlement1Data),
						parentWindowHandle, gatewayUrl, out userCancelled);
				if (userCancelled)
				{
					mLog.Info("SendRequest got cancelled by the user.");
					return;
				}
				mLog.Info("InternetDecommissionResponse=" +
					(decommissionRespone != null ? Encoding.UTF8.GetString(decommissionRespone) : "null"));
				InternalApplyInternetDecommissionResponse(offeringEntitlement1Data, decommissionRespone);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		#endregion Decommission via Internet

		#region Decommission via Phone

		/// <summary>
		/// Generates the void decommission request that the vendor app generates
		/// prior to telling the user to read off his license, offering code, and
		/// bindable resource id (if not null), to the vendor, where a call
		/// to the void ApplyVerbalDecommissionResponse can be made.
		/// </summary>
		/// <param name="licenseNumber">
		/// The license number being associated with the decommission.
		/// </param>
		/// <param name="offeringCode">
		/// The offering code being associated with the decommission.
		/// </param>
		/// <param name="bindableResourceId">
		/// The bindable resource id to present to the user; if the value is Null
		/// the app should not present this to the user.
		/// bindable resource to associate with the machine via the bindable resource dialog.
		/// </param>
		/// <remarks>
		/// This method, like the enablement methods does not consume a runtime use, which
		/// would open up a security hole.
		/// </remarks>
		public void GenerateVerbalDecommissionRequest(out String licenseNumber, out String offeringCode,
                                             out String bindableResourceId)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				VerifyCanDecommission(offeringEntitlement1Data);

				licenseNumber = mEntitlementParam.CustomParam;
				offeringCode = mEntitlementParam.OfferingCode;
				bindableResourceId = GetSystemIdIfRequired(mManifestFileInfo, offeringEntitlement1Data);

				mLog.Info(MethodBase.GetCurrentMethod().Name + " returned " +
					", offeringCode, bindableResourceId");
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <remarks>
		/// Deletes any certified license term indicating the offering is enabled
		/// at the server where the GSN_VENDOR and GSN_OFFERING match the optional the specified
		/// installer and offering class and the GSN_RULE_OBJECT equals "UNBINDING_CODE".
		/// </remarks>
		public void ApplyVerbalDecommissionResponse()
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				// The phone path decommissions locally with no server response to check.
				VerifyCanDecommission(offeringEntitlement1Data);
				Decommission(offeringEntitlement1Data);
				mLog.Info(MethodBase.GetCurrentMethod().Name + " returned OK");
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		#endregion Decommission via Phone

		/// <remarks>
		/// Deletes any certified license term indicating the offering is enabled
		/// at the server where the GSN_VENDOR and GSN_OFFERING match the optional the specified
		/// installer and offering class and the GSN_RULE_OBJECT equals "UNBINDING_CODE".
		/// </remarks>
		private void DeleteCertifiedLicenseTermsForDecommissionResponse()
		{
			EntitlementDataStore.GetEntitlementDataStore(mManifestFileInfo).
					DeleteCertifiedLicenseTerms(mEntitlementParam.CustomParam, mEntitlementParam.OfferingCode);
		}

		///<param name="validationCode"></param>
		///<param name="systemId"></param>
		internal void UpdateDataStoreForApplyTouchToneEnablementResponse(String validationCode, String systemId)
		{
			// Add a certified license term in the data store that indicates this offering
			// is enabled at the server.  This operation REQUIRES external binding.
			EntitlementDataStore.GetEntitlementDataStore(mManifestFileInfo)
				.OverrideDefaultResourceValue(mEntitlementParam.CustomParam, mEntitlementParam.OfferingCode,
				                              validationCode, systemId);
		}


		/// <param name="offeringEntitlement1Data"></param>
		private void SetAndSaveDecommissionState(OfferingEntitlement1Data offeringEntitlement1Data)
		{
			offeringEntitlement1Data.EnabledState = OfferingEntitlement1Data.EnabledStateStates.Decommissioned;
			SaveOfferingEntitlement1Data(mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam);
		}

		/// <param name="manifestFileInfo"></param>
		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="entitlementParam"></param>
		/// <remarks>
		/// Important!!! Value must be set for all variables that are also used for
		/// determining state in CalculateState as everything is now read from data store.
		/// </remarks>
		internal static void SetAndSaveEnableState(FileInfo manifestFileInfo, OfferingEntitlement1Data offeringEntitlement1Data, EntitlementParam entitlementParam)
		{
			// Every field that CalculateState reads for Enabled and Restricted is reset here. A
			// new enablement starts from zero enabled and restricted use, while grace counts are
			// kept.
			offeringEntitlement1Data.EnabledState = OfferingEntitlement1Data.EnabledStateStates.Enabled;
			offeringEntitlement1Data.EnabledUsesCount = 0;
			offeringEntitlement1Data.EnabledDateTimeStart = nullDateTime;
			offeringEntitlement1Data.RestrictedUsesCount = 0;
			offeringEntitlement1Data.RestrictedDateTimeStart = nullDateTime;
			SaveOfferingEntitlement1Data(manifestFileInfo, offeringEntitlement1Data, entitlementParam);
		}

		/// <param name="manifestFileInfo"></param>
		/// <param name="entitlementParam"></param>
		/// <returns></returns>
		internal static OfferingEntitlement1Data GetAndValidateOfferingEntitlement1Data(FileInfo manifestFileInfo, EntitlementParam entitlementParam)
		{
			OfferingEntitlement1Data returnValue = new OfferingEntitlement1Data();
			EntitlementData entitlementData =
				EntitlementDataStore.GetEntitlementDataStore(manifestFileInfo).GetEntitlementData(entitlementParam.CustomParam,
					entitlementParam.OfferingCode);
			// Runtime data must be read after Properties, because AdjustUsesCounts compares the
			// counts with the limits loaded here.
			ReadPropertiesIntoOfferingEntitlement1Data(entitlementData.Properties, returnValue);
			bool mustSave;
			ReadRuntimeDataIntoOfferingEntitlement1Data(entitlementData.GetRuntimeFields("OfferingEntitlement1"),
				returnValue, out mustSave);
			// The adjusted counts are written back straight away, so a later save elsewhere does
			// not depend on running the adjustment again.
			if (mustSave)
			{
				SaveOfferingEntitlement1Data(manifestFileInfo, returnValue, entitlementParam);
			}
			// Validation runs after loading and any save. Invalid properties therefore make every
			// member that reads the data throw InvalidPropertiesException.
			ValidateProperties(returnValue);
			return returnValue;
		}

		/// <param name="manifestFileInfo"></param>
		/// <param name="offeringEntitlement1Data"></param>
		/// <param name="entitlementParam"></param>
		internal static void SaveOfferingEntitlement1Data(FileInfo manifestFileInfo,
		                                                  OfferingEntitlement1Data offeringEntitlement1Data,
		                                                  EntitlementParam entitlementParam)
		{
			EntitlementDataStore entitlementDataStore = EntitlementDataStore.GetEntitlementDataStore(manifestFileInfo);
			EntitlementData entitlementData = entitlementDataStore.GetEntitlementData(entitlementParam.CustomParam, entitlementParam.OfferingCode);
			// A fresh field set is built from the in-memory object on every save, so only fields
			// written by SaveOfferingEntitlement1DataIntoRuntimeData are passed to the store.
			RuntimeFields runtimeFields = new RuntimeFields("OfferingEntitlement1");
			SaveOfferingEntitlement1DataIntoRuntimeData(runtimeFields, offeringEntitlement1Data);
			entitlementDataStore.UpdateRuntimeFields(entitlementParam.CustomParam, entitlementParam.OfferingCode, runtimeFields);
		}

		/// <param name="runtimeFields"></param>
		/// <param name="offeringEntitlement1Data"></param>
		/// <returns>True if the data changed</returns>
		private static bool AdjustUsesCounts(RuntimeFields runtimeFields,
		                                     OfferingEntitlement1Data offeringEntitlement1Data)
		{
			bool returnValue = false;
			IntegerRuntimeField goUsageCount = runtimeFields.GetIntegerField("GRACE_USES");
			// The count is pulled back only when three things hold: the limit in the property
			// differs from the limit saved at the last write (written at 2436), and the count is
			// exactly one past that saved limit. That is the value a start leaves behind when it
			// exhausts the state. For example, with a saved limit of 5, a count of 6 and a new
			// limit of 10, the count becomes 5, so 5 more starts are granted instead of 4.
			if (null != goUsageCount &&
				IsPresent(offeringEntitlement1Data.GraceUses) &&
				IsPresent(offeringEntitlement1Data.GraceUsesCount) &&
				offeringEntitlement1Data.GraceUses != goUsageCount.ValueAsInteger &&
				offeringEntitlement1Data.GraceUsesCount - 1 == goUsageCount.ValueAsInteger)
			{
				offeringEntitlement1Data.GraceUsesCount = goUsageCount.ValueAsInteger;
				returnValue = true;
			}
			goUsageCount = runtimeFields.GetIntegerField("ENABLED_USES");
			// Same adjustment for ENABLED_USES, using the limit saved at 2440.
			if (null != goUsageCount &&
				IsPresent(offeringEntitlement1Data.EnabledUses) &&
				IsPresent(offeringEntitlement1Data.EnabledUsesCount) &&
				offeringEntitlement1Data.EnabledUses != goUsageCount.ValueAsInteger &&
				offeringEntitlement1Data.EnabledUsesCount - 1 == goUsageCount.ValueAsInteger)
			{
				offeringEntitlement1Data.EnabledUsesCount = goUsageCount.ValueAsInteger;
				returnValue = true;
			}
			goUsageCount = runtimeFields.GetIntegerField("RESTRICTED_USES");
			// Same adjustment for RESTRICTED_USES, using the limit saved at 2444.
			if (null != goUsageCount &&
				IsPresent(offeringEntitlement1Data.RestrictedUses) &&
				IsPresent(offeringEntitlement1Data.RestrictedUsesCount) &&
				offeringEntitlement1Data.RestrictedUses != goUsageCount.ValueAsInteger &&
				offeringEntitlement1Data.RestrictedUsesCount - 1 == goUsageCount.ValueAsInteger)
			{
				offeringEntitlement1Data.RestrictedUsesCount = goUsageCount.ValueAsInteger;
				returnValue = true;
			}
			return returnValue;
		}

		/// <param name="runtimeFields">
		/// If out of date, its paramater are updated.
		/// </param>
		/// <param name="offeringEntitlement1Data"></param>
		private static void SaveOfferingEntitlement1DataIntoRuntimeData(RuntimeFields runtimeFields,
			OfferingEntitlement1Data offeringEntitlement1Data)
		{
			if (IsPresent(offeringEntitlement1Data.GraceUsesCount))
			{
				runtimeFields.SetIntegerField("GRACE_USES_COUNT",
					offeringEntitlement1Data.GraceUsesCount);
			}

			if (IsPresent(offeringEntitlement1Data.GraceUsesCountOtherStates))
			{
				runtimeFields.SetIntegerField("GRACE_USES_COUNT_OTHER_STATES",
					offeringEntitlement1Data.GraceUsesCountOtherStates);
			}

			if (IsPresent(offeringEntitlement1Data.GraceDateTimeStart))
			{
				runtimeFields.SetDateTimeField("GRACE_DATE_TIME_START",
					offeringEntitlement1Data.GraceDateTimeStart);
			}

			if (IsPresent(offeringEntitlement1Data.GraceDateTimeLastUsage))
			{
				runtimeFields.SetDateTimeField("GRACE_DATE_TIME_LAST_USAGE",
				                               offeringEntitlement1Data.GraceDateTimeLastUsage);
			}

			if (IsPresent(offeringEntitlement1Data.EnabledUsesCount))
			{
				runtimeFields.SetIntegerField("ENABLED_USES_COUNT",
					offeringEntitlement1Data.EnabledUsesCount);
			}

			if (IsPresent(offeringEntitlement1Data.EnabledDateTimeStart))
			{
				runtimeFields.SetDateTimeField("ENABLED_DATE_TIME_START",
					offeringEntitlement1Data.EnabledDateTimeStart);
			}

			if (IsPresent(offeringEntitlement1Data.RestrictedUsesCount))
			{
				runtimeFields.SetIntegerField("RESTRICTED_USES_COUNT",
					offeringEntitlement1Data.RestrictedUsesCount);
			}

			if (IsPresent(offeringEntitlement1Data.RestrictedDateTimeStart))
			{
				runtimeFields.SetDateTimeField("RESTRICTED_DATE_TIME_START",
				                                offeringEntitlement1Data.RestrictedDateTimeStart);
			}

			if (IsPresent(offeringEntitlement1Data.GraceResetCount))
			{
				runtimeFields.SetIntegerField("GRACE_RESET_COUNT",
					offeringEntitlement1Data.GraceResetCount);
			}

			// We need this because in CalculateState we cannot rely on the
			// base "NoUsageBeforeTime" property to tell whether or not the
			// usage date time start is valid, because engineers are allowed
			// to modify the NoUsageBeforeTime after calling the applicable
			// RegisterOfferingStart method.
			if (IsPresent(offeringEntitlement1Data.UsageDateTimeStart))
			{
				// The usage start is stored in runtime data because NO_USAGE_BEFORE_DATE may be
				// changed after RegisterOfferingStart, so the property cannot show whether a start
				// happened.
				runtimeFields.SetDateTimeField("USAGE_DATE_TIME_START", 
				                                offeringEntitlement1Data.UsageDateTimeStart);
			}

			// EnabledState None writes no ENABLED_STATE field at all. On reading, a missing or
			// unknown value leaves the state at None.
			if (offeringEntitlement1Data.EnabledState == OfferingEntitlement1Data.EnabledStateStates.Enabled)
			{
				runtimeFields.SetStringField("ENABLED_STATE", "Enabled");
			}
			else if (offeringEntitlement1Data.EnabledState == OfferingEntitlement1Data.EnabledStateStates.Decommissioned)
			{
				runtimeFields.SetStringField("ENABLED_STATE", "Decommissioned");
			}
			// The pending flag and the last status are always written, even at their defaults.
			runtimeFields.SetBooleanField("ENABLEMENT_REQUEST_PENDING", offeringEntitlement1Data.EnablementRequestPending);
			runtimeFields.SetStringField("LAST_NO_CONK_STATUS", offeringEntitlement1Data.LastNoConkedStatus.ToString());

			// Important for custom not to override one of the read-only license properties
			
			if (IsPresent(offeringEntitlement1Data.GraceUses))
			{
				runtimeFields.SetIntegerField("GRACE_USES", offeringEntitlement1Data.GraceUses);
			}
			if (IsPresent(offeringEntitlement1Data.EnabledUses))
			{
				runtimeFields.SetIntegerField("ENABLED_USES", offeringEntitlement1Data.EnabledUses);
			}
			if (IsPresent(offeringEntitlement1Data.RestrictedUses))
			{
				runtimeFields.SetIntegerField("RESTRICTED_USES", offeringEntitlement1Data.RestrictedUses);
			}
		}

		/// <param name="runtimeFields">
		/// The fields to read from
		/// </param>
		/// <param name="offeringEntitlement1Data">
		/// The offering entitlement object to set fields upon.
		/// </param>
		/// <param name="mustSave">
		/// True if the data in offeringEntitlement1Data is "more accurate" than from the data store. For example,
		/// it may be the case that we discovered by magic that certain property values actually changed
		/// manually between calls to any of our Init methods.
		/// </param>
		private static void ReadRuntimeDataIntoOfferingEntitlement1Data(RuntimeFields runtimeFields,
			OfferingEntitlement1Data offeringEntitlement1Data, out bool mustSave)
		{
			// Now we're done reading properties. Set any fields that aren't PROPERTIES.
			// These are stored in RuntimeData
			IntegerRuntimeField usageCount = runtimeFields.GetIntegerField("GRACE_USES_COUNT");
			if (usageCount != null)
			{
				offeringEntitlement1Data.GraceUsesCount = usageCount.ValueAsInteger;
			}

			usageCount = runtimeFields.GetIntegerField("GRACE_USES_COUNT_OTHER_STATES");
			if (usageCount != null)
			{
				offeringEntitlement1Data.GraceUsesCountOtherStates = usageCount.ValueAsInteger;
			}

			DateTimeRuntimeField dateTimeStart = runtimeFields.GetDateTimeField("GRACE_DATE_TIME_START");
			if (dateTimeStart != null)
			{
				offeringEntitlement1Data.GraceDateTimeStart = dateTimeStart.ValueAsDateTime;
			}

			dateTimeStart = runtimeFields.GetDateTimeField("GRACE_DATE_TIME_LAST_USAGE");
			if (dateTimeStart != null)
			{
				offeringEntitlement1Data.GraceDateTimeLastUsage = dateTimeStart.ValueAsDateTime;
			}

			usageCount = runtimeFields.GetIntegerField("ENABLED_USES_COUNT");
			if (usageCount != null)
			{
				offeringEntitlement1Data.EnabledUsesCount = usageCount.ValueAsInteger;
			}

			dateTimeStart = runtimeFields.GetDateTimeField("ENABLED_DATE_TIME_START");
			if (dateTimeStart != null)
			{
				offeringEntitlement1Data.EnabledDateTimeStart = dateTimeStart.ValueAsDateTime;
			}

			usageCount = runtimeFields.GetIntegerField("RESTRICTED_USES_COUNT");
			if (usageCount != null)
			{
				offeringEntitlement1Data.RestrictedUsesCount = usageCount.ValueAsInteger;
			}

			dateTimeStart = runtimeFields.GetDateTimeField("RESTRICTED_DATE_TIME_START");
			if (dateTimeStart != null)
			{
				offeringEntitlement1Data.RestrictedDateTimeStart = dateTimeStart.ValueAsDateTime;
			}

			usageCount = runtimeFields.GetIntegerField("GRACE_RESET_COUNT");
			if (usageCount != null)
			{
				offeringEntitlement1Data.GraceResetCount = usageCount.ValueAsInteger;
			}

			StringRuntimeField enabledState = runtimeFields.GetStringField("ENABLED_STATE");
			if (enabledState != null)
			{
				switch (enabledState.Value)
				{
					case "Enabled":
						offeringEntitlement1Data.EnabledState = OfferingEntitlement1Data.EnabledStateStates.Enabled;
						break;
					case "Decommissioned":
						offeringEntitlement1Data.EnabledState = OfferingEntitlement1Data.EnabledStateStates.Decommissioned;
						break;
					default:
						offeringEntitlement1Data.EnabledState = OfferingEntitlement1Data.EnabledStateStates.None;
						break;
				}
			}

			BooleanRuntimeField enablementRequestPending =
				runtimeFields.GetBooleanField("ENABLEMENT_REQUEST_PENDING");
			if (enablementRequestPending != null)
			{
				offeringEntitlement1Data.EnablementRequestPending = enablementRequestPending.ValueAsBoolean;
			}

			enabledState = runtimeFields.GetStringField("LAST_NO_CONK_STATUS");
			if (enabledState != null)
			{
				// Enum.Parse throws on a name that is not an OfferingEntitlement1Status member. A
				// bad stored value therefore makes every read of this entitlement fail.
				offeringEntitlement1Data.LastNoConkedStatus =
					(OfferingEntitlement1Status)Enum.Parse(typeof (OfferingEntitlement1Status), enabledState.Value);
			}

			dateTimeStart = runtimeFields.GetDateTimeField("USAGE_DATE_TIME_START");
			if (dateTimeStart != null)
			{
				offeringEntitlement1Data.UsageDateTimeStart = dateTimeStart.ValueAsDateTime;
			}

			// AdjustUsesCounts must run last, once all counts and properties are loaded.
			mustSave = AdjustUsesCounts(runtimeFields, offeringEntitlement1Data);
		}

		/// <param name="ip"></param>
		/// <returns></returns>
		private static int ValueFromProperty(IntegerProperty ip)
		{
			int dateValue = ip.ValueAsInteger;
			if (!IsPresent(dateValue))
			{
				// IsPresent rejects this raw value, so it is moved up by one. A property that
				// exists in the file must never read back as absent, because absence switches
				// whole states off in the state chain.
				dateValue = dateValue + 1;
			}
			return dateValue;
		}

		/// <param name="dtp"></param>
		/// <returns></returns>
		private static DateTime ValueFromProperty(DateTimeProperty dtp)
		{
			DateTime dateValue = dtp.ValueAsDateTime.ToUniversalTime();
			if (!IsPresent(dateValue))
			{
				// Same rule as the integer overload. A date that exists but equals the absent
				// marker is moved forward by one second so that IsPresent accepts it.
				dateValue += TimeSpan.FromSeconds(1);
			}
			return dateValue;
		}

		/// <param name="properties"></param>
		/// <param name="offeringEntitlement1Data"></param>
		private static void ReadPropertiesIntoOfferingEntitlement1Data(Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Properties properties, OfferingEntitlement1Data offeringEntitlement1Data)
		{
			DateTimeProperty dateTimeProperty = properties.GetDateTimeProperty("EXPIRATION_CONK_DATE");
			if (null != dateTimeProperty)
			{
				offeringEntitlement1Data.ExpirationConkDate = ValueFromProperty(dateTimeProperty);

				// We do special tick time comparisons and so some timeOfDays of 00:00:00 already exist
				// in some data files; the gateway won't return this type of date ever, we're simply allowing
				// property overrides, so from now on, knowing we compare "Now" _less_than_the_expiration_conk_date
				// in this object, we simply make the behaviour flow naturally.
				if (offeringEntitlement1Data.ExpirationConkDate.TimeOfDay.Equals(TimeSpan.Zero))
				{
					// A conk date stored at midnight is pushed to the following midnight. State
					// checks treat "now" as allowed while it is still before this date, so the
					// whole named day stays usable. For example, a value of 00:00 on day D becomes
					// 00:00 on day D+1.
					offeringEntitlement1Data.ExpirationConkDate += TimeSpan.FromDays(1);
				}
			}
			dateTimeProperty = properties.GetDateTimeProperty("NO_USAGE_BEFORE_DATE");
			if (null != dateTimeProperty)
			{
				offeringEntitlement1Data.NoUsageBeforeDate = ValueFromProperty(dateTimeProperty);
			}

			IntegerProperty graceUsageProperty = properties.GetIntegerProperty("GRACE_USES");
			if (null != graceUsageProperty)
			{
				offeringEntitlement1Data.GraceUses = ValueFromProperty(graceUsageProperty);
			}
			graceUsageProperty = properties.GetIntegerProperty("GRACE_TIME_HOURS");
			if (null != graceUsageProperty)
			{
				offeringEntitlement1Data.GraceTimeHours = ValueFromProperty(graceUsageProperty);
			}
			graceUsageProperty = properties.GetIntegerProperty("ENABLED_USES");
			if (null != graceUsageProperty)
			{
				offeringEntitlement1Data.EnabledUses = ValueFromProperty(graceUsageProperty);
			}
			graceUsageProperty = properties.GetIntegerProperty("ENABLED_TIME_HOURS");
			if (null != graceUsageProperty)
			{
				offeringEntitlement1Data.EnabledTimeHours = ValueFromProperty(graceUsageProperty);
			}
			graceUsageProperty = properties.GetIntegerProperty("RESTRICTED_USES");
			if (null != graceUsageProperty)
			{
				offeringEntitlement1Data.RestrictedUses = ValueFromProperty(graceUsageProperty);
			}
			graceUsageProperty = properties.GetIntegerProperty("RESTRICTED_TIME_HOURS");
			if (null != graceUsageProperty)
			{
				offeringEntitlement1Data.RestrictedTimeHours = ValueFromProperty(graceUsageProperty);
			}
			StringProperty stringProperty = properties.GetStringProperty("GRACE_RESET_METHOD");
			if (null != stringProperty)
			{
				offeringEntitlement1Data.GraceResetMethod = stringProperty.Value;
			}

			stringProperty = properties.GetStringProperty("ENABLEMENT_IDENTIFIED_RESOURCE_TYPE");
			if (null != stringProperty)
			{
				offeringEntitlement1Data.EnablementIdentifiedResourceType = stringProperty.Value;
			}
		}

		#region Internal Methods

		internal void Decommission(OfferingEntitlement1Data offeringEntitlement1Data)
		{
			// The certified terms are removed before the state is saved as Decommissioned. If the
			// removal throws, the local state stays Enabled and decommissioning can be tried
			// again.
			DeleteCertifiedLicenseTermsForDecommissionResponse();
			SetAndSaveDecommissionState(offeringEntitlement1Data);
		}

		#endregion Internal Methods

		#endregion Decommission

		#region Swizzle license via Internet

		/// <returns>The request</returns>
		public byte[] GenerateInternetSwizzleLicenseRequest(out String contentType)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
				contentType = GatewayTransactionHelper.GetRequestContentType();

				SwizzleLicenseTransaction swizzleLicenseTransaction =
					new SwizzleLicenseTransaction(mEntitlementParam);
				//No need to setup resource id for swizzle license requests
				byte[] data = swizzleLicenseTransaction.GenerateInternetRequest();

				mLog.Info("InternetSwizzleLicenseRequest: " + Encoding.UTF8.GetString(data));

				return data;
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <param name="swizzleLicenseResponse"></param>
		/// <param name="swizzledLicenseNumber">
		/// A "one-way" hashed version of the user's license number, suitable
		/// for usage as a primary key. Value MUST NOT BE STORED REVERSIBLE in the
		/// client appication!
		/// </param>
		public void ApplyInternetSwizzleLicenseResponse(byte[] swizzleLicenseResponse, out String swizzledLicenseNumber)
		{

			 try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), swizzleLicenseResponse);
				mLog.Info("swizzleLicenseResponse=" +
					(swizzleLicenseResponse != null ?
						Encoding.UTF8.GetString(swizzleLicenseResponse) : "null"));
				// Verify arguments
				ErrorUtilities.ValidateArgumentsNotNull("swizzleLicenseResponse", swizzleLicenseResponse);

				SwizzleLicenseTransaction swizzleLicenseTransaction =
					new SwizzleLicenseTransaction(mEntitlementParam);
				swizzleLicenseTransaction.ApplyInternetResponse(swizzleLicenseResponse);
				swizzledLicenseNumber = swizzleLicenseTransaction.SwizzledLicenseNumber;
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		/// <param name="parentWindowHandle"></param>
		/// <param name="gatewayUrl"></param>
		/// <param name="userCancelled"></param>
		/// <param name="swizzledLicenseNumber"></param>
		public void SwizzleLicenseViaInternet(IntPtr parentWindowHandle, String gatewayUrl, out bool userCancelled,
		                                      out String swizzledLicenseNumber)
		{
			try
			{
				mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), parentWindowHandle, gatewayUrl);
				String contentType;
				byte[] swizzledLicenseResponse =
					GatewayTransactionHelper.SendRequest(GenerateInternetSwizzleLicenseRequest(out contentType),
						parentWindowHandle, gatewayUrl, out userCancelled);
				if (userCancelled)
				{
					mLog.Info("SendRequest got canceled by the user.");
					// Ensure any out parameter is instantiated
					swizzledLicenseNumber = null;
					return;
				}
				mLog.Info("SwizzledLicenseResponse=" +
					(swizzledLicenseResponse != null ? Encoding.UTF8.GetString(swizzledLicenseResponse) : "null"));
				ApplyInternetSwizzleLicenseResponse(swizzledLicenseResponse, out swizzledLicenseNumber);
			}
			catch (Exception ex)
			{
				mLog.Error(ex);
				throw;
			}
		}

		#endregion Swizzle license via Internet

		/// <summary>
		/// Gets and sets the overriden bindable resource value.
		/// </summary>
		/// <remarks>
		/// This is an advanced user method not recommended for mortals. You must understand
		/// how the bindable resourcd mechansim works fully before using this method. Likely
		/// cause of this method would be that you're running offline and have read the bindable
		/// resource value from some other machine, presumably with access to the Gateway, such
		/// as an internal development machine.
		/// </remarks>
		public String BindableResourceIdOverride
		{
			get
			{
				try
				{
					mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
					mLog.Info(MethodBase.GetCurrentMethod().Name + " return=" +
						mBindableResourceIdOverride);
					return mBindableResourceIdOverride;
				}
				catch (Exception ex)
				{
					mLog.Error(ex);
					throw;
				}
			}
			set
			{
				try
				{
					mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), value);
					mLog.Info(MethodBase.GetCurrentMethod().Name + " parameter=" + value);
					// The override is held only in this object; it is not saved and applies only
					// to transactions prepared through this instance.
					mBindableResourceIdOverride = value;
				}
				catch (Exception ex)
				{
					mLog.Error(ex);
					throw;
				}
			}
		}
	}
}
