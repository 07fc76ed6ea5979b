/*
 * Validates license and offering inputs, then either produces gateway request bytes and applies
 * response bytes handed back by the caller, or sends the request through GatewayTransactionHelper
 * and applies the reply in one call. It covers two operations: consolidating a source license into
 * a target license, and asking which offerings a license has enabled. Each call builds its own
 * EntitlementManager and transaction objects, so the manifest file is the only state kept between
 * calls. Every public method logs its arguments on entry, and logs then rethrows any exception.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Text;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    /// <summary>
    /// The internal constructor means instances come only from inside this assembly; the attributes
    /// keep the class out of COM and hide it from editor member lists.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LicenseManager : ILicenseManager
    {
        // Log manager/logger.
        private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Its FullName tells each EntitlementManager which manifest to check inputs against, and
        /// the consolidate-response path passes the FileInfo itself to LicenseTransferTransaction;
        /// nothing checks it for null.
        /// </summary>
        private FileInfo mManifestFileInfo;

        internal LicenseManager(FileInfo manifestFileInfo)
        {
            this.mManifestFileInfo = manifestFileInfo;
        }

        /// <summary>
        /// Checks run in order source, target, offering code, and the first failure throws an
        /// ArgumentException naming that parameter, so no request bytes or content type reach the
        /// caller for bad input.
        /// </summary>
        public byte[] GenerateInternetConsolidateLicensesRequest(string offeringCode,
                                                                 string sourceLicenseNumber,
                                                                 string targetLicenseNumber,
                                                                 out string contentType)
        {
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), offeringCode, sourceLicenseNumber, targetLicenseNumber);

                // A fresh manager per call, pointed at the stored manifest, so the checks always
                // read the manifest named at construction.
                EntitlementManager entitlementManager = new EntitlementManager { EntitlementManifestFileName = this.mManifestFileInfo.FullName };
                if ( !entitlementManager.InternalCheckLicenseNumber(sourceLicenseNumber) )
                {
                    throw new ArgumentException(@"Invalid license number", @"sourceLicenseNumber");
                }

                if ( !entitlementManager.InternalCheckLicenseNumber(targetLicenseNumber) )
                {
                    throw new ArgumentException(@"Invalid license number", @"targetLicenseNumber");
                }

                if ( !entitlementManager.InternalCheckOfferingCode(offeringCode) )
                {
                    throw new ArgumentException(@"Invalid offering code", @"offeringCode");
                }

                // The caller needs this content type so the returned bytes can be sent to the
                // gateway with a matching header.
                contentType = GatewayTransactionHelper.GetRequestContentType();

                // Generate the request.                
                byte[] request = new LicenseTransferTransaction(offeringCode, sourceLicenseNumber, targetLicenseNumber).GenerateInternetRequest();
                // The full request is decoded as UTF-8 and written at Info level, so the log holds
                // both license numbers.
                mLog.Info("Consolidate Licenses request: " + Encoding.UTF8.GetString(request));
                return request;
            }
            catch ( Exception ex )
            {
                mLog.Error(ex);
                // A bare throw keeps the original exception and stack trace, so callers still see
                // the ArgumentException from validation.
                throw;
            }          
        }

        /// <summary>
        /// Counterpart to GenerateInternetConsolidateLicensesRequest; no license numbers are
        /// checked here, because the transaction is built from the manifest and everything else
        /// comes from the response bytes.
        /// </summary>
        public void ApplyInternetConsolidateLicensesResponse(byte[] response)
        {
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), response);

                // Rejecting null first keeps the UTF-8 decode and the transaction from ever seeing
                // a null array.
                ErrorUtilities.ValidateArgumentsNotNull("response", response);
                
                mLog.Info("Consolidate Licenses response: " + Encoding.UTF8.GetString(response));

                LicenseTransferTransaction licenseTransferTransaction = new LicenseTransferTransaction(mManifestFileInfo);
                licenseTransferTransaction.ApplyInternetResponse(response);
            }
            catch ( Exception ex )
            {
                mLog.Error(ex);
                throw;
            }         
        }

        /// <summary>
        /// Same validation as the request generator, but the request is sent and its response
        /// applied without the caller handling bytes or content type.
        /// </summary>
        public void ConsolidateLicensesViaInternet(string offeringCode,
                                                   string sourceLicenseNumber,
                                                   string targetLicenseNumber,
                                                   IntPtr parentWindowHandle, 
                                                   string gatewayUrl,
                                                   out bool userCancelled)
        {
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), offeringCode, sourceLicenseNumber, targetLicenseNumber, parentWindowHandle, gatewayUrl);

                EntitlementManager entitlementManager = new EntitlementManager { EntitlementManifestFileName = this.mManifestFileInfo.FullName };
                if ( !entitlementManager.InternalCheckLicenseNumber(sourceLicenseNumber) )
                {
                    throw new ArgumentException(@"Invalid license number", @"sourceLicenseNumber");
                }

                if ( !entitlementManager.InternalCheckLicenseNumber(targetLicenseNumber) )
                {
                    throw new ArgumentException(@"Invalid license number", @"targetLicenseNumber");
                }

                if ( !entitlementManager.InternalCheckOfferingCode(offeringCode) )
                {
                    throw new ArgumentException(@"Invalid offering code", @"offeringCode");
                }

                userCancelled = false;

                LicenseTransferTransaction licenseTransferTransaction = new LicenseTransferTransaction(offeringCode, sourceLicenseNumber, targetLicenseNumber);
                // SendRequest sets userCancelled itself; the earlier assignment only gives it a
                // value before the send starts.
                byte[] response = GatewayTransactionHelper.SendRequest(licenseTransferTransaction.GenerateInternetRequest(), parentWindowHandle, gatewayUrl, out userCancelled);

                // A cancelled send returns normally with userCancelled true and no exception, and
                // the response is never applied.
                if ( userCancelled )
                {
                    mLog.Info("HTTP send cancelled by user");
                }
                else
                {
                    licenseTransferTransaction.ApplyInternetResponse(response);
                }                
            }
            catch ( Exception ex )
            {
                mLog.Error(ex);
                throw;
            }          
        }

        // network query APIs
        public byte[] GenerateInternetGetOfferingsForLicenseRequest(String licenseNumber, out String contentType)
        {
            // Only the license number is validated, since the query carries no offering code.
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), licenseNumber);

                EntitlementManager entitlementManager = new EntitlementManager() { EntitlementManifestFileName = this.mManifestFileInfo.FullName };
                if ( !entitlementManager.InternalCheckLicenseNumber(licenseNumber) )
                {
                    throw new ArgumentException(@"Invalid license number", @"licenseNumber");
                }

                contentType = GatewayTransactionHelper.GetRequestContentType();
                
                EntitlementQueryTransaction entitlementQueryTransaction = new EntitlementQueryTransaction(new EntitlementLicenseParam(licenseNumber, ""));
                byte[] request = entitlementQueryTransaction.GenerateInternetRequest();

                mLog.Info("Entitlement Query request: " + Encoding.UTF8.GetString(request));

                return request;
            }
            catch ( Exception ex )
            {
                mLog.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns an enumerator over the entitlements the server reports as enabled; the null
        /// initial value is never returned, because failures rethrow before the return.
        /// </summary>
        public IStringEnumerator ApplyInternetGetOfferingsForLicenseResponse(byte[] response)
        {
            IStringEnumerator offeringsStringEnum = null;
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), response);

                ErrorUtilities.ValidateArgumentsNotNull("response", response);

                mLog.Info("Entitlement Query response: " + Encoding.UTF8.GetString(response));
                EntitlementQueryTransaction entitlementQueryTransaction = new EntitlementQueryTransaction();
                entitlementQueryTransaction.ApplyInternetResponse(response);
                // Only enabled entitlements are exposed; other states in EntitlementStatesAtServer
                // are dropped.
                offeringsStringEnum = new StringEnumerator(entitlementQueryTransaction.EntitlementStatesAtServer.GetEnabledEntitlements());
            }
            catch ( Exception ex )
            {
                mLog.Error(ex);
                throw;
            }

            return offeringsStringEnum;
        }

        /// <summary>
        /// Combines the query generator and response applier with a gateway send in between.
        /// </summary>
        public IStringEnumerator GetOfferingsForLicenseViaInternet(string licenseNumber, IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled)
        {
            IStringEnumerator offeringsStringEnum = null;
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), licenseNumber, parentWindowHandle, gatewayUrl);

                EntitlementManager entitlementManager = new EntitlementManager() { EntitlementManifestFileName = this.mManifestFileInfo.FullName };
                if ( !entitlementManager.InternalCheckLicenseNumber(licenseNumber) )
                {
                    throw new ArgumentException(@"Invalid license number", @"licenseNumber");
                }

                userCancelled = false;
                
                EntitlementQueryTransaction entitlementQueryTransaction = new EntitlementQueryTransaction(new EntitlementLicenseParam(licenseNumber, ""));
                byte[] response = GatewayTransactionHelper.SendRequest(entitlementQueryTransaction.GenerateInternetRequest(), parentWindowHandle, gatewayUrl, out userCancelled);

                if ( userCancelled )
                {
                    mLog.Info("HTTP send cancelled by user");
                    // Cancellation yields an empty enumerator rather than null, so callers can
                    // iterate the result without checking userCancelled first.
                    offeringsStringEnum = new StringEnumerator(new string[0]);
                }
                else
                {
                    entitlementQueryTransaction.ApplyInternetResponse(response);
                    offeringsStringEnum = new StringEnumerator(entitlementQueryTransaction.EntitlementStatesAtServer.GetEnabledEntitlements());  
                }
            }
            catch ( Exception ex )
            {
                mLog.Error(ex);
                throw;
            }

            return offeringsStringEnum;
        }
    }
}
