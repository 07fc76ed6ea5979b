using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Management;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System.Text.RegularExpressions;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;

namespace Intuit.Dalvevik.Wte.Service.DeviceId
{
    public class DeviceIdGenerator
    {
        #region private	members

        private const string MGMT_CLASSNAME_COMPUTERSYSTEMPRODUCT = "Win32_ComputerSystemProduct";
        private const string MGMT_CLASSNAME_PHYSICALMEDIA = "Win32_PhysicalMedia";
        private const string MGMT_CLASSNAME_DISKDRIVE = "Win32_DiskDrive";
        private const string PROPERTYNAME_UUID = "UUID";
        private const string PROPERTYNAME_SERIALNUMBER = "SerialNumber";
        private const string PROPERTYNAME_TAG = "Tag";
        private const string PROPERTYNAME_DEVICEID = "DeviceID";
        private const string PROPERTYVALUE_PHYSICALDRIVE0 = @"\\.\PHYSICALDRIVE0";
        private const string FAILURE_DEVICEID = "FAILUREFAILURE";
        private const string FAILED_STATUS = "FAILED";
        private const string SUCCESS_STATUS = "SUCCESS";

        #endregion

        #region internal members

        internal const string DEVICEID_FORMID = "FEFHDSUM";
        internal const string DEVICEID_FIELDID = "DVCID";

        #endregion

        #region internal properties

