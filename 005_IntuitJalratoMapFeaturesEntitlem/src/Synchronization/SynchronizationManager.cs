#region Using directives

using System;
using System.Collections;
using System.Net;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom;


#endregion

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Synchronization
{
#if API
   /// <summary>
   /// Use this class to Synchronize Entitlements using the Synchronization Service provided by Intuit.  A
   /// Synchronization Service request does not provide a way for an end user to get an immediate response.
   /// </summary>
   /// <example>
   /// <code>
   /// using System;
   /// using Intuit.Jalrato.Map.Features.EntitlementClient.Api;
   /// 
   /// namespace APIDoc
   /// {
   ///    class Program
   ///    {
   ///       static void Main (string[] args)
   ///       {
   ///          SynchronizationManager synchronizationManager = null;
   ///
   ///          try
   ///          {
   ///             EntitlementParam entitlementParam = new EntitlementParam("E-ACCOUNTANTS", "LICENSENUM", "CODE", "JD", "TSTSVC", "DEV");
   ///
   ///             Manifest manifest = new Manifest("manifest.oem");
   ///             manifest.SetEntitlementParam(entitlementParam);
   ///
   ///             synchronizationManager = manifest.GetSynchronizationManager(entitlementParam);
   /// 
   ///             byte[] syncEntitlementRequest = synchronizationManager.GenerateInternetSyncEntitlementsRequest(null);
   ///             ApiHttpSender apthttpSender = new ApiHttpSender(syncEntitlementRequest);
   ///             apthttpSender.SyncEntitlements();
   ///             synchronizationManager.ApplyInternetSyncEntitlementsResponse(apthttpSender.ResponseBuffer);
   ///
   ///             //OR
   ///             synchronizationManager.SyncEntitlementsViaInternet(null);
   ///          }
   ///          catch (Exception e)
   ///          {
   ///             Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.API_AREA);
   /// 
   ///             if (errorLog != null)
   ///             {
   ///                errorLog.Write("Sync failed: ", e);
   ///             }
   /// 
   ///             Console.WriteLine(e.Message);
   ///          }
   ///          finally
   ///          {
   ///             if (synchronizationManager != null)
   ///             {
   ///                synchronizationManager.Close();
   ///             }
   ///          }
   ///       }
   ///    }
   /// }
   /// </code>
   /// </example>
#endif
   [ClassInterface(ClassInterfaceType.None)]
   [ComVisible(false)]
   [EditorBrowsable(EditorBrowsableState.Never)]
   public class SynchronizationManager: ISynchronizationManager
   {
      private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
      private SynchronizationTransaction mSyncTransaction = null;
      private FileInfo mManifestFileInfo = null;

      /// <exclude />
      internal SynchronizationManager(FileInfo manifestFileInfo, EntitlementParam entitlementParam)
      {
         ErrorUtilities.ValidateArgumentsNotNull("entitlementParam", entitlementParam);

         mManifestFileInfo = manifestFileInfo;
         mSyncTransaction = new SynchronizationTransaction(manifestFileInfo, entitlementParam);
      }

#if API
      /// <summary>
      /// Generates an Internet Synchronization Request.  The developer must send the request bytes
      /// to the Urls provided by Intuit.
      /// </summary>
      /// <param name="properties">Keys should be valid entitlement property types of type string.<br/>
      /// Values should be a valid property values.<br/>
      /// Users can send null to indicate there are no property updates.</param>
      /// <returns>The Bytes corresponding to an Internet Synchronization request<br/>
      /// to be sent to Urls provided by Intuit</returns>
#endif
      public byte[] GenerateInternetSyncEntitlementsRequest(IKeyValueList properties, out string contentType)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), "properties sent");
            if (null != properties)
            {
               SortedList sortedProperties = (SortedList)((KeyValueList)properties).mSortedList;
               for (int i = 0; i < sortedProperties.Count; ++i)
               {
                  mSyncTransaction.SetPayLoadItem("PropertyUpdate", (string)sortedProperties.GetKey(i), (string)sortedProperties.GetByIndex(i));
               }
            }

            contentType = GatewayTransactionHelper.GetRequestContentType();
            byte[] syncEntitlementsRequest = mSyncTransaction.GenerateInternetRequest();

            mLog.Info("Sync request: sent successfully ");
            return syncEntitlementsRequest;
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }

#if API
      /// <summary>
      /// Generates an Enhanced Internet Synchronization Request.  The developer must send the request bytes
      /// to the Urls provided by Intuit.
      /// </summary>
      /// <param name="properties">Keys should be valid entitlement property types of type string.<br/>
      /// Values should be a valid property values.<br/>
      /// Users can send null to indicate there are no property updates.</param>
      /// <returns>The Bytes corresponding to an Enhanced Internet Synchronization request<br/>
      /// to be sent to Urls provided by Intuit</returns>
