/*
 * Carries the state of one entitlement server session as a plain serializable object with no
 * behavior: identifying codes for a primary and a secondary entitlement, when and on which
 * computer it started, and the bound resources and ticket that belong to it.
 */
using System;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server
{
    /// <summary>
    /// Each property is a direct pass-through to a public field, so the property and its field
    /// always hold the same value, and serialization captures the fields.
    /// </summary>
    [Serializable]
    public class InternalEntitlementServerSession
    {
        public string LicenseNumber
        {
            get { return mLicenseNumber; }
            set { mLicenseNumber = value; }
        }

        public string OfferingCode
        {
            get { return mOfferingCode; }
            set { mOfferingCode = value; }
        }

        public string SecondaryLicenseNumber
        {
            get { return mSecondaryLicenseNumber; }
            set { mSecondaryLicenseNumber = value; }
        }

        public string SecondaryOfferingCode
        {
            get { return mSecondaryOfferingCode; }
            set { mSecondaryOfferingCode = value; }
        }

        /// <summary>
        /// Holds DateTime.MinValue, the default for DateTime, until it is set; the string members
        /// likewise start as null.
        /// </summary>
        public DateTime StartDateTime
        {
            get { return mStartTime; }
            set { mStartTime = value; }
        }

        public string ComputerName
        {
            get { return mComputerName; }
            set { mComputerName = value; }
        }

        public string KeyPartitionName
        {
            get { return mKeyPartitionName; }
            set { mKeyPartitionName = value; }
        }

        /// <summary>
        /// The setter stores the given list reference, so later changes the caller makes to that
        /// list show through this session.
        /// </summary>
        public KeyValueArrayList BoundResourceIds
        {
            get { return mBoundResourceIds; }
            set { mBoundResourceIds = value; }
        }

        public string Ticket
        {
            get { return mTicket; }
            set { mTicket = value; }
        }

        public string  mLicenseNumber;
        public string  mOfferingCode;
        public string  mSecondaryLicenseNumber;
        public string  mSecondaryOfferingCode;
        public DateTime  mStartTime;
        public string  mComputerName;
        public string  mKeyPartitionName;
        public KeyValueArrayList mBoundResourceIds;
        public string  mTicket;
    }
}
