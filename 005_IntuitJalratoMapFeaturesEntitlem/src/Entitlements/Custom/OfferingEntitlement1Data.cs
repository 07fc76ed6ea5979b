/*
 * Holds the stored state of one custom offering entitlement: enabled state, expiration, grace,
 * restricted and enabled usage limits, their counters and start times, and a pending-request flag.
 * The constructor sets every limit and timestamp to the Entitlement null sentinels, every counter
 * to zero and both strings to null. After that, the properties only read and write their backing
 * fields. UserEntitlement1 gets an instance through GetAndValidateOfferingEntitlement1Data,
 * changes fields such as EnablementRequestPending, and passes it to SaveOfferingEntitlement1Data
 * to write it back.
 */
using System;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	//
	//	OfferingEntitlement1Data class is an abstraction of Entitlement Data object
	//	particular for the Custom OfferingEntitlement plugin.
	class OfferingEntitlement1Data
	{
		//
		//	The construcor sets the data to a null value using either
		//	Entitlement.nullDateTime Data and Entitlement.nullInt
		internal OfferingEntitlement1Data()
		{
			// None means neither Enabled nor Decommissioned has been recorded for a new object.
			mEnabledState						= EnabledStateStates.None;
			// Limits and timestamps start at the null sentinels while counters start at 0, so a
			// new object reads as not set rather than as a limit of zero or a real date.
			mEnabledDateTimeStart				= Entitlement.nullDateTime;
			mEnablementIdentifiedResourceType	= null;
			mEnabledTimeHours					= Entitlement.nullInt;
			mEnabledUses						= Entitlement.nullInt;
			// Running counters begin at zero, and nothing in this class keeps them at or below a
			// matching limit such as EnabledUses.
			mEnabledUsesCount					= 0;
			mExpirationConkDate					= Entitlement.nullDateTime;
			mGraceDateTimeStart					= Entitlement.nullDateTime;
			mGraceResetCount					= 0;
			mGraceResetMethod					= null;
			mGraceTimeHours						= Entitlement.nullInt;
			mGraceUses							= Entitlement.nullInt;
			mGraceUsesCount						= 0;
			mGraceUsesCountOtherStates			= 0;
			mNoUsageBeforeDate					= Entitlement.nullDateTime;
			mRestrictedDateTimeStart			= Entitlement.nullDateTime;
			mRestrictedTimeHours				= Entitlement.nullInt;
			mRestrictedUses						= Entitlement.nullInt;
			mRestrictedUsesCount				= 0;
			mEnablementRequestPending			= false;
			// The status is an enum value rather than a DateTime or int, so it starts at Inactive
			// instead of a null sentinel.
			mLastNoConkedStatus					= OfferingEntitlement1Status.Inactive;
			mGraceDateTimeLastUsage				= Entitlement.nullDateTime;
			mUsageDateTimeStart					= Entitlement.nullDateTime;
		}

		//	There are no validations for any of the properties. They are to hold
		//	data saved/retrieved to/from the Entitlement Data store.

		#region Major state

			internal enum EnabledStateStates { None, Enabled, Decommissioned };

			internal EnabledStateStates EnabledState {
				get { return mEnabledState; } set { mEnabledState = value; }
			}
			private EnabledStateStates 		mEnabledState;

		#endregion	Major state

		#region Expiration

			internal DateTime ExpirationConkDate {
				get { return mExpirationConkDate; } set { mExpirationConkDate = value; }
			}
			/// <summary>
			/// This backing field is internal, like several others in this class, so assembly code
			/// can set it with or without the property, and both routes change the same value.
			/// </summary>
			internal DateTime mExpirationConkDate;
			
		#endregion	Expiration

		#region Grace

			internal OfferingEntitlement1Status LastNoConkedStatus {
				get { return mLastNoConkedStatus; } set { mLastNoConkedStatus = value; }
			}
			private	OfferingEntitlement1Status	mLastNoConkedStatus;

			internal DateTime NoUsageBeforeDate {
				get { return mNoUsageBeforeDate; } set { mNoUsageBeforeDate = value; }
			}
			internal DateTime mNoUsageBeforeDate;

			internal int GraceUsesCount {
				get { return mGraceUsesCount; } set { mGraceUsesCount = value; }
			}
			private int 		mGraceUsesCount;
			/// <summary>
			/// This counter is stored and updated separately from GraceUsesCount, and changing one
			/// never changes the other.
			/// </summary>
			internal int GraceUsesCountOtherStates {
				get { return mGraceUsesCountOtherStates; } set { mGraceUsesCountOtherStates = value; }
			}
			private int 		mGraceUsesCountOtherStates;
			internal int GraceUses {
				get { return mGraceUses; } set { mGraceUses = value; }
			}
			internal int mGraceUses;

			/// <summary>
			/// No member here works out an end time from GraceDateTimeStart and GraceTimeHours, so
			/// any such calculation happens in the code that reads them.
			/// </summary>
			internal DateTime GraceDateTimeStart {
				get { return mGraceDateTimeStart; } set { mGraceDateTimeStart = value; }
			}
			private DateTime 	mGraceDateTimeStart;
			internal int GraceTimeHours {
				get { return mGraceTimeHours; } set { mGraceTimeHours = value; }
			}
			internal int mGraceTimeHours;

			internal string GraceResetMethod {
				get { return mGraceResetMethod; } set { mGraceResetMethod = value; }
			}
			internal string mGraceResetMethod;

			internal DateTime GraceDateTimeLastUsage {
				get { return mGraceDateTimeLastUsage; } set { mGraceDateTimeLastUsage = value; }
			}
			private DateTime	mGraceDateTimeLastUsage;

		#endregion	Grace

		#region Enablement

			internal string EnablementIdentifiedResourceType {
				get { return mEnablementIdentifiedResourceType; } set { mEnablementIdentifiedResourceType = value; }
			}
			internal string mEnablementIdentifiedResourceType;

		#endregion	Enablement

		#region Usage

			internal int EnabledUses {
				get { return mEnabledUses; } set { mEnabledUses = value; }
			}
			internal int mEnabledUses;

			internal int EnabledUsesCount {
				get { return mEnabledUsesCount; } set { mEnabledUsesCount = value; }
			}
			private int			mEnabledUsesCount;
			internal DateTime EnabledDateTimeStart {
				get { return mEnabledDateTimeStart; } set { mEnabledDateTimeStart = value; }
			}
			private DateTime	mEnabledDateTimeStart;
			internal int EnabledTimeHours {
				get { return mEnabledTimeHours; } set { mEnabledTimeHours = value; }
			}
			internal int mEnabledTimeHours;

			internal int RestrictedUses {
				get { return mRestrictedUses; } set { mRestrictedUses = value; }
			}
			internal int mRestrictedUses;

			internal int RestrictedUsesCount {
				get { return mRestrictedUsesCount; } set { mRestrictedUsesCount = value; }
			}
			private int			mRestrictedUsesCount;
			internal DateTime RestrictedDateTimeStart {
				get { return mRestrictedDateTimeStart; } set { mRestrictedDateTimeStart = value; }
			}
			private DateTime	mRestrictedDateTimeStart;
			internal int RestrictedTimeHours {
				get { return mRestrictedTimeHours; } set { mRestrictedTimeHours = value; }
			}
			internal int mRestrictedTimeHours;

			/// <summary>
			/// This counter relates to grace even though it sits in the Usage region, and it starts
			/// at 0.
			/// </summary>
			internal int GraceResetCount {
				get { return mGraceResetCount; } set { mGraceResetCount = value; }
			}
			private int mGraceResetCount;

			/// <summary>
			/// UserEntitlement1 clears this flag and saves the data before it inspects a touch-tone
			/// response, whatever that response turns out to be.
			/// </summary>
			internal bool EnablementRequestPending {
				get { return mEnablementRequestPending; } set { mEnablementRequestPending = value; }
			}
			private bool 		mEnablementRequestPending;

			internal DateTime UsageDateTimeStart {
				get { return mUsageDateTimeStart; } set { mUsageDateTimeStart = value; }
			}
			private	DateTime	mUsageDateTimeStart;

		#endregion	Usage
	}
}