#endif
      public byte[] GenerateEnhancedInternetSyncEntitlementsRequest(IKeyValueList properties, out string contentType)
      {
         return GenerateInternetSyncEntitlementsRequest(properties, out contentType);
      }

#if API
      /// <summary>
      /// Extracts the content from the Internet Synchronization response and applies it to 
      /// a local store.
      /// </summary>
      /// <param name="response">The Internet response obtained from the Urls provided by Intuit.
      /// This buffer is expected to correspond to an XML document conforming to 
      /// the schema defined by Buy XML version 2.</param>
#endif
      public void ApplyInternetSyncEntitlementsResponse(byte[] response)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), response);

            ErrorUtilities.ValidateArgumentsNotNull("response", response);
            mLog.Info("Sync response: " + Encoding.UTF8.GetString(response));

            mSyncTransaction.ApplyInternetResponse(response);
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }

#if API
      /// <summary>
      /// Extracts the content from the Enhanced Internet Synchronization response and applies it to 
      /// a local store.
      /// </summary>
      /// <param name="response">The Internet response obtained from the Urls provided by Intuit.
      /// This buffer is expected to correspond to an XML document conforming to 
      /// the schema defined by Buy XML version 2.</param>
#endif
      public void ApplyEnhancedInternetSyncEntitlementsResponse(byte[] response)
      {
         try
         {
            ApplyInternetSyncEntitlementsResponse(response);
         }
         catch (GatewayException ge)
         {
            // A disabled entitlement reported by the gateway is decommissioned locally;
            // any other gateway error is rethrown.
            if (ge.IsEntitlementDisabled())
            {
               OfferingEntitlement entitlement = new OfferingEntitlement(mManifestFileInfo, mSyncTransaction.EntitlementParam);
               OfferingEntitlement1Data offeringEntitlement = OfferingEntitlement.GetAndValidateOfferingEntitlement1Data(mManifestFileInfo, mSyncTransaction.EntitlementParam);
               entitlement.Decommission(offeringEntitlement);
            }
            else
            {
               throw;
            }
         }
      }


#if API
      /// <summary>
      /// Synchronize the entitlements.  Additionally, property updates can be set using the 
      /// <paramref name="properties"/> argument.  The Manifest can be extended to accept custom update property types.
      /// Updates values are supplied using the the <paramref name="properties"/> argument.
      /// </summary>
      /// <param name="properties">Keys should be valid entitlement property types of type string.<br/>
      /// Values should be a valid property values.<br/>
      /// Users can send null to indicate there are no property updates.</param>
      /// <param name="parentWindowHandle">Handle to the parent window</param>
      /// <param name="gatewayUrl">Internet url used by the syncronization service</param>
      /// <param name="userCancelled">User closed the progress window while sync was in progress</param>
#endif
      public void SyncEntitlementsViaInternet(IKeyValueList properties, IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), properties, parentWindowHandle, gatewayUrl);
            ErrorUtilities.ValidateStringArguments("gatewayUrl", gatewayUrl);
            userCancelled = false;

            string contentType;
            byte[] resultBytes = null;
            byte[] syncEntitlementsRequest = GenerateInternetSyncEntitlementsRequest(properties, out contentType);

            resultBytes = GatewayTransactionHelper.SendRequest(syncEntitlementsRequest, parentWindowHandle, gatewayUrl, out userCancelled);

            if (userCancelled)
            {
               mLog.Info("HTTP send cancelled by user");
            }
            else
            {
               ApplyInternetSyncEntitlementsResponse(resultBytes);
            }
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }

#if API
      /// <summary>
      /// Synchronize the entitlements using System.Net.WebClient
      /// </summary>
      /// <param name="gatewayUrl">Internet url used by the syncronization service</param>
#endif
      public void SyncEntitlementsViaInternet(string gatewayUrl)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), gatewayUrl);
            ErrorUtilities.ValidateStringArguments("gatewayUrl", gatewayUrl);
            string contentType;
            byte[] syncEntitlementsRequest = GenerateInternetSyncEntitlementsRequest(null, out contentType);

            WebClient webClient = new WebClient();
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            webClient.Headers.Add("Content-Type", contentType);
            webClient.Headers.Add("User-Agent", ".NET WebClient/EntitlementClient/" + fileVersionInfo.FileVersion);
            byte[] resultBytes = webClient.UploadData(gatewayUrl, "POST", syncEntitlementsRequest);
            ApplyInternetSyncEntitlementsResponse(resultBytes);
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }

