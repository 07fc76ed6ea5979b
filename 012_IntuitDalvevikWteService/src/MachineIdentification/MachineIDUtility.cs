/*
 * Computes a machine identifier once, when the static MACHINE_ID field is initialized, and logs
 * how it was obtained. The ID comes from the unique-system-ID generator, and an error code of 3 or
 * higher replaces it with the entitlement service's MachineId when that service resolves. In debug
 * assemblies a non-blank value in the WntaPreferences configuration overrides the final result,
 * though the generator still runs and logs.
 */
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.LoggerWindows;

namespace Intuit.Dalvevik.Wte.Service.MachineIdentification
{
    public class MachineIDUtility
    {
        const string PRODUCT_ACTIVATION_MACHINE_ID = "Intuit.Dalvevik.Wte.Service.Activation.MachineId";

		public const string LOGGER_TAG = "MachineIDUtility";

		public static readonly string MACHINE_ID = GetMachineId();

        private static string GetMachineId()
        {
			string overriddenMachineId = null;

			// Check for machine Id override in debug setting
			if(Map.Config.RuntimeMode.IsDebugAssembly())
				{
				Map.Base.Config.IBaseConfiguration configuration = Map.ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
				if (configuration != null)
					{
					overriddenMachineId = configuration.GetString(MachineIDUtility.PRODUCT_ACTIVATION_MACHINE_ID, null);
					}
				}

			int uniqueMachineIDErrorCode = 0;
			Service.CommonUtils.MachineIDInfo machineIDInfo = new Service.CommonUtils.MachineIDInfo();
			// This local shadows the static MACHINE_ID field; the error code and the BIOS and HDD
			// detail in machineIDInfo drive the branches below.
			string MACHINE_ID = Service.CommonUtils.CommonUtils.UniqueSystemIDGeneratorService.GetUniqueSystemID(machineIDInfo, out uniqueMachineIDErrorCode);
			
			if (uniqueMachineIDErrorCode >= 3)
			{
				// If the entitlement service is not registered, the generator's value is kept
				// despite the error.
				Service.Entitlement.IEntitlementService entitlement = Map.Factory.Ioc.TryResolve<Service.Entitlement.IEntitlementService>();
				if (entitlement != null)
				{
					MACHINE_ID = entitlement.MachineId;
				}
				
				LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "error while reading generating BIOS: " + machineIDInfo.errorBIOS);

				LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "error while reading generating HDD: " + machineIDInfo.errorHDD);

				LoggerUtil.CloudLoggingError(LOGGER_TAG, "Error on get unique MachineID. ErrorCode: " + uniqueMachineIDErrorCode);
			}
			else if (uniqueMachineIDErrorCode == 1)
			{
				LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "error while reading generating BIOS: " + machineIDInfo.errorBIOS);

				LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "Unable to get BIOS UUID while creating MachineID. ErrorCode: " + uniqueMachineIDErrorCode);
			}
			else if (uniqueMachineIDErrorCode == 2)
			{
				LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "Unable to get HDD Serial while creating MachineID. ErrorCode: " + uniqueMachineIDErrorCode);
				LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "error while reading generating HDD: " + machineIDInfo.errorHDD);
			}
			// These hashed values are logged for every error code, including 0.
			LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "hashed HDD Value is: " + machineIDInfo.hashedHDD);
			LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "hashed BIOS Value is: " + machineIDInfo.hashedBIOS);
			// A null, empty or whitespace override falls back to the generated ID; for example, an
			// override of "  " is ignored.
			string finalMachineID = string.IsNullOrWhiteSpace(overriddenMachineId) ? MACHINE_ID : overriddenMachineId;
			LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "MachineID for this machine is:" + finalMachineID);
			return finalMachineID;
        }
    }
}
