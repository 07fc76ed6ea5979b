/*
 * Reads an activation result from an ActivationInfo XML element into private fields, which are
 * exposed through read-only properties. LoadXml fills the fields, and until it runs every property
 * returns its default: zero, false, null or the enum's default value. Children are matched by
 * exact name, so unrecognised children are ignored and a repeated child overwrites the value read
 * earlier.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
	using System;
	using System.Xml;
	using System.Globalization;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom;

    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class BindingFields
	{
		private int mBoughtUnits;
		/// <summary>
		/// These two fields are filled from the ActivatableUnits and ActivatedUnits children
		/// respectively, so the XML names differ from the field names.
		/// </summary>
		private int mEnablementUnitsAvailable;
		private int mEnablementUnitsConsumed;
		private string mEntitlementState;
		private bool mIsRebinding;
		private bool mIsGranted;
		private bool mWasPreviouslyBound;
		private EnablementDeniedReason mReasonForNotGranted;

		#region Constructors
		public BindingFields()
		{
		}

		#endregion //Constructors

		public void LoadXml(XmlElement element)
		{
			// Any other root name throws. Callers must pass the ActivationInfo element itself, not
			// its parent.
			if (element.Name == "ActivationInfo")
			{
				foreach (XmlNode childNode in element.ChildNodes)
				{
					if (childNode.Name == "IsGranted")
					{
						// Boolean.Parse accepts only true or false, in any letter case. Text such
						// as 1 or an empty string throws FormatException, and nothing read after
						// that child is stored.
						mIsGranted = Boolean.Parse(childNode.InnerText);
					}
					else if (childNode.Name == "EntitlementState")
					{
						mEntitlementState = childNode.InnerText;
					}
					else if (childNode.Name == "ActivatableUnits")
					{
						// Parsing with the invariant format makes the result independent of the
						// current culture. Non-numeric text throws FormatException, and a value
						// beyond the Int32 range throws OverflowException.
						mEnablementUnitsAvailable = Int32.Parse(childNode.InnerText, NumberFormatInfo.InvariantInfo);
					}
					else if (childNode.Name == "ActivatedUnits")
					{
						mEnablementUnitsConsumed = Int32.Parse(childNode.InnerText, NumberFormatInfo.InvariantInfo);
					}
					else if (childNode.Name == "IsReactivation")
					{
						mIsRebinding = Boolean.Parse(childNode.InnerText);
					}
					else if (childNode.Name == "BoughtUnits")
					{
						mBoughtUnits = Int32.Parse(childNode.InnerText, NumberFormatInfo.InvariantInfo);
					}
					else if (childNode.Name == "WasPreviouslyActivated")
					{
						mWasPreviouslyBound = Boolean.Parse(childNode.InnerText);
					}
					else if (childNode.Name == "ReasonForNotGranted")
					{
						// The text must match exactly. Some wire names map to differently named
						// members, for example EntitlementIsDisabled becomes Disabled. Any
						// unrecognised text leaves the field at whatever it held before.
						if (childNode.InnerText == "NotApplicable")
						{
							mReasonForNotGranted = EnablementDeniedReason.NotApplicable;
						}
						else if (childNode.InnerText == "ActivatableUnitsExceeded")
						{
							mReasonForNotGranted = EnablementDeniedReason.ActivatableUnitsExceeded;
						}
						else if (childNode.InnerText == "EntitlementIsDisabled")
						{
							mReasonForNotGranted = EnablementDeniedReason.Disabled;
						}
						else if (childNode.InnerText == "NotAuthorizedAtPointOfSale")
						{
							mReasonForNotGranted = EnablementDeniedReason.NotAuthorizedAtPointOfSale;
						}
					}
					else if (childNode.Name == "#whitespace")
					{
						// Skip.
					}
				}
			}
			else
			{
				throw new ApplicationException("Unexpected node: " + element.Name);
			}
		}

        public int BoughtUnits
        {
            get { return mBoughtUnits; }
        }

        /// <summary>
        /// Returns the same value as EnablementUnitsAvailable, which comes from ActivatableUnits.
        /// BoughtUnits is a separate value.
        /// </summary>
        public int TotalEnablementUnits
        {
            get { return this.EnablementUnitsAvailable; }
        }

		public int EnablementUnitsAvailable
		{
			get { return mEnablementUnitsAvailable; }
		}

		public int EnablementUnitsConsumed
		{
            get { return mEnablementUnitsConsumed; }
        }

		public string EntitlementState
		{
			get { return mEntitlementState; }
		}

		public bool IsRebinding
		{
			get { return mIsRebinding; }
		}

		public bool IsGranted
		{
			get { return mIsGranted; }
		}

		public bool WasPreviouslyBound
		{
			get { return mWasPreviouslyBound; }
		}

		public EnablementDeniedReason ReasonForNotGranted
		{
			get { return mReasonForNotGranted; }
		}
	}
}
