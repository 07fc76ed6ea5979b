using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	/// <summary>
	///		This is an internal class used by the KeyRestrictedEntitlement1 object, and is serialized into a
	///		XML file when the data is saved, and deserialized when loaded.  Don't make it unnecessarily
	///		complicated.
	/// </summary>
	[ComVisible( false ), EditorBrowsable( EditorBrowsableState.Never ), XmlRoot( "KeyRestrictedEntitlementData" )]
	public class KeyRestrictedEntitlementData
	{
		#region - - - - - - Fields - - - - - -
		private static readonly ILog mLog = LogManager.GetLogger( MethodInfo.GetCurrentMethod().DeclaringType );
		/// <summary>
		/// DateTime.MinValue marks "not set" for every timestamp here. WasKeyReleased relies on the
		/// stop time holding this value until a release happens.
		/// </summary>
		private static readonly DateTime nullDateTime = System.DateTime.MinValue;
		#endregion

		/// <summary>
		///		The manifest file info.  Not serialized.
		/// </summary>
		[XmlIgnore]
		internal FileInfo ManifestFileInfo
		{
			get { return mManifestFileInfo; }
			set { mManifestFileInfo = value; }
		}
		private FileInfo mManifestFileInfo;

		/// <summary>
		///		The ticket.
		/// </summary>
		[XmlElement( "Ticket" )]
		public string Ticket
		{
			get { return mTicket; }
			set { mTicket = value; }
		}
		private string mTicket;

		/// <summary>
		///		The partition name.
		/// </summary>
		[XmlElement( "PartitionName" )]
		public string PartitionName
		{
			get { return mPartitionName; }
			set { mPartitionName = value; }
		}
		private string mPartitionName;

		/// <summary>
		///		The secondary License Number.
		/// </summary>
		[XmlElement( "SecondaryLicenseNumber" )]
		public string SecondaryLicenseNumber
		{
			get { return mSecondaryLicenseNumber; }
			set { mSecondaryLicenseNumber = value; }
		}
		private string mSecondaryLicenseNumber;

		/// <summary>
		///		The secondary offering code.
		/// </summary>
		[XmlElement( "SecondaryOfferingCode" )]
		public string SecondaryOfferingCode
		{
			get { return mSecondaryOfferingCode; }
			set { mSecondaryOfferingCode = value; }
		}
		private string mSecondaryOfferingCode;

		/// <summary>
		///		The resource list (to serialize as key value array list).
		/// </summary>
		[CLSCompliant( false ), XmlElement( "ResourceList" )]
		public KeyValueArrayList ResourceList
		{
			get { return mResourceList; }
			set { mResourceList = value; }
		}
		private KeyValueArrayList mResourceList;

		/// <summary>
		///		The server specifier.
		/// </summary>
		[XmlIgnore]
		internal EntitlementServerConnectionSpecifier ServerSpecifier
		{
			get { return mServerSpecifier; }
			set { mServerSpecifier = value; }
		}
		private EntitlementServerConnectionSpecifier mServerSpecifier;

		/// <summary>
		///		The InternalEntitlementServerConnectionSpecifier (to serialize iner class as the other class is inner as well).
		/// </summary>
		[CLSCompliant( false ), XmlElement( "EntitlementServerConnectionSpecifier" )]
		public InternalEntitlementServerConnectionSpecifier InternalServerSpecifier
		{
			get
			{
				// A new wrapper is built on every read, so changing the returned object does not
				// change the stored specifier. The XML serializer reads this property to write the
				// connection element.
				return new InternalEntitlementServerConnectionSpecifier( mServerSpecifier.ComputerName, 
					mServerSpecifier.IPAddress, mServerSpecifier.LicenseNumber, mServerSpecifier.OfferingCode );
			}
			set
			{
				// On load, the serializer hands over the inner form, and it is wrapped back into
				// the specifier that the rest of the class uses.
				mServerSpecifier = new EntitlementServerConnectionSpecifier( value );
			}
		}

		/// <summary>
		///		The number of requests.
		/// </summary>
		[XmlElement( "NumberRequests" )]
		public int NumberRequests
		{
			get { return mNumberRequests; }
			set { mNumberRequests = value; }
		}
		private int mNumberRequests;

		/// <summary>
		///		The enabled usage start time.
		/// </summary>
		public DateTime EnabledDateTimeStart
		{
			get { return mEnabledDateTimeStart; }
			set { mEnabledDateTimeStart = value; }
		}
		private DateTime mEnabledDateTimeStart;

		/// <summary>
		///		The enabled usage last renewal time.
		/// </summary>
		public DateTime EnabledDateTimeRenew
		{
			get { return mEnabledDateTimeRenew; }
			set { mEnabledDateTimeRenew = value; }
		}
		private DateTime mEnabledDateTimeRenew;

		/// <summary>
		///		The enabled "last stop" time.
		/// </summary>
		public DateTime EnabledDateTimeStop
		{
			get { return mEnabledDateTimeStop; }
			set { mEnabledDateTimeStop = value; }
		}
		private DateTime mEnabledDateTimeStop;

		/// <summary>
		///		The restricted usage count.
		/// </summary>
		public int RestrictedUsesCount
		{
			get { return mRestrictedUsesCount; }
			set { mRestrictedUsesCount = value; }
		}
		private Int32 mRestrictedUsesCount;

		/// <summary>
		///		The restricted usage start time.
		/// </summary>
		public DateTime RestrictedDateTimeStart
		{
			get { return mRestrictedDateTimeStart; }
			set { mRestrictedDateTimeStart = value; }
		}
		private DateTime mRestrictedDateTimeStart;

		/// <summary>
		///		The copy constructor.
		/// </summary>
		public KeyRestrictedEntitlementData( KeyRestrictedEntitlementData inData )
		{
			mManifestFileInfo = inData.mManifestFileInfo;
			mPartitionName = inData.PartitionName;
			// The specifier and resource list are copied rather than shared, so changes to the
			// copy do not reach the source.
			mServerSpecifier = new EntitlementServerConnectionSpecifier( inData.ServerSpecifier );
			mResourceList = new KeyValueArrayList( inData.ResourceList );
			// A copy describes the same key binding but starts unacquired: it has no ticket, no
			// requests and cleared timestamps.
			mTicket = null;
			mNumberRequests = 0;
			mEnabledDateTimeStart = nullDateTime;
			mEnabledDateTimeRenew = nullDateTime;
			mEnabledDateTimeStop = nullDateTime;
			mRestrictedUsesCount = 0;
			mRestrictedDateTimeStart = nullDateTime;
			mSecondaryOfferingCode = inData.SecondaryOfferingCode;
			mSecondaryLicenseNumber = inData.SecondaryLicenseNumber;
		}

		/// <summary>
		///		The default constructor.
		/// </summary>
		public KeyRestrictedEntitlementData()
		{
			mResourceList = new KeyValueArrayList();
			mNumberRequests = 0;
			mTicket = null;
			// The partition defaults to a shared string entry, so the null check in
			// ValidateKeyData passes unless it is set to null explicitly.
			mPartitionName = General.GetCommonStringsEntry( KeyRestrictedEntitlement1.DefaultPartitionName );
			mServerSpecifier = null;
			mEnabledDateTimeStart = nullDateTime;
			mEnabledDateTimeRenew = nullDateTime;
			mEnabledDateTimeStop = nullDateTime;
			mRestrictedUsesCount = 0;
			mRestrictedDateTimeStart = nullDateTime;
			mSecondaryOfferingCode = null;
			mSecondaryLicenseNumber = null;
		}

		/// <summary>
		///		Whether the ticket is present.
		/// </summary>
		internal bool IsKeyAcquired()
		{
			return Entitlement.IsPresent( mTicket );
		}

		/// <summary>
		///		Whether the usage minutes was exceeded.
		/// </summary>
		internal bool IsKeyExpired( int secondaryEnabledTimeMinutes )
		{
			// Expiry has no meaning without a ticket, so callers must acquire the key first.
			if ( !Entitlement.IsPresent( mTicket ) )
				throw new KeyNotAcquiredException();

			// Expiry is measured from the last renewal, not the first start, so each renewal
			// restarts the allowed usage minutes.
			return KeyRestrictedEntitlementDataSet.UsageMinutesExceeded( secondaryEnabledTimeMinutes,
				EnabledDateTimeRenew, DateTime.UtcNow );
		}

		/// <summary>
		///		The keys are equal.
		/// </summary>
		internal bool IsKeyEqual( KeyRestrictedEntitlementData inData,
			string secondaryLicenseNumber, string secondaryOfferingCode )
		{
			// Only the bound resources and the server connection are compared. The two string
			// arguments do not take part in the result.
			if ( !mResourceList.Equals( inData.ResourceList ) ) return false;

			//	The rest of the data are specified by from the client.
			if ( ServerSpecifier == null || inData.ServerSpecifier == null ) return false;
			if ( !ServerSpecifier.Equals( inData.ServerSpecifier ) ) return false;

			return true;
		}

		/// <summary>
		///		Increment the number of requests.
		/// </summary>
		internal void IncrementRequestCount( int secondaryEnabledTimeMinutes )
		{
			// Unlike the overload without arguments, this keeps the original start time and only
			// moves the renewal time forward.
			mEnabledDateTimeRenew = DateTime.UtcNow;
			mEnabledDateTimeStop = nullDateTime;
			mNumberRequests++;

			// Any new request ends restricted usage and clears its count and start time.
			mRestrictedDateTimeStart = nullDateTime;
			mRestrictedUsesCount = 0;
		}

		/// <summary>
		///		Increment the number of requests.  This is used to retain backup compatibility.
		/// </summary>
		internal void IncrementRequestCount()
		{
			// The older form resets the start time on every request as well as the renewal time.
			mEnabledDateTimeStart = DateTime.UtcNow;
			mEnabledDateTimeRenew = DateTime.UtcNow;
			mEnabledDateTimeStop = nullDateTime;
			mNumberRequests++;

			mRestrictedDateTimeStart = nullDateTime;
			mRestrictedUsesCount = 0;
		}

		/// <summary>
		///		This is called when the entitlement key is allocated.  It initializes the current date/time.
		/// </summary>
		internal void RenewKey()
		{
			// Only the renewal time moves. The request count and the stop time are left as they
			// are.
			mEnabledDateTimeRenew = DateTime.UtcNow;
		}

		/// <summary>
		///		Decrement the number of requests. Return whether the ticket must be returned.
		/// </summary>
		internal bool DecrementRequestCount( out string ticket )
		{
			ticket = null;
			if ( !IsKeyAcquired() )
				throw new KeyNotAcquiredException();

			// The count can reach zero or below only through this method or ResetRequestCount.
			mNumberRequests--;

			if ( mNumberRequests <= 0 )
			{
				mEnabledDateTimeStop = DateTime.UtcNow;	//	Stop the restricted time.

				//	If we had restricted usage, stop those too.
				mRestrictedDateTimeStart = nullDateTime;
				mRestrictedUsesCount = 0;

				// Clamps to zero, so extra decrements cannot leave a negative count. For example,
				// a count of 0 decremented gives -1, which is reset to 0.
				mNumberRequests = 0;
				ticket = mTicket;
				// The ticket is handed to the caller and cleared here, so the same ticket is
				// returned at most once.
				mTicket = null;
				return ( ticket != null );
			}

			return false;
		}

		/// <summary>
		///		Reset the current usage.
		/// </summary>
		internal void ResetRequestCount()
		{
			// Unlike DecrementRequestCount, this drops every request at once and does not hand
			// back the ticket.
			mEnabledDateTimeStop = DateTime.UtcNow;	//	Stop the restricted time.
			mRestrictedDateTimeStart = nullDateTime;
			mRestrictedUsesCount = 0;
			mNumberRequests = 0;	//	Release all keys.
			mTicket = null;			//	Clear the ticket.
		}

		/// <summary>
		///		Validate the key.
		/// </summary>
		internal void ValidateKeyData()
		{
			//	the server specifier must be everything we need.
			if ( ServerSpecifier == null )
				throw new NotEnoughEntitlementDataProvidedException( "EntitlementServerConnectionSpecifier cannot be null." );
			// Checks that the specifier is non-null before its own fields are validated.
			ServerSpecifier.Validate();

			if ( mPartitionName == null )
				throw new NotEnoughEntitlementDataProvidedException( "PartitionName cannot be null." );

			ValidateResources();
		}

		/// <summary>
		///		Validate here on the client side.  Checking the server has no added value.
		/// </summary>
		private void ValidateResources()
		{
			// The required resource types come from the offering's manifest properties for the
			// secondary licence number and offering code.
			string[] secondaryEnabledIdentifiedResourceTypes =
				GetSecondaryEnabledIdentifiedResourceType( mManifestFileInfo, mSecondaryLicenseNumber, mSecondaryOfferingCode );

			// Each required type must have a value in ResourceList. The first one missing throws,
			// naming that type.
			foreach ( string s in secondaryEnabledIdentifiedResourceTypes )
				if ( ResourceList.GetStringValue( s ) == null )
					throw new NotEnoughEntitlementDataProvidedException( "The bound resource of \" " + s + " \" must be specified." );
		}

		/// <summary>
		///		Get the secondary enabled identified resource types.
		/// </summary>
		internal static string[] GetSecondaryEnabledIdentifiedResourceType( FileInfo manifestFileInfo,
			string licenseNumber, string offeringCode )
		{
			EntitlementLicenseParam	licenseParam = new EntitlementLicenseParam( licenseNumber, offeringCode );
			OfferingProperties		offeringProperties = new OfferingProperties( manifestFileInfo, licenseParam );
			string					secondaryEnabledIdentifiedResourceTypes =
				(string)offeringProperties.GetPropertyValue( "SECONDARY_ENABLED_IDENTIFIED_RESOURCE_TYPE" );

			// The property holds the type names joined by underscores. For example, "A_B" gives {
			// "A", "B" }, and a value with no underscore gives a single-element array.
			return secondaryEnabledIdentifiedResourceTypes.Split( new char[] { '_' } );
		}

		/// <summary>
		///		Has the key been released.  This means the number of requests when enabled went to zero.
		/// </summary>
		internal bool WasKeyReleased()
		{
			// The stop time is set only on release or reset and cleared by each new request, so
			// this is true only while no request is active after a release.
			return Entitlement.IsPresent( mEnabledDateTimeStop );
		}
	}
}
