/*
 * Public entry point for building, sending and checking generic gateway messages. Building a
 * request checks its arguments, takes the content type from GatewayTransactionHelper and has the
 * shared GenericTransaction produce the request bytes. Checking a response logs it as UTF-8 text
 * and hands it to the same GenericTransaction. SendGenericGatewayRequestViaInternet chains both
 * steps around GatewayTransactionHelper.SendRequest. Every public method logs its call; on failure
 * it logs the exception and rethrows it unchanged.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.WinInet;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Gateway
{
    [ClassInterface( ClassInterfaceType.None )]
    [ComVisible( false )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public class GatewayManager : IGatewayManager
    {
        /// <summary>
        /// Created once per manager and used by both request generation and response validation.
        /// </summary>
        private GenericTransaction mGenericTransaction;
        private static readonly ILog mLog = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
        internal GatewayManager()
        {
            mGenericTransaction = new GenericTransaction();
        }

        public byte[] GenerateGenericGatewayRequest( string requestXml, string xmlRequestElementName, string idToSign, out string contentType )
        {
            try
            {
                // Logs a fixed label in place of the request XML itself.
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), new object[]{"requestXml sent",xmlRequestElementName, idToSign });

                // Arguments are passed as name/value pairs so that a failing check can name the
                // argument.
                ErrorUtilities.ValidateArgumentsNotNull(new object[]{
                    "requestXml",requestXml,
                    "xmlRequestElementName",xmlRequestElementName,
                    "idToSign",idToSign
                });
                contentType = GatewayTransactionHelper.GetRequestContentType();
                byte[] dataToSend = mGenericTransaction.GenerateInternetRequest( requestXml, xmlRequestElementName, idToSign );
                mLog.Info( "Generic Gateway request: sent successfully" );
                return dataToSend;
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        public string ValidateGenericGatewayResponse( byte[] response, string xmlResponseElementName )
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), new object[] { response, xmlResponseElementName });
                ErrorUtilities.ValidateArgumentsNotNull(new object[]{
                    "response",response,
                    "xmlResponseElementName",xmlResponseElementName,
                });
                // The whole response is decoded as UTF-8 only for the log; the raw bytes go on to
                // validation.
                mLog.Info( "Generic Gateway response: " + Encoding.UTF8.GetString( response ));
                return mGenericTransaction.ValidateInternetResponse( response, xmlResponseElementName );
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }
        }

        public string SendGenericGatewayRequestViaInternet( string requestXml, string xmlRequestElementName,
            string idToSign, IntPtr parentWindowHandle, string gatewayUrl, string xmlResponseElementName, out bool userCancelled )
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), new object[]{requestXml, xmlRequestElementName, idToSign, parentWindowHandle, gatewayUrl, xmlResponseElementName});
                // Uses string-argument validation on all five strings rather than the null check
                // the other two methods use; the window handle is not checked.
                ErrorUtilities.ValidateStringArguments(new string[]{
                    "requestXml",requestXml,
                    "xmlRequestElementName",xmlRequestElementName,
                    "idToSign",idToSign,
                    "gatewayUrl",gatewayUrl,
                    "xmlResponseElementName",xmlResponseElementName
                });
                userCancelled = false;
                string contentType;
                byte[] dataToSend = GenerateGenericGatewayRequest( requestXml, xmlRequestElementName, idToSign, out contentType );
                byte[] responsePayload = GatewayTransactionHelper.SendRequest( dataToSend, parentWindowHandle, gatewayUrl, out userCancelled );
                // A cancelled send returns an empty string without validating anything, so callers
                // must check userCancelled to tell it apart from a real result.
                if ( userCancelled )
                {
                    mLog.Info( "HTTP send canceled by user");
                    return string.Empty;
                }                
                return ValidateGenericGatewayResponse( responsePayload, xmlResponseElementName );
            }
            catch( Exception ex )
            {
                // An error thrown inside the nested generate or validate call is logged there and
                // again here.
                mLog.Error( ex );
                throw;
            }
        }
    }
}