#if API
      /// <summary>
      /// Returns all the valid properties associated with a Property Type
      /// </summary>
      /// <param name="propertyType">The <paramref name="propertyType"/> for which
      /// the properties should be retrieved</param>
      /// <returns>IStringEnumerator containing all the properties for a given property type</returns>
      /// <example>
      /// <code>
      /// using System;
      /// using Intuit.Jalrato.Map.Features.EntitlementClient.Api;
      /// 
      /// namespace APIDoc
      /// {
      ///    class Program
      ///    {
      ///       static void Main (string[] args)
      ///       {
      ///          try
      ///          {
      ///             EntitlementParam entitlementParam = new EntitlementParam("E-ACCOUNTANTS", "LICENSENUM", "CODE", "JD", "TSTSVC", "DEV");
      /// 
      ///             Manifest manifest = new Manifest("manifest.oem");
      ///             manifest.SetEntitlementParam(entitlementParam);
      /// 
      ///             SynchronizationManager synchronizationManager = manifest.GetSynchronizationManager(entitlementParam);
      /// 
      ///             IStringEnumerator allProps = synchronizationManager.GetValidPropertiesForPropertyType("EPT_CYCLE");
      /// 
      ///             while (allProps.MoveNext())
      ///             {
      ///                Console.WriteLine(allProps.Current);
      ///             }
      ///          }
      ///          catch (Exception e)
      ///          {
      ///             Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.API_AREA);
      ///
      ///             if (errorLog != null)
      ///             {
      ///                errorLog.Write("GetValidPropertiesForPropertyType failed: ", e);
      ///             }
      ///
      ///             Console.WriteLine(e.Message);
      ///          }
      ///       }
      ///    }
      /// }
      /// </code>
      /// </example>
#endif
      public IStringEnumerator GetValidPropertiesForPropertyType(string propertyType)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), propertyType);

            ErrorUtilities.ValidateStringArguments("propertyType", propertyType);
            IStringEnumerator validProperties = new StringEnumerator(Manifest.GetManifest(mManifestFileInfo).GetPropertyTypeDescriptorByName(propertyType).GetValidProperties());
            if (mLog.InfoIsEnabled)
            {
               StringBuilder sb = new StringBuilder("Properties for " + propertyType + ":\n");

               while (validProperties.MoveNext())
               {
                  sb.Append(validProperties.Current + ",");
               }

               mLog.Info(sb.ToString());

               validProperties.Reset();
            }
            return validProperties;
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }
#if API

      /// <summary>
      /// Returns info necessary to make a Verbal Synchronization Request.  The developer will need to visually
      /// convey this info to the end user so he/she can submit the request.
      /// </summary>
      /// <param name="licenseNumber"> will contain the License Number.  This value will be the same as initially supplied in 
      /// EntitlementParam.CustomParam</param>
      /// <param name="offeringCode">will contain the Offering Code.  This value will be the same as initially supplied in 
      /// EntitlementParam.OfferingCode</param>
      /// <example>
      /// <code>
      /// using System;
      /// using Intuit.Jalrato.Map.Features.EntitlementClient.Api;
      /// 
      /// namespace APIDoc
      /// {
      ///    class Program
      ///    {
      ///       static void Main (string[] args)
      ///       {
      ///          SynchronizationManager synchronizationManager = null;
      /// 
      ///          try
      ///          {
      ///             EntitlementParam entitlementParam = new EntitlementParam("E-ACCOUNTANTS", "LICENSENUM", "CODE", "JD", "TSTSVC", "DEV");
      ///
      ///             Manifest manifest = new Manifest("manifest.oem");
      ///             manifest.SetEntitlementParam(entitlementParam);
      ///
      ///             synchronizationManager = manifest.GetSynchronizationManager(entitlementParam);
      ///
      ///             string licenseNumber;
      ///             string offeringCode;
      ///
      ///             synchronizationManager.GenerateVerbalSyncEntitlementsRequest(out licenseNumber, out offeringCode);
      ///
      ///             Console.WriteLine("Call the support line to get new property values to be provided to synchronizationManager.ApplyVerbalSyncEntitlementsResponse");
      ///             for (int i = 0; i < 100; ++i)
      ///             {
      ///                Console.Write("License Number: " + licenseNumber + "\n");
      ///                Console.Write("Offering Code: " + offeringCode + "\n");
      ///                // Insert verbal conversation with Intuit tele-rep
      ///             }
      ///
      ///             Console.Write("Enter Number of Cycles: ");
      ///             string numberOfCycles = Console.ReadLine();
      ///
      ///             if (synchronizationManager.ApplyVerbalSyncEntitlementsResponse("EPT_CYCLE", numberOfCycles))
      ///             {
      ///                Console.WriteLine("Number of cycles updated");
      ///             }
      ///          }
      ///          catch (Exception e)
      ///          {
      ///             Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.API_AREA);
      ///
      ///             if (errorLog != null)
      ///             {
      ///                errorLog.Write("Sync failed: ", e);
      ///             }
      ///
      ///             Console.WriteLine(e.Message);
      ///          }
      ///          finally
      ///          {
      ///             if (synchronizationManager != null)
      ///             {
      ///                synchronizationManager.Close();
      ///             }
      ///          }
      ///       }
      ///    }
      /// }
      /// </code>
      /// </example>
