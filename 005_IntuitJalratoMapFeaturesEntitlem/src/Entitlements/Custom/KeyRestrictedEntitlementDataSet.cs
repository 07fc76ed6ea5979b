/*
 * Holds the usage state for one secondary license number and offering code, and works out which
 * status (Inactive, Conked, Enabled, Restricted or Grace) a key record is in. FillWithPropertyData
 * loads the limits from the entitlement data store, and ValidateProperties checks them. Counters,
 * start dates and the last non-Conked status are kept in public members that XmlSerializer writes
 * out. Per-key records live in mKeyRestrictedEntitlementDataList and are found with FindKeyData.
 * CalculateState tests the statuses in a fixed order, and RegisterOfferingStart pairs it with
 * ConsumeStarts to charge one offering start to the status found. The remaining and consumed
 * queries turn the same limits into counts and times for a chosen status.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
    #region KeyRestrictedEntitlementDataSet

    /// <summary>
    /// KeyRestrictedEntitlementDataSet
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [XmlRoot("KeyRestrictedEntitlementDataSet")]
    public class KeyRestrictedEntitlementDataSet
    {
        #region Data Members

        /// <summary>
        /// A public field, so XmlSerializer includes it. Each item is written as a repeated
        /// KeyRestrictedEntitlementData element directly under the root, with no wrapper element.
        /// AddKeyData adds at most one entry per key that FindKeyData matches.
        /// </summary>
        [XmlElement(ElementName="KeyRestrictedEntitlementData", Type=typeof(KeyRestrictedEntitlementData))]
        public ArrayList mKeyRestrictedEntitlementDataList;

        /// <summary>
        /// Together with mSecondaryOfferingCode, this selects the record FillWithPropertyData reads
        /// from the data store. It is also passed to every IsKeyEqual comparison in FindKeyData.
        /// </summary>
        private String mSecondaryLicenseNumber;         //SECONDARY_K_ENTITLEMENT_ID (GUID)
        private String mSecondaryOfferingCode;          //SECONDARY_K_OFFERING_ID (GUID)
        /// <summary>
        /// Not serialized under its own name. It travels through InternalServerSpecifier, which
        /// copies its fields out on write and builds a new instance on read.
        /// </summary>
        private EntitlementServerConnectionSpecifier mServerSpecifier;           //ProvisionServer_SIO  (SPC_ENTITLEMENT_SERVER_SIO)

        /// <summary>
        /// The counters and dates below start at the nullInt and nullDateTime sentinels rather than
        /// zero. Code below checks them with Entitlement.IsPresent before using them.
        /// </summary>
        private int mGraceUsesCount;
        private DateTime mGraceDateTimeStart;
        private DateTime mGraceDateTimeLastUsage;
        private DateTime mStartedUsageDate;
        /// <summary>
        /// EnabledTimeMinutes and the four limit fields below are internal, so XmlSerializer skips
        /// them. Their values come only from FillWithPropertyData, which has to run after
        /// construction or deserialization; until then the limits stay at nullInt.
        /// </summary>
        internal int mEnabledTimeMinutes;
        /// <summary>
        /// The last status other than Conked that a start ended in.
        /// CalculateConkFromLastStateReason reads it to explain a later Conked status. AddKeyData
        /// sets it to Enabled, and RegisterOfferingStart updates it.
        /// </summary>
        private KeyRestrictedEntitlement1Status mLastNoConkedStatus;
        internal int mGraceTimeHours;
        internal int mGraceUses;
        internal int mRestrictedTimeHours;
        internal int mRestrictedUses;
        /// <summary>
        /// Counts starts charged in Enabled or Restricted while a grace use count is defined.
        /// IsGrace and ConsumeStarts compare it with the grace uses left. Unlike the other counters
        /// it starts at 0, not nullInt.
        /// </summary>
        internal int mGraceUsesCountOtherStates;

        /// <summary>
        /// The unset markers for dates and integers that both constructors assign to every counter,
        /// limit and date field.
        /// </summary>
        private static readonly DateTime nullDateTime = DateTime.MinValue;
        private static readonly int nullInt = int.MinValue;

        /// <summary>
        /// Ctor to be used only during deserialization from uncompressed stream bytes!
        /// </summary>
        public KeyRestrictedEntitlementDataSet() 
        {
            // This is the constructor XmlSerializer uses. License number, offering code and server
            // specifier stay null unless the deserialized XML supplies them.
            mKeyRestrictedEntitlementDataList = new ArrayList();

            mGraceDateTimeStart = nullDateTime;
            mGraceUsesCount = nullInt;
            mGraceUsesCountOtherStates = 0;

            mStartedUsageDate = nullDateTime;
            mGraceDateTimeLastUsage = nullDateTime;
            mEnabledTimeMinutes = nullInt;
            mGraceTimeHours = nullInt;
            mGraceUses = nullInt;
            mRestrictedTimeHours = nullInt;
            mRestrictedUses = nullInt;
            mLastNoConkedStatus = KeyRestrictedEntitlement1Status.Inactive;

            mSecondaryLicenseNumber = null;
            mSecondaryOfferingCode = null;

            mServerSpecifier = null;
        }

        /// <summary>
        /// Same initial state as the parameterless constructor, but bound to a license number and
        /// offering code. FillWithPropertyData still has to be called to load the limits.
        /// </summary>
        public KeyRestrictedEntitlementDataSet(String licenseNumber, String offeringCode) 
        {
            mKeyRestrictedEntitlementDataList = new ArrayList();

            mGraceDateTimeStart = nullDateTime;
            mGraceUsesCount = nullInt;
            mGraceUsesCountOtherStates = 0;

            mStartedUsageDate = nullDateTime;
            mGraceDateTimeLastUsage = nullDateTime;
            mEnabledTimeMinutes = nullInt;
            mGraceTimeHours = nullInt;
            mGraceUses = nullInt;
            mRestrictedTimeHours = nullInt;
            mRestrictedUses = nullInt;
            mLastNoConkedStatus = KeyRestrictedEntitlement1Status.Inactive;

            mSecondaryLicenseNumber = licenseNumber;
            mSecondaryOfferingCode = offeringCode;

            mServerSpecifier = null;
        }

        /// <summary>
        /// Serialized element. With SecondaryOfferingCode it forms the lookup key used by
        /// FillWithPropertyData and FindKeyData.
        /// </summary>
        [XmlElement("SecondaryLicenseNumber")]
        public String SecondaryLicenseNumber 
        {
            get { return mSecondaryLicenseNumber;}
            set { mSecondaryLicenseNumber = value;}
        }

        [XmlElement("SecondaryOfferingCode")]
        public String SecondaryOfferingCode 
        {
            get { return mSecondaryOfferingCode;}
            set { mSecondaryOfferingCode = value;}
        }

        /// <summary>
        /// Internal and marked XmlIgnore, so the specifier reaches the XML only through
        /// InternalServerSpecifier.
        /// </summary>
        [XmlIgnore()]
        internal EntitlementServerConnectionSpecifier ServerSpecifier
        {
            get { return mServerSpecifier;}
            set { mServerSpecifier = value;}
        }

        [CLSCompliant(false)]
        [XmlElement("EntitlementServerConnectionSpecifier")]
        public InternalEntitlementServerConnectionSpecifier InternalServerSpecifier 
        {
            // Builds a fresh object from computer name, IP address, license number and offering
            // code on every read, so edits to the returned object do not reach mServerSpecifier.
            // mServerSpecifier must be non-null whenever this is read, including when the set is
            // serialized.
            get { 
                return new InternalEntitlementServerConnectionSpecifier(mServerSpecifier.ComputerName, mServerSpecifier.IPAddress, mServerSpecifier.LicenseNumber, mServerSpecifier.OfferingCode);
            }
            set { 
                // Deserialization assigns through here, replacing mServerSpecifier with one
                // constructed from the internal form.
                mServerSpecifier = new EntitlementServerConnectionSpecifier(value);            
            }
        }

        // Start of properties to be decrypted

        /// <summary>
        /// Tracks current secondary grace usage
        /// </summary>
        public int GraceUsesCount 
        {
            // ConsumeStarts increments this for each start charged in Grace when
            // SECONDARY_GRACE_USES is set. It is public, so it is serialized.
            get { return mGraceUsesCount;}
            set { mGraceUsesCount = value;}
        }

        /// <summary>
        /// Date Time for start of grace for SECONDARY_GRACE_TIME_MINUTES relative to current time
        /// </summary>
        public DateTime GraceDateTimeStart 
        {
            // Set by the first Grace start under SECONDARY_GRACE_TIME_HOURS and not moved by later
            // starts. Grace time remaining and consumed are both measured from it.
            get { return mGraceDateTimeStart;}
            set { mGraceDateTimeStart = value;}
        }

        internal DateTime GraceDateTimeLastUsage 
        {
            // Refreshed on every Grace start with time-based grace. CalculateState passes it to
            // WasClockBackRewind together with the current time during grace. It is internal, so
            // XmlSerializer does not write it.
            get { return mGraceDateTimeLastUsage; }
            set { mGraceDateTimeLastUsage = value; }
        }

        /// <summary>
        /// Date and Time this secondary entitlement passed the valid start date relative to current date
        /// </summary>
        public DateTime StartedUsageDate 
        {
            // Stamped by the first RegisterOfferingStart. While it is unset, IsInactive reports
            // Inactive.
            get { return mStartedUsageDate;}
            set { mStartedUsageDate = value;}
        }

        /// <summary>
        /// Number of minutes this secondary entitlement is available w/o a renew.
        /// </summary>
        internal int EnabledTimeMinutes 
        {
            // Length of the Enabled window, measured from each key record's EnabledDateTimeRenew.
            // ValidateProperties requires it.
            get { return mEnabledTimeMinutes;}
            set { mEnabledTimeMinutes = value;}
        }

        /// <summary>
        /// Track last no conked status
        /// </summary>
        public KeyRestrictedEntitlement1Status LastNoConkedStatus 
        {
            get { return mLastNoConkedStatus;}
            set { mLastNoConkedStatus = value;}
        }

        /// <summary>
        /// Multiplied by 60 wherever it is measured against a start time, because the Entitlement
        /// helpers take minutes.
        /// </summary>
        internal int GraceTimeHours 
        {
            get { return mGraceTimeHours;}
            set { mGraceTimeHours = value;}
        }

        /// <summary>
        /// ValidateProperties rejects it when GraceTimeHours is also present. When it is present,
        /// Grace is counted in starts rather than time.
        /// </summary>
        internal int GraceUses 
        {
            get { return mGraceUses;}
            set { mGraceUses = value;}
        }

        internal int RestrictedTimeHours 
        {
            get { return mRestrictedTimeHours;}
            set { mRestrictedTimeHours = value;}
        }

        /// <summary>
        /// ValidateProperties rejects it when RestrictedTimeHours is also present. When it is
        /// present, Restricted is counted per key record in RestrictedUsesCount.
        /// </summary>
        internal int RestrictedUses 
        {
            get { return mRestrictedUses;}
            set { mRestrictedUses = value;}
        }

        internal int GraceUsesCountOtherStates 
        {
            get { return mGraceUsesCountOtherStates;}
            set { mGraceUsesCountOtherStates = value;}
        }
                
        #endregion


        #region Code Section

        /// <summary>
        /// FillWithPropertyData() - Need to call after constructor.
        /// </summary>
        /// <param name="manifestFileInfo"> Packaged Life Card File Info</param>
        internal void FillWithPropertyData(FileInfo manifestFileInfo)
        {
            // Reads the property record for this set's license number and offering code, so both
            // must be set first. Each property is copied only if it exists; a missing one leaves
            // its field at nullInt, which ValidateProperties then judges.
            EntitlementClient.Common.Data.Properties properties = EntitlementDataStore.GetEntitlementDataStore(manifestFileInfo).GetEntitlementData(mSecondaryLicenseNumber, mSecondaryOfferingCode).Properties;
            IntegerProperty intProp;

            intProp = properties.GetIntegerProperty("SECONDARY_GRACE_USES");
            if (intProp != null)
                mGraceUses = intProp.ValueAsInteger;

            intProp = properties.GetIntegerProperty("SECONDARY_GRACE_TIME_HOURS");
            if (intProp != null)
                mGraceTimeHours = intProp.ValueAsInteger;

            intProp = properties.GetIntegerProperty("SECONDARY_ENABLED_TIME_MINUTES");
            if (intProp != null)
                mEnabledTimeMinutes = intProp.ValueAsInteger;

            intProp = properties.GetIntegerProperty("SECONDARY_RESTRICTED_USES");
            if (intProp != null)
                mRestrictedUses = intProp.ValueAsInteger;

            intProp = properties.GetIntegerProperty("SECONDARY_RESTRICTED_TIME_HOURS");
            if (intProp != null)
                mRestrictedTimeHours = intProp.ValueAsInteger;

            // ---- Validate the values ----

            ValidateProperties();
        }

        /// <summary>
        /// Allows at most one of uses or hours for grace, and likewise for restricted. It
        /// range-checks each present value and requires SECONDARY_ENABLED_TIME_MINUTES. It throws
        /// on the first broken rule, after the fields have already been assigned. For example,
        /// grace uses 5 together with grace hours 24 throws InvalidPropertiesException.
        /// </summary>
        private void ValidateProperties()
        {
            // SECONDARY_GRACE_USES
            // SECONDARY_GRACE_TIME_HOURS
            if (Entitlement.IsPresent(mGraceUses) && (Entitlement.IsPresent(mGraceTimeHours)))
                throw new InvalidPropertiesException(@"Cannot have both SECONDARY_GRACE_USES and SECONDARY_GRACE_TIME_HOURS");
            // Range checks run only for values that are present, so a missing optional limit is
            // not an error here.
            if (Entitlement.IsPresent(mGraceUses))
                Entitlement.ValidatePropertyIntegerRange(mGraceUses, "SECONDARY_GRACE_USES", false);
            if (Entitlement.IsPresent(mGraceTimeHours))
                Entitlement.ValidatePropertyIntegerRange(mGraceTimeHours, "SECONDARY_GRACE_TIME_HOURS", false);

            // SECONDARY_ENABLED_TIME_MINUTES
            if (Entitlement.IsPresent(mEnabledTimeMinutes))
                Entitlement.ValidatePropertyIntegerRange(mEnabledTimeMinutes, "SECONDARY_ENABLED_TIME_MINUTES", false);
            else                              
                throw new PropertyNotFoundException(@"The property SECONDARY_ENABLED_TIME_MINUTES is required.");  //Is required
            
            // SECONDARY_RESTRICTED_USES
            // SECONDARY_RESTRICTED_TIME_HOURS
            if (Entitlement.IsPresent(mRestrictedUses) && (Entitlement.IsPresent(mRestrictedTimeHours)))
                throw new InvalidPropertiesException(@"Cannot have both SECONDARY_RESTRICTED_USES and SECONDARY_RESTRICTED_TIME_HOURS");
            if (Entitlement.IsPresent(mRestrictedUses))
                Entitlement.ValidatePropertyIntegerRange(mRestrictedUses, "SECONDARY_RESTRICTED_USES", false);
            if (Entitlement.IsPresent(mRestrictedTimeHours))
                Entitlement.ValidatePropertyIntegerRange(mRestrictedTimeHours, "SECONDARY_RESTRICTED_TIME_HOURS", false);
        }

        /// <summary>
        /// If a record already matches, it is reused, so a repeated request for the same key adds
        /// no duplicate. A new record is a copy built from inData, not inData itself. Either way
        /// the stored record's request count goes up, the last non-Conked status becomes Enabled,
        /// and the stored record is returned.
        /// </summary>
        internal KeyRestrictedEntitlementData AddKeyData(KeyRestrictedEntitlementData inData)
        {
            KeyRestrictedEntitlementData data = FindKeyData(inData);

            if (data == null)
            {
                data = new KeyRestrictedEntitlementData(inData);
                mKeyRestrictedEntitlementDataList.Add(data);
            }

            data.IncrementRequestCount();
            
            mLastNoConkedStatus = KeyRestrictedEntitlement1Status.Enabled;

            return data;
        }

        /// <summary>
        /// Renews only a key that is already in the list. An unknown key returns null and changes
        /// nothing.
        /// </summary>
        internal KeyRestrictedEntitlementData RenewRequest(KeyRestrictedEntitlementData inData)
        {
            KeyRestrictedEntitlementData data = FindKeyData(inData);

            if (data == null)
                return null;

            data.RenewKey();

            return data;
        }

        /// <summary>
        /// Linear scan that returns the first entry IsKeyEqual matches under this set's license
        /// number and offering code, or null. The list is only ever appended to, so insertion order
        /// decides which entry wins.
        /// </summary>
        private KeyRestrictedEntitlementData FindKeyData(KeyRestrictedEntitlementData inData)
        {
            int count = mKeyRestrictedEntitlementDataList.Count;
            KeyRestrictedEntitlementData data;

            for(int i = 0; i < count; i++)
            {
                data = (KeyRestrictedEntitlementData)mKeyRestrictedEntitlementDataList[i];

                if (data.IsKeyEqual(inData, this.mSecondaryLicenseNumber, this.mSecondaryOfferingCode))
                    return data;
            }

            return null;
        }

        /// <summary>
        /// Returns false for an unknown key; otherwise it defers to the record's own IsKeyAcquired.
        /// </summary>
        internal bool IsKeyAcquired(KeyRestrictedEntitlementData inData)
        {
            KeyRestrictedEntitlementData data = FindKeyData(inData);

            if (data == null)
                return false;

            return data.IsKeyAcquired();
        }

        /// <summary>
        /// Like IsKeyAcquired, but the record must also not have expired under EnabledTimeMinutes.
        /// </summary>
        internal bool IsValidKeyAcquired(KeyRestrictedEntitlementData inData)
        {
            KeyRestrictedEntitlementData data = FindKeyData(inData);

            if (data == null)
                return false;

            return (data.IsKeyAcquired() && !data.IsKeyExpired(EnabledTimeMinutes));
        }

        /// <summary>
        /// IncrementRequestCount() - Should only be called after state calcuation is passed
        /// </summary>
        /// <param name="inData">Entitlement Data</param>
        internal KeyRestrictedEntitlementData IncrementRequestCount(KeyRestrictedEntitlementData inData)
        {
            // Unlike AddKeyData, this never creates a record: an unknown key throws
            // KeyNotAcquiredException. The enabled-minute limit is passed on to the record's own
            // IncrementRequestCount.
            KeyRestrictedEntitlementData data = FindKeyData(inData);
            
            if (data == null)
                throw new KeyNotAcquiredException();

            data.IncrementRequestCount(mEnabledTimeMinutes);

            return data;        
        }

        internal bool DecrementRequestCount(KeyRestrictedEntitlementData inData, out string ticket)
        {
            // An unknown key also throws KeyNotAcquiredException here. The return value and the
            // out value come straight from the record's DecrementRequestCount.
            KeyRestrictedEntitlementData data = FindKeyData(inData);
            
            if (data == null)
                throw new KeyNotAcquiredException();

            return data.DecrementRequestCount(out ticket);
        }

        /// <summary>
        /// Charges one offering start. It stamps the first usage time, computes the status, charges
        /// the start in that status through ConsumeStarts, and then remembers the resulting status
        /// unless it is Conked. Returns true when any of these steps changed a stored value.
        /// </summary>
        internal bool RegisterOfferingStart(KeyRestrictedEntitlementData inData)
        {
            bool rc = false;

            // The start date is set before CalculateState runs, so the very first start is not
            // classified as Inactive.
            if (!Entitlement.IsPresent(mStartedUsageDate))
            {
                mStartedUsageDate = DateTime.UtcNow;
                rc = true;
            }

            IKeyRestrictedEntitlement1State state = CalculateState(inData);
            KeyRestrictedEntitlement1Status endStatus;

            if (ConsumeStarts(state.Status, inData, out endStatus))
                rc = true;

            // Need to track the last known state for future calculations
            if (endStatus != KeyRestrictedEntitlement1Status.Conked)
            {
                // Conked is never stored, so CalculateConkFromLastStateReason can later tell which
                // status ran out. Only an actual change of status sets rc here.
                if (endStatus != mLastNoConkedStatus)
                {
                    mLastNoConkedStatus = endStatus;
                    rc = true;
                }
            }
            
            return rc;
        }


        /// <summary>
        /// Counts starts used in Grace or Restricted. Any other status throws
        /// ArgumentOutOfRangeException, as does a status whose use limit is not defined. The Grace
        /// count includes mGraceUsesCountOtherStates. The Restricted count uses the key record's
        /// RestrictedUsesCount and gives 0 when the key has no record.
        /// </summary>
        internal int GetOfferingStartsConsumedInState(KeyRestrictedEntitlementData inData, KeyRestrictedEntitlement1Status status)
        {
            int numConsumed = 0;
            KeyRestrictedEntitlementData data = null;

            switch(status)
            {
            case KeyRestrictedEntitlement1Status.Grace:
                if (!Entitlement.IsPresent(mGraceUses))
                    throw new ArgumentOutOfRangeException(@"No grace usage count defined.");
                numConsumed = Entitlement.CalculateOfferingStartsConsumed(mGraceUses,  mGraceUsesCount, mGraceUsesCountOtherStates);
                break;

            case KeyRestrictedEntitlement1Status.Restricted:
                if (!Entitlement.IsPresent(mRestrictedUses))
                    throw new ArgumentOutOfRangeException(@"No restricted usage count defined.");
                data = this.FindKeyData(inData);
                if (data != null)
                        numConsumed = Entitlement.CalculateOfferingStartsConsumed(mRestrictedUses, data.RestrictedUsesCount, 0);
                break;

            default:
                throw new ArgumentOutOfRangeException(@"Status must be either Grace or Restricted");
            }

            return numConsumed;
        }

        /// <summary>
        /// Counterpart of GetOfferingStartsConsumedInState. An unknown key in Restricted gets the
        /// full mRestrictedUses, because nothing has been charged to it yet.
        /// </summary>
        internal int GetOfferingStartsRemainingInState(KeyRestrictedEntitlementData inData, KeyRestrictedEntitlement1Status status)
        {
            int numRemaining = 0;

            switch(status)
            {
            case KeyRestrictedEntitlement1Status.Grace:
                if (!Entitlement.IsPresent(mGraceUses))
                    throw new ArgumentOutOfRangeException(@"No grace usage count defined.");
                numRemaining = Entitlement.CalculateOfferingStartsRemaining(mGraceUses, mGraceUsesCount, mGraceUsesCountOtherStates);
                break;

            case KeyRestrictedEntitlement1Status.Restricted:
                if (!Entitlement.IsPresent(mRestrictedUses))
                    throw new ArgumentOutOfRangeException(@"No restricted usage count defined.");
                KeyRestrictedEntitlementData data = this.FindKeyData(inData);
                if (data == null)
                    numRemaining = mRestrictedUses;
                else
                    numRemaining = Entitlement.CalculateOfferingStartsRemaining(mRestrictedUses, data.RestrictedUsesCount, 0);
                break;

            default:
                throw new ArgumentOutOfRangeException(@"Status must be either Grace or Restricted");
            }

            return numRemaining;
        }


        /// <summary>
        /// Gives the days, hours and minutes left in a status and returns the Entitlement helper's
        /// result. Grace is measured from mGraceDateTimeStart, Enabled from the key's
        /// EnabledDateTimeRenew, and Restricted and Conked from the key's RestrictedDateTimeStart.
        /// Hour limits become minutes, so 48 hours becomes 2880. An unknown key gives zeros and
        /// false; Inactive throws.
        /// </summary>
        internal bool GetTimeRemainingInState(KeyRestrictedEntitlementData inData, KeyRestrictedEntitlement1Status status, 
            out int daysRemaining, out int hoursRemaining, out int minutesRemaining)
        {
            bool rc;

            switch(status)
            {
            case KeyRestrictedEntitlement1Status.Grace:
                if (!Entitlement.IsPresent(mGraceTimeHours))
                    throw new ArgumentOutOfRangeException(@"No grace time hours defined.");
                rc = Entitlement.CalculateTimeRemaining(this.mGraceDateTimeStart, (mGraceTimeHours*60), out daysRemaining, out hoursRemaining, out minutesRemaining);
                break;

            case KeyRestrictedEntitlement1Status.Enabled:
                if (!Entitlement.IsPresent(mEnabledTimeMinutes))
                    throw new ArgumentOutOfRangeException(@"No enabled time minutes defined.");
                KeyRestrictedEntitlementData data = this.FindKeyData(inData);
                if (data == null)
                {
                    daysRemaining = 0;
                    hoursRemaining = 0;
                    minutesRemaining = 0;
                    rc = false;
                }
                else
                    rc = Entitlement.CalculateTimeRemaining(data.EnabledDateTimeRenew, mEnabledTimeMinutes, out daysRemaining, out hoursRemaining, out minutesRemaining);
                break;

            case KeyRestrictedEntitlement1Status.Restricted:
                if (!Entitlement.IsPresent(mRestrictedTimeHours))
                    throw new ArgumentOutOfRangeException(@"No restricted time hours defined.");
                KeyRestrictedEntitlementData data2 = this.FindKeyData(inData);
                if (data2 == null)
                {
                    daysRemaining = 0;
                    hoursRemaining = 0;
                    minutesRemaining = 0;
                    rc = false;
                }
                else
                    rc = Entitlement.CalculateTimeRemaining(data2.RestrictedDateTimeStart, (mRestrictedTimeHours*60), out daysRemaining, out hoursRemaining, out minutesRemaining);
                break;

            // Conked is reported against the restricted time window, so it also needs
            // SECONDARY_RESTRICTED_TIME_HOURS. It goes through CalculateTimeRemainingEx instead of
            // CalculateTimeRemaining.
            case KeyRestrictedEntitlement1Status.Conked:
                if (!Entitlement.IsPresent(mRestrictedTimeHours))
                    throw new ArgumentOutOfRangeException(@"No restricted time hours defined.");
                KeyRestrictedEntitlementData data3 = this.FindKeyData(inData);
                if (data3 == null)
                {
                    daysRemaining = 0;
                    hoursRemaining = 0;
                    minutesRemaining = 0;
                    rc = false;
                }
                else
                    rc = Entitlement.CalculateTimeRemainingEx(data3.RestrictedDateTimeStart, (mRestrictedTimeHours*60), out daysRemaining, out hoursRemaining, out minutesRemaining);
                break;

            default:
                throw new ArgumentOutOfRangeException(@"Status must be either Grace, Enabled or Restricted");
            }

            return rc;
        }


        /// <summary>
        /// Time already spent in a status. It follows the same status checks and unknown-key zeros
        /// as GetTimeRemainingInState but has no Conked case, so Conked and Inactive throw.
        /// </summary>
        internal void GetTimeConsumedInState(KeyRestrictedEntitlementData inData, KeyRestrictedEntitlement1Status status, 
            out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
        {
            KeyRestrictedEntitlementData data = null;

            switch(status)
            {
            case KeyRestrictedEntitlement1Status.Grace:
                if (!Entitlement.IsPresent(mGraceTimeHours))
                    throw new ArgumentOutOfRangeException(@"No grace time hours defined.");
                Entitlement.CalculateTimeConsumed(this.mGraceDateTimeStart, (mGraceTimeHours*60), out daysConsumed, out hoursConsumed, out minutesConsumed);
                break;

            case KeyRestrictedEntitlement1Status.Enabled:
                if (!Entitlement.IsPresent(mEnabledTimeMinutes))
                    throw new ArgumentOutOfRangeException(@"No enabled time minutes defined.");
                data = this.FindKeyData(inData);
                if (data == null)
                {
                    daysConsumed = 0;
                    hoursConsumed = 0;
                    minutesConsumed = 0;
                }
                else
                {
                    // A key that is acquired and unexpired is still running, so consumption is
                    // measured with Entitlement.InfiniteStateUsage as the limit.
                    if ((data.IsKeyAcquired() && !data.IsKeyExpired(this.EnabledTimeMinutes)))
                    {
                        // Enabled but valid/unexpired, must be uncommitted.
                        Entitlement.CalculateTimeConsumed(data.EnabledDateTimeStart, Entitlement.InfiniteStateUsage, out daysConsumed, out hoursConsumed, out minutesConsumed);
                    }
                    else
                    {
                        // Enabled but expired/measurable...
                        if (Entitlement.IsPresent(data.EnabledDateTimeStop))
                        {
                            // Either the entitlement was released...
                            TimeSpan diff = data.EnabledDateTimeStop - data.EnabledDateTimeStart;
                            // For a released key, consumption is the span from enabled start to
                            // stop. For example, a start at 09:00 and a stop at 09:40 gives 40
                            // minutes.
                            Entitlement.CalculateTimeConsumed(data.EnabledDateTimeStart, (int)diff.TotalMinutes, out daysConsumed, out hoursConsumed, out minutesConsumed);
                        }
                        else
                        {
                            // Or it took up its alloted time
                            TimeSpan diff = data.EnabledDateTimeRenew - data.EnabledDateTimeStart;
                            // Expired without release means the window ran its full length after
                            // the last renewal. For example, start 09:00, renew 10:00 and
                            // EnabledTimeMinutes 30 give 60 + 30 = 90 minutes.
                            diff = diff.Add(TimeSpan.FromMinutes(this.EnabledTimeMinutes));
                            Entitlement.CalculateTimeConsumed(data.EnabledDateTimeStart, (int)diff.TotalMinutes, out daysConsumed, out hoursConsumed, out minutesConsumed);
                        }
                    }
                }
                break;

            case KeyRestrictedEntitlement1Status.Restricted:
                if (!Entitlement.IsPresent(mRestrictedTimeHours))
                    throw new ArgumentOutOfRangeException(@"No restricted time hours defined.");
                data = this.FindKeyData(inData);
                if (data == null)
                {
                    daysConsumed = 0;
                    hoursConsumed = 0;
                    minutesConsumed = 0;
                }
                else
                {
                    // The restricted window's full length in minutes is the limit, measured from
                    // the key's RestrictedDateTimeStart.
                    Entitlement.CalculateTimeConsumed(data.RestrictedDateTimeStart, (mRestrictedTimeHours*60), out daysConsumed, out hoursConsumed, out minutesConsumed);
                }
                break;

            default:
                throw new ArgumentOutOfRangeException(@"Status must be either Grace, Enabled or Restricted");
            }
        }


        /// <summary>
        /// Tests the statuses in priority order and stops at the first match. Inactive (no start
        /// yet) comes first, then Conked when no grace or enabled limit exists, then Enabled,
        /// Restricted and Grace. Anything else is Conked, with a reason from
        /// CalculateFinalConkReason. Because Enabled is tested before Restricted, a key with
        /// enabled time left is Enabled even if restricted starts remain. The reason returned is
        /// the one set by the test that matched.
        /// </summary>
        internal IKeyRestrictedEntitlement1State CalculateState(KeyRestrictedEntitlementData inData)
        {
            KeyRestrictedEntitlement1Status status = KeyRestrictedEntitlement1Status.Inactive;
            KeyRestrictedEntitlement1Reason reason = KeyRestrictedEntitlement1Reason.NoUsage;
            DateTime now = DateTime.UtcNow;

            if (IsInactive(now, out reason))
                status = KeyRestrictedEntitlement1Status.Inactive;
            else if (IsConked(now, out reason))
                status = KeyRestrictedEntitlement1Status.Conked;
            else if (IsEnabled(now, out reason, inData))        
                status = KeyRestrictedEntitlement1Status.Enabled;
            else if (IsRestricted(now, out reason, inData))     
                status = KeyRestrictedEntitlement1Status.Restricted;
            else if (IsGrace(now, out reason, inData))          
            {
                // To protect against clock windback
                if (Entitlement.IsPresent(mGraceDateTimeLastUsage) 
                    && Entitlement.WasClockBackRewind(now, mGraceDateTimeLastUsage))
                {
                    // A status that would be Grace becomes Conked when WasClockBackRewind reports
                    // a problem between now and the last recorded grace usage.
                    status = KeyRestrictedEntitlement1Status.Conked;
                    reason = KeyRestrictedEntitlement1Reason.GraceClockWindBacking;
                }
                else
                {
                    status = KeyRestrictedEntitlement1Status.Grace;
                }
            }
            else 
            {
                status = KeyRestrictedEntitlement1Status.Conked;
                CalculateFinalConkReason(out reason, inData);
            }

            return new KeyRestrictedEntitlement1State(status, reason);
        }

        /// <summary>
        /// Charges one start to the given status and reports through endStatus the status it ended
        /// in. Returns true when a stored counter or date changed. Inactive and Conked charge
        /// nothing and keep their status.
        /// </summary>
        private bool ConsumeStarts(KeyRestrictedEntitlement1Status status, KeyRestrictedEntitlementData inData, out KeyRestrictedEntitlement1Status endStatus)
        {
            endStatus = status;
            bool rc = false;

            switch (status)
            {
                case KeyRestrictedEntitlement1Status.Grace:
                    if (Entitlement.IsPresent(mGraceUses))
                    {
                        // Increment the count
                        rc = true;
                        // For example, with mGraceUses 5 and mGraceUsesCountOtherStates 3, a count
                        // of 2 becomes 3. Since 5 - 3 = 2 is less than 3, this start ends as
                        // Conked.
                        mGraceUsesCount = Entitlement.IncrementUsageCount(mGraceUsesCount);
                        if ((mGraceUses - mGraceUsesCount) < mGraceUsesCountOtherStates)
                            endStatus = KeyRestrictedEntitlement1Status.Conked;
                    }
                    else if (Entitlement.IsPresent(mGraceTimeHours))
                    {
                        // With time-based grace, every start refreshes the last-usage time used by
                        // the clock check, but only the first start sets the grace start.
                        rc = true;
                        mGraceDateTimeLastUsage = DateTime.UtcNow;
                        if (!Entitlement.IsPresent(mGraceDateTimeStart))
                        {
                            mGraceDateTimeStart = DateTime.UtcNow;
                        }
                    }
                    break;

                case KeyRestrictedEntitlement1Status.Enabled:
                    // Enabled starts still use up a use-based grace allowance, through
                    // mGraceUsesCountOtherStates, which IsGrace later compares against.
                    if (Entitlement.IsPresent(mGraceUses))
                    {
                        // Need to increment the count of usages in other states!!!!
                        mGraceUsesCountOtherStates = Entitlement.IncrementUsageCount(mGraceUsesCountOtherStates);
                        rc = true;
                    }
                    break;

                case KeyRestrictedEntitlement1Status.Restricted:
                    // Restricted is only reached when IsRestricted found a record for the key, so
                    // a missing record throws ApplicationException.
                    KeyRestrictedEntitlementData data = this.FindKeyData(inData);
                    if (data == null)
                        throw new ApplicationException("Key Data not found when in restricted state.");
                    // The first restricted start stamps the window's start time, which
                    // IsRestricted and the time queries measure from.
                    if (!Entitlement.IsPresent(data.RestrictedDateTimeStart))
                    {
                        rc = true;
                        data.RestrictedDateTimeStart = DateTime.UtcNow;
                    }

                    if (Entitlement.IsPresent(mRestrictedUses))
                    {
                        rc = true;
                        data.RestrictedUsesCount = Entitlement.IncrementUsageCount(data.RestrictedUsesCount);
                        // The limit has been passed. For example, with mRestrictedUses 3, the
                        // count has just gone from 3 to 4. The status is recalculated with this
                        // start counted, and the start is charged again in the new status, which
                        // becomes endStatus. The break skips the grace other-states increment
                        // below.
                        if (mRestrictedUses < data.RestrictedUsesCount)
                        {
                            IKeyRestrictedEntitlement1State state = this.CalculateState(data);
                            endStatus = state.Status;
                            ConsumeStarts(state.Status, data, out endStatus);
                            break;
                        }
                    }
                    // Otherwise a restricted start also uses up one grace use, as in Enabled.
                    if (Entitlement.IsPresent(mGraceUses))
                    {
                        mGraceUsesCountOtherStates = Entitlement.IncrementUsageCount(mGraceUsesCountOtherStates);
                        rc = true;
                    }
                    break;
            }

            return rc;
        }


        /// <summary>
        /// Returns Conked only when none of SECONDARY_GRACE_USES, SECONDARY_GRACE_TIME_HOURS or
        /// SECONDARY_ENABLED_TIME_MINUTES is present.
        /// </summary>
        private bool IsConked(DateTime now, out KeyRestrictedEntitlement1Reason reason)
        {
            bool rc = false;
            reason = KeyRestrictedEntitlement1Reason.NoUsage;

            // If no type of expiration defined in grace and enabled state, then...
            if (NoGraceAndEnabledExpirations())
            {
                reason = KeyRestrictedEntitlement1Reason.NoGraceAndEnabledExpirations;
                rc = true;
            }

            return rc;
        }

        /// <summary>
        /// Stays Inactive until RegisterOfferingStart has stamped mStartedUsageDate.
        /// </summary>
        private bool IsInactive(DateTime now, out KeyRestrictedEntitlement1Reason reason)
        {
            bool rc = false;
            reason = KeyRestrictedEntitlement1Reason.NoUsage;

            if (!Entitlement.IsPresent(mStartedUsageDate))
            {
                rc = true;
            }

            return rc;
        }

        /// <summary>
        /// Enabled needs a key record that is acquired and whose last renewal lies within
        /// mEnabledTimeMinutes of now. For example, with a renewal at 10:00 and a 30-minute limit,
        /// the key is still Enabled at 10:30 but not at 10:31.
        /// </summary>
        private bool IsEnabled(DateTime now, out KeyRestrictedEntitlement1Reason reason, KeyRestrictedEntitlementData inData)
        {
            bool rc = false;
            reason = KeyRestrictedEntitlement1Reason.NoUsage;

            // Clock windbacking is handled during grace.  Don't bother here.
            KeyRestrictedEntitlementData data = FindKeyData(inData);
            
            if (data == null)
                return false;
            
            if (data.IsKeyAcquired() && Entitlement.IsPresent(mEnabledTimeMinutes)
                && !UsageMinutesExceeded(mEnabledTimeMinutes, data.EnabledDateTimeRenew, now))   // assume always fail on equals
            {
                reason = KeyRestrictedEntitlement1Reason.EnabledTimeAvailable;
                rc = true;
            }

            return rc;            
        }

        /// <summary>
        /// Restricted needs a key record and either starts left (the limit is at least the count)
        /// or restricted time not yet used up. For example, with a limit of 3 and a count of 3, the
        /// key is still Restricted. The reason tells whether the key was released or its enabled
        /// time ran out.
        /// </summary>
        private bool IsRestricted(DateTime now, out KeyRestrictedEntitlement1Reason reason, KeyRestrictedEntitlementData inData)
        {
            bool rc = false;
            reason = KeyRestrictedEntitlement1Reason.NoUsage;

            KeyRestrictedEntitlementData data = FindKeyData(inData);
            
            if (data != null)
            {
                if (Entitlement.IsPresent(mRestrictedUses) && (mRestrictedUses >= data.RestrictedUsesCount))
                {
                    rc = true;
                }

                if (Entitlement.IsPresent(mRestrictedTimeHours) 
                    && !Entitlement.UsageHoursExceeded(mRestrictedTimeHours, data.RestrictedDateTimeStart, now))          // assume always fail on equals
                {
                    rc = true;
                }

                if (rc == true)
                {
                    if (data.WasKeyReleased() == true)
                        reason = KeyRestrictedEntitlement1Reason.EnabledKeyReleased;
                    else
                        reason = KeyRestrictedEntitlement1Reason.EnabledTimeExpired;
                }

            }
            return rc;            
        }

        /// <summary>
        /// For example, with grace uses 5, a count of 1 and 3 other-state starts, 5 - 1 = 4 &gt;=
        /// 3, so the status is Grace. When a key record exists, the reason says which restricted or
        /// enabled limit the key left. Otherwise it says which grace allowance is available.
        /// </summary>
        private bool IsGrace(DateTime now, out KeyRestrictedEntitlement1Reason reason, KeyRestrictedEntitlementData inData)
        {
            bool rc = false;
            reason = KeyRestrictedEntitlement1Reason.NoUsage;

            // We are only grace state when we have ran out of our non-grace offering starts.
            // e.g. grace uses minus grace uses count in all OTHER STATES is less than the other states count.
            // Note this is effectively the opposite if IsRestricted().
            if (Entitlement.IsPresent(mGraceUses) && ((mGraceUses - mGraceUsesCount) >= mGraceUsesCountOtherStates))
            {
                rc = true;
            }
            
            if (Entitlement.IsPresent(mGraceTimeHours) && !Entitlement.UsageHoursExceeded(mGraceTimeHours, mGraceDateTimeStart, now))
            {
                rc = true;
            }

            if (rc == true)
            {
                KeyRestrictedEntitlementData data = FindKeyData(inData);
                bool restricted = (data != null);
                if (restricted == true && Entitlement.IsPresent(mRestrictedUses))
                {
                    reason = KeyRestrictedEntitlement1Reason.RestrictedUsesExpired;
                }
                else if (restricted == true && Entitlement.IsPresent(mRestrictedTimeHours))
                {
                    reason = KeyRestrictedEntitlement1Reason.RestrictedTimeExpired;
                }
                else if (restricted == true && Entitlement.IsPresent(mEnabledTimeMinutes))   
                {
                    if (data.WasKeyReleased() == true)
                        reason = KeyRestrictedEntitlement1Reason.EnabledKeyReleased;
                    else
                        reason = KeyRestrictedEntitlement1Reason.EnabledTimeExpired;
                }
                else if (Entitlement.IsPresent(mGraceTimeHours))
                {
                        reason = KeyRestrictedEntitlement1Reason.GraceTimeAvailable;
                }
                else
                {
                        reason = KeyRestrictedEntitlement1Reason.GraceUsesAvailable;
                }
            }

            return rc;            
        }
        
        /// <summary>
        /// Gives the reason for the fallback Conked. A known key takes the reason from the last
        /// non-Conked status, defaulting to EnabledTimeExpired. Otherwise the reason names
        /// whichever grace limit is defined, and failing that it is NoGraceExpiration.
        /// </summary>
        private void CalculateFinalConkReason(out KeyRestrictedEntitlement1Reason reason, KeyRestrictedEntitlementData inData)
        {
            reason = KeyRestrictedEntitlement1Reason.NoUsage; 

            KeyRestrictedEntitlementData data = FindKeyData(inData);

            if (data != null)
            {
                reason = CalculateConkFromLastStateReason(data, KeyRestrictedEntitlement1Reason.EnabledTimeExpired);
                return;
            }

            if (Entitlement.IsPresent(mGraceUses))
            {
                reason = KeyRestrictedEntitlement1Reason.GraceUsesExpired;
                return;
            }
            
            if (Entitlement.IsPresent(mGraceTimeHours))
            {
                reason = KeyRestrictedEntitlement1Reason.GraceTimeExpired;
                return;
            }

            reason = KeyRestrictedEntitlement1Reason.NoGraceExpiration;            
        }

        /// <summary>
        /// Maps mLastNoConkedStatus to the limit of that status that ran out. Inactive, or a status
        /// with no matching limit, keeps defaultReason.
        /// </summary>
        private KeyRestrictedEntitlement1Reason CalculateConkFromLastStateReason(KeyRestrictedEntitlementData data, KeyRestrictedEntitlement1Reason defaultReason)
        {
            KeyRestrictedEntitlement1Reason reason = defaultReason;

            switch (mLastNoConkedStatus)
            {
                case KeyRestrictedEntitlement1Status.Enabled:
                    if (Entitlement.IsPresent(mEnabledTimeMinutes))
                    {
                        if (data.WasKeyReleased() == true)
                            reason = KeyRestrictedEntitlement1Reason.EnabledKeyReleased;
                        else
                            reason = KeyRestrictedEntitlement1Reason.EnabledTimeExpired;
                    }
                    break;

                case KeyRestrictedEntitlement1Status.Restricted:
                    if (Entitlement.IsPresent(mRestrictedUses))
                        reason = KeyRestrictedEntitlement1Reason.RestrictedUsesExpired;
                    else if (Entitlement.IsPresent(mRestrictedTimeHours))
                        reason = KeyRestrictedEntitlement1Reason.RestrictedTimeExpired;
                    break;

                case KeyRestrictedEntitlement1Status.Grace:
                    if (Entitlement.IsPresent(mGraceUses))
                        reason = KeyRestrictedEntitlement1Reason.GraceUsesExpired;
                    else if (Entitlement.IsPresent(mGraceTimeHours))
                        reason = KeyRestrictedEntitlement1Reason.GraceTimeExpired;
                    break;
            }

            return reason;
        }

        /// <summary>
        /// UsageMinutesExceeded() - 
        /// </summary>
        /// <param name="numMinutes">Allowable minutes</param>
        /// <param name="dtStart">Date/Time the usage started</param>
        /// <param name="dtNow">Date/Time Now in UTC</param> 
        static internal bool UsageMinutesExceeded(int numMinutes, DateTime dtStart, DateTime dtNow)
        {
            // Returns false when the limit or the start is not present, so an unset start never
            // counts as exceeded. For example, with a 60-minute limit, a 10:00 start and now
            // 11:30, 60 - 90 = -30 minutes, so the limit is exceeded. At exactly 11:00 the
            // difference is 0 and it is not exceeded.
            if (Entitlement.IsPresent(numMinutes) && Entitlement.IsPresent(dtStart))
            {
                TimeSpan ts = TimeSpan.FromMinutes(numMinutes).Subtract(dtNow - dtStart);
                return (ts.TotalMinutes < 0);
            }
            return false;
        }

        /// <summary>
        /// True only when all three limits are absent. IsConked uses this as its sole test.
        /// </summary>
        private bool NoGraceAndEnabledExpirations()
        {
            return (!Entitlement.IsPresent(mGraceUses) 
                && !Entitlement.IsPresent(mGraceTimeHours) 
                && !Entitlement.IsPresent(mEnabledTimeMinutes));
        }


        /// <summary>
        /// Tells whether a status's limit is a usage count or a time. For Grace and Restricted, the
        /// count is checked before the time. Enabled can only be time-based. Inactive and Conked
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        internal StateUsageType GetUsageTypeForState(KeyRestrictedEntitlement1Status status)
        {
            StateUsageType rc = StateUsageType.StateNotAvailable;

            switch(status)
            {
                case KeyRestrictedEntitlement1Status.Grace:
                    if (Entitlement.IsPresent(mGraceUses))
                    {
                        rc = StateUsageType.UsageCount;
                    }
                    else if (Entitlement.IsPresent(mGraceTimeHours))
                    {
                        rc = StateUsageType.Time;
                    }
                    else
                    {
                        rc = StateUsageType.StateNotAvailable;
                    }
                    break;

                case KeyRestrictedEntitlement1Status.Enabled:
                    if (Entitlement.IsPresent(mEnabledTimeMinutes))
                    {
                        rc = StateUsageType.Time;
                    }
                    else
                    {
                        rc = StateUsageType.StateNotAvailable;
                    }
                    break;

                case KeyRestrictedEntitlement1Status.Restricted:
                    if (Entitlement.IsPresent(mRestrictedUses))
                    {
                        rc = StateUsageType.UsageCount;
                    }
                    else if (Entitlement.IsPresent(mRestrictedTimeHours))
                    {
                        rc = StateUsageType.Time;
                    }
                    else
                    {
                        rc = StateUsageType.StateNotAvailable;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException(@"Status must be either Grace, Enabled or Restricted");

            }

            return rc;
        }

        #endregion
    }
    #endregion
}
