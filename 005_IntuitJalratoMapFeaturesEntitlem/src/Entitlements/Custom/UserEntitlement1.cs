using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	/// <summary>
	/// A per-user entitlement: the user id is carried in EntitlementParam.CustomParam, and resource
	/// binding is done through BindingTransaction.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class UserEntitlement1 : OfferingEntitlement, IUserEntitlement1, IResourceBindingEntitlement
	{
		///
		///	Internal constructor. Creates instance using EntitlementManager.
		///
		internal UserEntitlement1( FileInfo manifestFileInfo, EntitlementParam entitlementParam) : base(manifestFileInfo, entitlementParam)
		{
		}

		public string UserId {
			get {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
				mLog.Info("Returned UsersId='" + mEntitlementParam.CustomParam + "'" );
				return mEntitlementParam.CustomParam;
			}
		}

		/// <summary>
		/// The cast fails with InvalidCastException if the entitlement was built with any parameter
		/// type other than EntitlementUserIdParam.
		/// </summary>
		public string Pin {
			get {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());

				//	EntitlementParam objects created by here are guaranteed to inherit from EntitlementUserIdParam
				//	Therefore it's guaranteed to find a Pin property on the object.
				string pin = ((EntitlementUserIdParam) mEntitlementParam).Pin;
				// The pin is masked in the log; only the returned value carries it.
				mLog.Info("Returned Pin='***'" );
				return pin;
			}
		}

		//
		// applies Internet based enablement record
		//
		public void ApplyInternetEnablementResponse(byte[] enablementResponse, out EnablementDeniedReason reason) {
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), enablementResponse);
				// The payload is logged before the null check, so a null argument is logged as
				// "null" before validation throws.
				mLog.Info("enablementResponse=" + (enablementResponse != null ? Encoding.UTF8.GetString(enablementResponse) : "null"));

				// Validate the arguments of this method.
				ErrorUtilities.ValidateArgumentsNotNull("enablementResponse", enablementResponse);

				// Determine which properties we want to enable in this entitlment.
				string			propertiesToEnable			= null;

				// Get the offering entitlement state and return the state in the OfferingEntitlement1State object.
				// Determine whether or not this offering entitlement is enabled or can be enabled.
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);
				// Throws if the offering cannot be enabled, so nothing is applied in that case.
				OfferingEntitlement.VerifyCanEnable(offeringEntitlement1Data, DateTime.UtcNow, false);

				InternalApplyInternetEnablementResponse(offeringEntitlement1Data, enablementResponse, out propertiesToEnable, out reason);

				mLog.Info( MethodInfo.GetCurrentMethod().Name + " return reason=" + reason.ToString() );
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}

		/// <summary>
		/// Touch tone and verbal requests, single and multi property, all build the same request;
		/// only the method name in the log differs.
		/// </summary>
		public void GenerateTouchToneMultiPropertyEnablementRequest(
			out string userId, out string pin, out string offeringCode, out string bindableResourceId
		) {
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
				EntitlementParam retrievedEntitlementParam;
				InternalGenerateTouchToneEnablementRequest(
					out retrievedEntitlementParam, out bindableResourceId
				);
				userId = retrievedEntitlementParam.CustomParam;
				offeringCode = retrievedEntitlementParam.OfferingCode;
#pragma warning disable 252,253
				pin = ((EntitlementUserIdParam) retrievedEntitlementParam).Pin;
#pragma warning restore 252,253
				mLog.Info( MethodInfo.GetCurrentMethod().Name + " returned userId=" + userId +
				                                                 ", pin=***" +
				                                                 ", offeringCode=" + offeringCode +
				                                                 ", bindableResourceId=" + bindableResourceId );
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}
		
		/// <summary>
		/// The pending flag is saved before the response is examined, so a failed or invalid
		/// response still clears the pending request.
		/// </summary>
		internal bool InternalApplyTouchToneMultiPropertyEnablementResponse(
			string userDataBlob, string userDataHashCode, string enablementResponse )
		{
			bool retVal = false;

			OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);

			//	Regardless of the license code status, reset EnablementRequestPending to false.
			offeringEntitlement1Data.EnablementRequestPending = false;
			OfferingEntitlement.SaveOfferingEntitlement1Data(
				mManifestFileInfo, offeringEntitlement1Data, mEntitlementParam
			);

			// If the response is a license code manipulation response, then we have a grace reset.
			// If the response is an (re-)enablement response, then we do the (re-)enablement.
			if (IsLicenseCodeManipulationResponse(
					offeringEntitlement1Data, enablementResponse
				))  {
				// A grace reset only happens if CanResetGrace allows it; otherwise false is
				// returned and nothing else changes.
				retVal = OfferingEntitlement.CanResetGrace(offeringEntitlement1Data);
				if (retVal) {
					ResetGrace(offeringEntitlement1Data);
					mLog.Info("Grace reset was applied successfully.");
				}
				else {
					mLog.Info("Grace reset was NOT applied successfully.");
				}
			}
			else {
				// If this offering is not enabled and this response is not a reset grace response, then verify it can be enabled.
				OfferingEntitlement1Reason reason;
				// IsEnabled is given local time here, but VerifyCanEnable is given UTC.
				if (!OfferingEntitlement.IsEnabled(
						offeringEntitlement1Data, DateTime.Now, out reason
					)) {
					OfferingEntitlement.VerifyCanEnable(offeringEntitlement1Data, DateTime.UtcNow, false);
				}

				// Get the bits-on to enable from the license code.
				var enablementResponseParser = new EnablementResponseParser(enablementResponse);

				// read the property_type_index_set_id from the user's or child OfferingEntitlement's DataStore
				EntitlementData offeringEntitlementData = EntitlementDataStore.GetEntitlementDataStore(
					mManifestFileInfo
				).GetEntitlementData(UserId, OfferingCode);
				StringProperty propertyTypeIndexSetIdProp = offeringEntitlementData.Properties.GetStringProperty(
					"Property_Type_Index_Set_Ref"
				);
				// With no index set reference nothing is enabled and false is returned, though the
				// pending flag has already been cleared.
				if (propertyTypeIndexSetIdProp == null) {
					string message = "StringProperty - Property_Type_Index_Set_Ref " +
						"does not exist for this userId: " + UserId + " and OfferingCode: " + OfferingCode;
					mLog.Error(message);
					return false;
				}
				string propertyTypeIndexSetRef = propertyTypeIndexSetIdProp.Value;

				retVal = new PhoneTransactionManager().IsMultiPropertyEnablementCodeValid(
					UserId, propertyTypeIndexSetRef, userDataHashCode,
					enablementResponseParser
				);

				if (retVal) {
					// A valid code with an empty bit field returns true but changes neither
					// properties nor user data.
					if (enablementResponseParser.BitField_AsString.Length > 0) {
						//	Fully qualified class names are used to avoid conflicts with
						//	same-named types in the .NET library.
						IList decompressedBits = Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction.Decompression.DecompressBitField(enablementResponseParser);
						// Index map offsets line up with bit positions, so the map must be from
						// the same manifest the request was built from.
						PropertyTypeIndexMap propertyIndexMap = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Manifest.GetManifest(
							mManifestFileInfo
						).GetPropertyTypeIndexMap(OfferingCode);

						//	find positions on the decompresseBitmap that have a bit == true and get the prop name
						//	from the propertyTypeIndexMap (by Offset on the map).
						Hashtable properties = GetPropertiesMap(decompressedBits, propertyIndexMap);

						UpdateDataStoreForApplyTouchToneMultiPropertyEnablementResponse(
							properties, userDataBlob, userDataHashCode, propertyIndexMap
						);
					}
					else {
						mLog.Warning("Enablement code was valid, but nothing to enable (weird case!) = " + retVal );
					}
				}
				else {
					mLog.Info("Enablement code was not valid = " + retVal );
				}
			}
			return retVal;
		}

		/// <summary>
		/// Each offering's earlier overrides are removed before the new ones are written, because
		/// overriding an existing property fails. User data is written last, after every offering
		/// succeeds.
		/// </summary>
		internal void UpdateDataStoreForApplyTouchToneMultiPropertyEnablementResponse(
			Hashtable map, string userDataBlob, string userDataHashCode, PropertyTypeIndexMap propertyIndexMap )
		{
			EntitlementDataStore entitlementDataStore = EntitlementDataStore.GetEntitlementDataStore(mManifestFileInfo);

			/*
			 *	Loop through the properties and override them in the properties data store for each of the
			 *	offerings in the map, because properties can be overridden by offering, first remove the
			 *	existing overrides for that offering, then add them to the data store, because overriding
			 *	an existing property fails.
			 */
			foreach (DictionaryEntry offering in map) {
				string offeringCode	= (string)				offering.Key;
				ArrayList properties= (ArrayList)			offering.Value;

				entitlementDataStore.RemoveOverriddenLicenseTermsPropertiesOnList(
					UserId, offeringCode, propertyIndexMap
				);
				entitlementDataStore.OverrideProperties(UserId, offeringCode, properties);

				// Construct the Entitlement so that the enable states (in the Entitlement Data) can be updated safely.
				EntitlementParam newEntitlementParam = new EntitlementUserIdParam(
					UserId, Pin, offeringCode
				);
				OfferingEntitlement1Data offeringEntitlement1Data = GetAndValidateOfferingEntitlement1Data(
					mManifestFileInfo, newEntitlementParam
				);

				OfferingEntitlement1Reason reason;
				if (!OfferingEntitlement.IsEnabled(
						offeringEntitlement1Data, DateTime.Now, out reason
					)) {
					// Passes true here, unlike the false used before the response is parsed.
					OfferingEntitlement.VerifyCanEnable(
						offeringEntitlement1Data, DateTime.Now, true
					);
					OfferingEntitlement.SetAndSaveEnableState(
						mManifestFileInfo, offeringEntitlement1Data, newEntitlementParam
					);
				}
			}

			// And the user data.
			entitlementDataStore.SetCustomData(UserId, userDataBlob, userDataHashCode);
		}

		/// <summary>
		/// Validation errors are logged and rethrown, but any failure while applying the response
		/// is logged as a warning and turned into false.
		/// </summary>
		public bool ApplyTouchToneMultiPropertyEnablementResponse(
			string userDataBlob, string userDataHashCode, string enablementResponse
		) {
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), userDataBlob, userDataHashCode, enablementResponse);
				ErrorUtilities.ValidateStringArguments(
					"userDataBlob",			userDataBlob,
					"userDataHashCode",		userDataHashCode,
					"enablementResponse",	enablementResponse
				);

				bool retVal = true;
				try {
					retVal = InternalApplyTouchToneMultiPropertyEnablementResponse(
						userDataBlob, userDataHashCode, enablementResponse
					);
				}
				catch (Exception e) {
					mLog.Warning(e);
					retVal = false;
				}
				mLog.Info(MethodInfo.GetCurrentMethod().Name + " returned=" + retVal.ToString());
				return retVal;
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}

		/*	GetPropertiesMap returns a hashtable, the key is an offering code, and
		 *	the value is an arraylist with the properties that should
		 *	be overridden on that offering.
		 */
		internal Hashtable GetPropertiesMap(IList decompressedBits, PropertyTypeIndexMap propertyTypeIndexMap) {
			Hashtable returnMap = new Hashtable();

			// Bits are zero based while map offsets start at 1; for example bit 0 maps to offset 1
			// and bit 4 to offset 5.
			for (int i = 0; i < decompressedBits.Count; i++) {
				if ((bool)decompressedBits[i]) {
					// Assumes every set bit has an entry in the map; an unmapped bit would leave
					// entry null.
					PropertyTypeIndexEntry entry = propertyTypeIndexMap.GetPropertyTypeIndexEntry(i + 1);
					int modelTypeId = entry.ModelTypeId;
					String offeringCode = (String)entry.OfferingCode;
					// Each set bit becomes a property with value "TRUE"; clear bits add nothing,
					// so an all-clear field gives an empty map.
					Property newProperty = entry.PropertyDescriptor.CreateProperty("TRUE");
					if (returnMap.ContainsKey(offeringCode)) {
						((ArrayList)returnMap[offeringCode]).Add(newProperty);
					}
					else {
						ArrayList newPropertyList = new ArrayList();
						newPropertyList.Add(newProperty);
						returnMap.Add(offeringCode, newPropertyList);
					}
				}
			}
			return returnMap;
		}

		/// <summary>
		/// 	Gets the custom data from storage.
		/// </summary>
		/// <param name="userDataBlob">	The returned user data </param>
		/// <param name="userDataHashCode"> The returned user hash </param>
		public void GetUserData(out string userDataBlob, out string userDataHashCode) {
			mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
			EntitlementDataStore.GetEntitlementDataStore(
				mManifestFileInfo
			).GetCustomData(
					mEntitlementParam.CustomParam, out userDataBlob, out userDataHashCode
				);
			mLog.Info(MethodInfo.GetCurrentMethod().Name +
				" returned userDataBlob=" + userDataBlob + ", userDataHashCode=" + userDataHashCode
			);
		}

		/// <summary>
		/// 	Saves the custom data to entitlement storage
		/// </summary>
		/// <param name="userData">	Data to save </param>
		/// <param name="userDataHashCode"> The user hash to save </param>
		public void SetUserData(string userData, string userDataHashCode ) {
			// Method trace.
			mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), userData, userDataHashCode);

			//	Validate the parameters
			ErrorUtilities.ValidateStringArguments("userData", userData, "userDataHashCode", userDataHashCode);

			// Save the custom user data.
			EntitlementDataStore.GetEntitlementDataStore(mManifestFileInfo).SetCustomData(mEntitlementParam.CustomParam, userData, userDataHashCode);
		}

		public void GenerateVerbalMultiPropertyEnablementRequest(
			out string userId, out string pin, out string offeringCode, out string bindableResourceId
		) {
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
				EntitlementParam retrievedEntitlementParam;
				InternalGenerateTouchToneEnablementRequest(
					out retrievedEntitlementParam, out bindableResourceId
				);
				userId = retrievedEntitlementParam.CustomParam;
				offeringCode = retrievedEntitlementParam.OfferingCode;
#pragma warning disable 252,253
				pin = ((EntitlementUserIdParam) retrievedEntitlementParam).Pin;
#pragma warning restore 252,253
				mLog.Info( MethodInfo.GetCurrentMethod().Name +
					" returned userId=" + userId +
					", pin=***" +
					", offeringCode=" + offeringCode +
					", bindableResourceId=" + bindableResourceId
						 );
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}

		/// <summary>
		/// Behaves the same as the touch tone apply, returning the result directly.
		/// </summary>
		public bool ApplyVerbalMultiPropertyEnablementResponse(
			string userDataBlob, string userDataHashCode, string enablementResponse)
		{
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), userDataBlob, userDataHashCode, enablementResponse);
				ErrorUtilities.ValidateStringArguments(
					"userDataBlob",			userDataBlob,
					"userDataHashCode",		userDataHashCode,
					"enablementResponse",	enablementResponse
				);

				try {
					return InternalApplyTouchToneMultiPropertyEnablementResponse(
						userDataBlob, userDataHashCode, enablementResponse
					);
				}
				catch (Exception e) {
					mLog.Warning(e);
					return false;
				}
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}
		
		public void GenerateTouchToneEnablementRequest(
			out string userId, out string pin, out string offeringCode, out string bindableResourceId
		) {
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
				EntitlementParam retrievedEntitlementParam;
				InternalGenerateTouchToneEnablementRequest(
					out retrievedEntitlementParam, out bindableResourceId
				);
				userId = retrievedEntitlementParam.CustomParam;
#pragma warning disable 252,253
				pin = ((EntitlementUserIdParam) retrievedEntitlementParam).Pin;
#pragma warning restore 252,253
				offeringCode = retrievedEntitlementParam.OfferingCode;
				mLog.Info( MethodInfo.GetCurrentMethod().Name +
					" returned userId=" + userId +
					", pin=***" +
					", offeringCode=" + offeringCode +
					", bindableResourceId=" + bindableResourceId );
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}

		public void GenerateVerbalEnablementRequest(
			out string userId, out string pin, out string offeringCode, out string bindableResourceId
		) {
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
				EntitlementParam retrievedEntitlementParam;
				InternalGenerateTouchToneEnablementRequest(
					out retrievedEntitlementParam, out bindableResourceId
				);
				userId = retrievedEntitlementParam.CustomParam;
#pragma warning disable 252,253
				pin = ((EntitlementUserIdParam) retrievedEntitlementParam).Pin;
#pragma warning restore 252,253
				offeringCode = retrievedEntitlementParam.OfferingCode;
				mLog.Info( MethodInfo.GetCurrentMethod().Name +
					" returned userId=" + userId +
					", pin=***" +
					", offeringCode=" + offeringCode +
					", bindableResourceId=" + bindableResourceId );
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}
		/// <summary>
		/// Validation throws before any request bytes are built.
		/// </summary>
		public byte[] GenerateInternetBindResourceRequest(string resourceValue, out string contentType) {
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), resourceValue);

				// Validate the entitlement data.
				OfferingEntitlement.GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);

				contentType = GatewayTransactionHelper.GetRequestContentType();

				return InternalGenerateInternetBindResourceRequest(resourceValue);
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}
		public void ApplyInternetBindResourceResponse(byte[] bindResourceResponse) {
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), bindResourceResponse);
				mLog.Info("bindResourceResponse=" + (bindResourceResponse != null ? Encoding.UTF8.GetString(bindResourceResponse) : "null"));

				// Validate the arguments of this method.
				ErrorUtilities.ValidateArgumentsNotNull("bindResourceResponse", bindResourceResponse);

				// Validate the entitlement data.
				OfferingEntitlement.GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);

				InternalApplyInternetBindResourceResponse(bindResourceResponse);
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}

		public void BindResourceViaInternet(
			IntPtr parentWindowHandle, string gatewayUrl, string resourceValue, out bool userCancelled
		) {
			try {
				mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), parentWindowHandle, gatewayUrl);

				// Validate the entitlement data.
				OfferingEntitlement.GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mEntitlementParam);

				byte[] generatedBindingRequest = InternalGenerateInternetBindResourceRequest(
					resourceValue
				);

				// Send the request to the gateway.
				byte[] bindingResponse = GatewayTransactionHelper.SendRequest(
					generatedBindingRequest, parentWindowHandle, gatewayUrl, out userCancelled
				);

				// On cancel the method returns without applying anything and leaves the
				// entitlement unchanged.
				if (userCancelled) {
					// Log it and exit since no response is expected.
					mLog.Info("SendRequest canceled by the user.");
					return;
				}

				mLog.Info(
					"BindingResponse=" + (bindingResponse != null ? Encoding.UTF8.GetString(bindingResponse) : "null")
				);
				// Apply the response from the EC server.
				InternalApplyInternetBindResourceResponse(bindingResponse);
			}
			catch (Exception e) {
				mLog.Error(e);
				throw;
			}
		}

		///	<summary>
		///	Gets a IStringList of the values of the resources bound to this entitlement.
		///	</summary>
		///	<returns>
		///	An IStringList of the bound resource values.
		///	</returns>
		public IStringList BoundResourceValues {
			get {
				try {
					mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());

					// Get this entitlement and retrieve resources and places in string list.
					EntitlementData entitlementData = EntitlementDataStore.GetEntitlementDataStore(
						mManifestFileInfo
					).GetEntitlementData(UserId, OfferingCode);
					// Produces an empty list when nothing is bound.
					IStringList boundResources = ((IEntitlementManager) new EntitlementManager()).CreateStringList();
					foreach (Resource resource in entitlementData.Resources) {
						boundResources.Add(resource.Value);
					}

					return boundResources;
				}
				catch (Exception e) {
					mLog.Error(e);
					throw;
				}
			}
		}

		private byte[] InternalGenerateInternetBindResourceRequest(string resourceValue) {
#pragma warning disable 252,253
			BindingTransaction bindingTransaction = new BindingTransaction(
				mManifestFileInfo, mEntitlementParam
			);
#pragma warning restore 252,253
			bindingTransaction.DefaultResourceValue = resourceValue;
			return bindingTransaction.GenerateInternetRequest();
		}
		private void InternalApplyInternetBindResourceResponse(byte[] bindResourceResponse) {
#pragma warning disable 252,253
			BindingTransaction bindingTransaction = new BindingTransaction(
				mManifestFileInfo, mEntitlementParam
			);
#pragma warning restore 252,253
			bindingTransaction.ApplyInternetResponse(bindResourceResponse);
		}

		/// <summary>
		/// One logger shared by every instance, named after this class.
		/// </summary>
		private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
