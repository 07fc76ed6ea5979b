using System;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server
{
	/// <summary>
	/// This class defines a pair of offering code and license number that is stored in
	/// the database
	/// </summary>
	/// 
	[Serializable]
	public class InstalledEntitlementPair
	{
		/// <summary>
		/// This member contains the offer code
		/// </summary>
		private string mOfferingCode; 

		/// <summary>
		/// This member contains the license number
		/// </summary>
		private string mLicenseNumber;

		/// <summary>
		/// Constructor which populates the license number and offering code
		/// </summary>
		/// <param name="licenseNumber" type="string">
		///     <para>
		///         The license number of the entitlement
		///     </para>
		/// </param>
		/// <param name="offeringCode" type="string">
		///     <para>
		///        The offering code of the entitlement
		///     </para>
		/// </param>
		public InstalledEntitlementPair(string licenseNumber, string offeringCode)
		{
			// The constructor takes the license number first, the reverse of the field order, so
			// callers must not swap the arguments.
			mLicenseNumber = licenseNumber;
			mOfferingCode = offeringCode;
		}

		/// <summary>
		/// Property for the offering code member
		/// </summary>
		public string OfferingCode
		{
			// Both values may be null; no check is made on get or set.
			get
			{
				return mOfferingCode;
			}

			set
			{
				mOfferingCode = value;
			}
		}

		/// <summary>
		/// Property for the license number member
		/// </summary>
		public string LicenseNumber
		{
			get
			{
				return mLicenseNumber;
			}

			set
			{
				mLicenseNumber = value;
			}
		}
	}
}
