/*
 * Holds the shared strings for financial import: log and error messages, OFX node names that hold
 * user-sensitive or encrypted data, OFX request tag names for each tax form message set, and
 * header names and values for IDPS calls. Apart from the const messages, these are static fields
 * that are not readonly, so code can reassign them at runtime.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    internal class ImportConstant
    {
        /// <summary>
        /// The const message strings below are written to logs when a transport key or IDPS step
        /// fails or succeeds.
        /// </summary>
        internal const string IDPSErrorResponse = "Exception in converting import call to secure import call. Internal server error.";
        internal const string EndpointNameForTransportKey = "Endpoint.Financial.TransportKey";
        internal const string ErrorEmptyRepsonseForTransportKey = "Empty response for TransportKey call.";
        internal const string ErrorEmptyWebResponse = "Web Response dependency not resolved.";
        internal const string ErrorEmptyEndpointForTransportKey = "Endpoint for TransportKey is null.";
        internal const string ErrorEmptyBearerToken = "Empty or null bearer token.";
        internal const string ErrorEmptyOFX = "Empty ofx for IDPS call.";

        internal const string SuccessTransportKeyCall = "Get Transport Key - IDPS success.";
        internal const string SuccessTransportKeyEncryption = "Transport Key Encryption success.";
        internal const string SuccessSecureOFXTransformation = "Secure OFX Transformation success.";
        internal const string ImportCallResponseRecevied = "FI Import response received.";
        internal const string SuccessImportCall = "FI Import success.";

        /// <summary>
        /// OFX element names that carry credentials or identifiers. Unlike the single tag constants
        /// further down, this list also includes PASSWORD and USERCRED3. It is a mutable List, so
        /// changes made at runtime are seen by every user of it.
        /// </summary>
        internal static List<string> ofxUserSensitiveNodeNameList = new List<string>()
        {"USERID",
              "USERPASS",
              "PASSWORD",
              "SSN",
              "ACCTNUM",
              "RECID",
              "USERCRED1",
              "USERCRED2","USERCRED3"
        };
        /// <summary>
        /// Keyword used to detect an employer identification number.
        /// </summary>
        internal static string EINKeyWord = "ein";

        internal static string OFXMappingTargetUSERID = "USERID";
        internal static string OFXMappingTargetPASSWORD = "PASSWORD";
        internal static string OFXMappingTargetSSN = "SSN";
        internal static string OFXMappingTargetACCTNUM = "ACCTNUM";

        internal static string OFXMappingTargetRECID = "RECID";

        /// <summary>
        /// Prefix that marks OFX node names holding encrypted content; the value and certificate
        /// version are read from the child node names below.
        /// </summary>
        internal static string ofxEncrytionNodeStartWith = "ENCRYPTED";

        internal static string ofxEncrytionValueNodeName = "VALUE";

        internal static string ofxEncrytionCertificateNodeName = "CERTIFICATEVERSION";

        //Import specification node names for authentication node
        internal static string SIGNONMSGSRQV1TagInOFXRequest = "SIGNONMSGSRQV1";
        internal static string SONRQTagInOFXRequest = "SONRQ";

        //Import specification node names for body node
        internal static string TAX1099MSGSRQV1TagInOFXRequest = "TAX1099MSGSRQV1";
        internal static string TAX1099TRNRQTagInOFXRequest = "TAX1099TRNRQ";
        internal static string TAX1099RQTagInOFXRequest = "TAX1099RQ";

        internal static string TAX1095MSGSRQV1TagInOFXRequest = "TAX1095MSGSRQV1";
        internal static string TAX1095TRNRQTagInOFXRequest = "TAX1095TRNRQ";
        internal static string TAX1095RQTagInOFXRequest = "TAX1095RQ";

        internal static string TAXW2MSGSRQV1TagInOFXRequest = "TAXW2MSGSRQV1";
        internal static string TAXW2TRNRQTagInOFXRequest = "TAXW2TRNRQ";
        internal static string TAXW2RQTagInOFXRequest = "TAXW2RQ";

        internal static string TAX1098MSGSRQV1TagInOFXRequest = "TAX1098MSGSRQV1";
        internal static string TAX1098TRNRQTagInOFXRequest = "TAX1098TRNRQ";
        internal static string TAX1098RQTagInOFXRequest = " TAX1098RQ";

        internal static string USERIDTagInOFXRequest = "USERID";
        internal static string USERPASSTagInOFXRequest = "USERPASS";
        internal static string USERCRED1TagInOFXRequest = "USERCRED1";
        internal static string USERCRED2TagInOFXRequest = "USERCRED2";
        internal static string ACCTNUMTagInOFXRequest = "ACCTNUM";
        internal static string RECIDTagInOFXRequest = "RECID";
        internal static string SSNTagInOFXRequest = "SSN";

        internal static string VALUETagInOFXRequest = "VALUE";
        internal static string CERTIFICATEVERSIONTagInOFXRequest = "CERTIFICATEVERSION";

        //These are some header values which are needed for IDPS Call
        internal static string idpsUserAgent = "Windows";
        /// <summary>
        /// Header names are paired with a matching Value constant where one is fixed here;
        /// originating IP, offering id and app id have only a name and take their value per call.
        /// </summary>
        internal static string idpsHeaderAccept = "*/*";
        internal static string idpsCustomHeaderAuthorization = "authorization";
        /// <summary>
        /// Authorization scheme word placed before the token in the authorization header.
        /// </summary>
        internal static string idpsCustomHeaderAuthorizationType = "bearer";
        internal static string idpsCustomHeaderCacheControl = "Cache-Control";
        internal static string idpsCustomHeaderCacheControlValue = "no-cache";
        internal static string idpsCustomHeaderCountry = "intuit_country";
        internal static string idpsCustomHeaderCountryValue = "us";
        internal static string idpsCustomHeaderLocale = "intuit_locale";
        internal static string idpsCustomHeaderLocaleValue = "en-us";
        internal static string idpsCustomHeaderDomain = "intuit_iddomain";
        internal static string idpsCustomHeaderDomainValue = "global";
        internal static string idpsCustomHeaderOriginatingIP = "intuit_originatingip";
        internal static string idpsCustomHeaderOfferingId = "intuit_offeringid";
        internal static string idpsCustomHeaderAppId = "intuit_appid";

        /// <summary>
        /// Logged when getting the IDPS transport key or encrypting user data through IDPS throws.
        /// </summary>
        internal static string ErrorInIDPSCall = "Exception in getting IDPS Transport key.";
        internal static string LoggerErrorforIDPSEncryption = "IDPSUtility::GetIDPSEncryption - Exception in encrypting user data via IDPS inputs.";

    }
}
