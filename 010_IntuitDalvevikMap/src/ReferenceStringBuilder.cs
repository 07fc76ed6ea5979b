/*
 * Builds a fixed map from reference-string keys to values read from the ProductUrlConfiguration
 * settings through ConfigManager.GetString. Each setting name is "ReferenceStrings." followed by
 * the dictionary key, and string.Empty is passed as the default. A new dictionary is built on
 * every call, so callers can modify it freely. If a read fails, the exception is logged and the
 * dictionary comes back holding only the entries added before the failure, so callers should not
 * assume every key is present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.XPath;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Map
{
    [Localizable(false)]
    public class ReferenceStringBuilder
    {
        /* format of the dictionary
         * key  = "search string"
         * value= Value for all the keys*/

        public static Dictionary<string, string> GetListReferenceStringKeys()
        {
            // Declared outside the try, so the return below can hand back the partial result after
            // any caught failure.
            Dictionary<string, string> listReferences = new Dictionary<string, string>();
            try
            {
                string esigwRefStrFile = "ProductUrlConfiguration";
                // For example, "#APPSHORTNAME#" gets the value of
                // "ReferenceStrings.#APPSHORTNAME#". Add throws on a duplicate key, and the
                // SystemException handler would catch that.
                listReferences.Add("#APPSHORTNAME#", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.#APPSHORTNAME#",string.Empty));
                listReferences.Add("#LY4DIGIT#", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.#LY4DIGIT#",string.Empty));
                listReferences.Add("#CY4DIGIT#", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.#CY4DIGIT#",string.Empty));

                listReferences.Add("PayPhoneAuditDefense", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.PayPhoneAuditDefense",string.Empty));
                listReferences.Add("PayPhoneProductUpgrade", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.PayPhoneProductUpgrade",string.Empty));
                listReferences.Add("PayPhoneTrialVersion", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.PayPhoneTrialVersion",string.Empty));
                listReferences.Add("PayPhoneTrialVersionDiscount", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.PayPhoneTrialVersionDiscount",string.Empty));
                listReferences.Add("PayPhoneTrialVersionHBandBiz", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.PayPhoneTrialVersionHBandBiz",string.Empty));

                listReferences.Add("PayPhonePrep",ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.PayPhonePrep",string.Empty));
                listReferences.Add("PayPhoneState",ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.PayPhoneState",string.Empty));
                listReferences.Add("PayPhoneStateEFile", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.PayPhoneStateEFile",string.Empty));
                listReferences.Add("PayPhoneStateEFileAndAuditDefense", ConfigManager.GetString(esigwRefStrFile, "ReferenceStrings.PayPhoneStateEFileAndAuditDefense",string.Empty));
            }

            catch (XPathException e)
            {
                // XPathException is logged and the entries gathered so far are kept.
                Logger.Instance().Error(e);
            }
            catch (System.IO.FileNotFoundException e)
            {
                Logger.Instance().Error(e);
            }
            catch (SystemException e)
            {
                // Catches the remaining runtime failures. It must come last, because both earlier
                // exception types derive from SystemException and the compiler rejects a broader
                // handler placed ahead of them.
                Logger.Instance().Error(e);
            }

            return listReferences;
        }
    }
}