#endif
      public void GenerateVerbalSyncEntitlementsRequest(out string licenseNumber, out string offeringCode)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());

            licenseNumber = mSyncTransaction.EntitlementParam.CustomParam;
            offeringCode = mSyncTransaction.EntitlementParam.OfferingCode;
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }


#if API
      /// <summary>
      /// Apply the new property value obtained from the verbal interaction to the local store.
      /// </summary>
      /// <param name="propertyType">The property type to be updated.</param>
      /// <param name="syncResponse">The new value for the property type obtained from the verbal interaction.</param>
      /// <param name="newPropertyValue">The '<paramref name="newPropertyValue"/>' will contain the correctly typed value that is associated
      /// with the '<paramref name="syncResponse"/>'.</param>
      /// <example>
      /// <code>
      /// using System;
      /// using Intuit.Jalrato.Map.Features.EntitlementClient.Api;
      /// 
      /// namespace APIDoc
      /// {
      ///    class Program
      ///    {
      ///       static void Main (string[] args)
      ///       {
      ///          SynchronizationManager synchronizationManager = null;
      /// 
      ///          try
      ///          {
      ///             EntitlementParam entitlementParam = new EntitlementParam("E-ACCOUNTANTS", "LICENSENUM", "CODE", "JD", "TSTSVC", "DEV");
      ///
      ///             Manifest manifest = new Manifest("manifest.oem");
      ///             manifest.SetEntitlementParam(entitlementParam);
      ///
      ///             synchronizationManager = manifest.GetSynchronizationManager(entitlementParam);
      ///
      ///             string licenseNumber;
      ///             string offeringCode;
      ///
      ///             synchronizationManager.GenerateVerbalSyncEntitlementsRequest(out licenseNumber, out offeringCode);
      ///
      ///             Console.WriteLine("Call the support line to get new property values and then provide as input to synchronizationManager.ApplyVerbalSyncEntitlementsResponse");
      ///             for (int i = 0; i < 100; ++i)
      ///             {
      ///                Console.Write("License Number: " + licenseNumber + "\n");
      ///                Console.Write("Offering Code: " + offeringCode + "\n");
      ///                // Insert verbal conversation with Intuit tele-rep
      ///             }
      ///
      ///             while (true)
      ///             {
      ///                Console.Write("Enter Number of Cycles: ");
      ///                string numberOfCycles = Console.ReadLine();
      ///
      ///                if (synchronizationManager.ApplyVerbalSyncEntitlementsResponse("EPT_CYCLE", numberOfCycles))
      ///                {
      ///                   Console.WriteLine("Number of cycles updated");
      ///                   break;
      ///                }
      ///                else
      ///                {
      ///                   Console.WriteLine("Invalid number of cycles.  Please try again");
      ///                }
      ///             }
      ///          }
      ///          catch (Exception e)
      ///          {
      ///             Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.API_AREA);
      ///
      ///             if (errorLog != null)
      ///             {
      ///                errorLog.Write("Sync failed: ", e);
      ///             }
      ///
      ///             Console.WriteLine(e.Message);
      ///          }
      ///          finally
      ///          {
      ///             if (synchronizationManager != null)
      ///             {
      ///                synchronizationManager.Close();
      ///             }
      ///          }
      ///       }
      ///    }
      /// }
      /// </code>
      /// </example>
      /// <returns>True if the syncResponse is valid, false otherwise</returns>
#endif
      public bool ApplyVerbalSyncEntitlementsResponse(string propertyType, string syncResponse, out object newPropertyValue)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), propertyType, syncResponse);

            ErrorUtilities.ValidateStringArguments("propertyType", propertyType);
            ErrorUtilities.ValidateArgumentsNotNull("syncResponse", syncResponse);

            newPropertyValue = null;

            try
            {
               return mSyncTransaction.ApplyPhoneResponse(propertyType, syncResponse, out newPropertyValue);
            }
            catch (Exception e)
            {
               mLog.Warning(e);
               return false;
            }
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }
   }
}