        /// <summary>
        /// This property returns if DeviceId is supported on TaxFlow
        /// </summary>        
        internal static bool IsDeviceIdSupported
        {
            get
            {
                var wntaConfiguration = (IBaseImmutableConfiguration)ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                var configSettingName = "Intuit.Dalvevik.Wte.Service.DeviceId.IsDeviceIdSupported";
                return wntaConfiguration.GetBoolean(configSettingName, false);
            }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// This method saves DeviceId on TaxFlow
        /// </summary>        
        internal static void SaveDeviceId()
        {
            if (IsDeviceIdSupported)
            {
                // TryResolve can return null, and this line then throws on the call below.
                ITaxDataModelService taxFlowDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                string deviceId = GenerateDeviceId();
                // The identifier is written to the summary form field at index 0, so any value
                // already there is replaced.
                taxFlowDataModelService.SetFormFieldValue(DEVICEID_FORMID, DEVICEID_FIELDID, 0, deviceId);
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// This method generates DeviceId from UUID and SerialNumber
        /// </summary> 
        /// <returns></returns>
        public static string GenerateDeviceId()
        {
            // UUID comes first and serial number second; swapping the order changes the hash and
            // thus the stored identifier.
            string uuid = GetUUID();
            string serialNumber = GetSerialNumber();
            return ComputeDeviceId(uuid + serialNumber);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Calculates DEVICEID the SHA1 hash value of computerinformation
        /// </summary>
        /// <param name="identity"></param>
        /// <returns></returns>
        internal static string ComputeDeviceId(string identity)
        {
            // Matches an identity built only of '0' and '-' characters, as in an all-zero UUID
            // with an empty serial number.
            Regex regex = new Regex(@"^[0-]+$");

            // Both failure branches hash the same fixed string, so every machine without usable
            // data gets one shared identifier instead of an empty one.
            if (string.IsNullOrEmpty(identity))
            {
                identity = FAILURE_DEVICEID;
                SendDeviceIdStatusMetrics(FAILED_STATUS, "No Serial and UUID Data");
            }
            else if (regex.IsMatch(identity))
            {
                identity = FAILURE_DEVICEID;
                SendDeviceIdStatusMetrics(FAILED_STATUS, "No Serial but UUID data with only 0");
            }
            else
            {
                SendDeviceIdStatusMetrics(SUCCESS_STATUS, "Successfully generated UUID and Serial Number");
            }

            // Convert the input string to a byte array and compute the SHA1 hash
            byte[] data = System.Text.Encoding.UTF8.GetBytes(identity);
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] hash = sha1.ComputeHash(data);

            string deviceId = string.Empty;

            // Convert each hashbyte to hex and lowercase
            foreach (byte b in hash)
            {
                // "X" drops leading zeros, so a byte of 0x0A gives "A"; padding restores "0a" and
                // keeps each byte two characters.
                string hexValue = b.ToString("X");
                hexValue = hexValue.PadLeft(2, '0').ToLower();
                // SHA-1 yields 20 bytes, so the result is always 40 lowercase hex characters.
                deviceId += hexValue;
            }

            return deviceId;
        }

        private static void SendDeviceIdStatusMetrics(string status, string description)
        {
            EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null,
                new MetricsAggregatorEventArgs("DeviceIdGeneration",
                    new Dictionary<string, string>
                    {
                        ["UUIDAndSerialNumberGenerationStatus"] = status,
                        ["Description"] = description
                    }));
        }

        /// <summary>
        /// Gets the UUID which is unique to machine
        /// </summary>
        internal static string GetUUID()
        {
            string UUID = QueryCIM(MGMT_CLASSNAME_COMPUTERSYSTEMPRODUCT, PROPERTYNAME_UUID).ToString();
            // QueryCIM returns an empty string on failure or no match, so the result is empty here
            // rather than null.
            return !string.IsNullOrEmpty(UUID) ? UUID.Trim() : string.Empty;
        }

        /// <summary>
        /// This method returns Serial Number
        /// </summary>
        internal static string GetSerialNumber()
        {
            // Treats the minor version as one decimal digit, so 5.1 gives 5.1 and 6.0 gives 6.0.
            double osVersion = Environment.OSVersion.Version.Major + (Environment.OSVersion.Version.Minor * .1);
            string serialNumber = string.Empty;

            // At 5.1 and below the serial comes from Win32_PhysicalMedia matched by Tag; newer
            // systems use Win32_DiskDrive matched by DeviceID.
            if (osVersion <= 5.1) //this value is for Windows XP. If OS version is Windows XP then use another method to get serial number
            {
                serialNumber = QueryCIM(MGMT_CLASSNAME_PHYSICALMEDIA, PROPERTYNAME_SERIALNUMBER,
                          PROPERTYNAME_TAG, PROPERTYVALUE_PHYSICALDRIVE0).ToString();
            }
            else
            {
                serialNumber = QueryCIM(MGMT_CLASSNAME_DISKDRIVE, PROPERTYNAME_SERIALNUMBER,
                          PROPERTYNAME_DEVICEID, PROPERTYVALUE_PHYSICALDRIVE0).ToString();
            }

            // Surrounding whitespace in the serial would otherwise change the hash for the same
            // disk.
            serialNumber = serialNumber.Trim();
            return serialNumber;
        }

        /// <summary>
        /// This method queries the system with queryParam to get information like UUID, Serial Number
        /// </summary>
        /// <param name="managementClassPath"></param>
        /// <param name="propertyName"></param>
        /// <param name="searchByPropertyName"></param>
        /// <param name="searchByPropertyValue"></param>
        /// <returns></returns>
        private static string QueryCIM(string managementClassPath, string propertyName, string searchByPropertyName = "", string searchByPropertyValue = "")
        {
            // Stays empty when no instance matches or the query throws, and callers read that as
            // missing data.
            string propertyValue = string.Empty;
            try
            {
                ManagementClass mangClass = new ManagementClass(managementClassPath);
                ManagementObjectCollection mangObjCollection = mangClass.GetInstances();
                foreach (ManagementObject mangObj in mangObjCollection)
                {
                    //Search condition to consider Property for which we expect client to provide a value
                    if (!string.IsNullOrEmpty(searchByPropertyName) || !string.IsNullOrEmpty(searchByPropertyValue))
                    {
                        if (mangObj.Properties[searchByPropertyName] != null && mangObj.Properties[searchByPropertyName].Value != null)
                        {
                            if (searchByPropertyValue == mangObj.Properties[searchByPropertyName].Value.ToString()) //Value must be not NULL
                            {
                                //Fetch the expected property value 
                                if (mangObj.Properties[propertyName] != null && mangObj.Properties[propertyName].Value != null)
                                {
                                    propertyValue = mangObj.Properties[propertyName].Value.ToString();
                                    break;
                                }
                            }
                        }
                    }
                    //Behavior : If the searchByPropertyName and searchByPropertyValue has not been set then return 
                    //           the First value of the property
                    else if (mangObj.Properties[propertyName] != null && mangObj.Properties[propertyName].Value != null)
                    {
                        propertyValue = mangObj.Properties[propertyName].Value.ToString();
                        break;
                    }
                }

            }
            catch (Exception e)
            {
                // Errors are logged and swallowed so that a failed WMI query leads to the failure
                // identifier and not an exception.
                Logger.Instance().Error("Intuit.Dalvevik.Wte.Service.DeviceId.DeviceId.DeviceIdGenerator.QueryCIM - " + "Exception while trying to query WMI / CIM class", e);
            }

            return propertyValue;
        }

        #endregion
    }
}
