/*
 * Lets the interview service load and save its UE data as a string kept in the static
 * InterviewServiceManager.FuegoUeData property, so a load returns whatever the last save stored
 * within this process. Errors are logged with the manager's tag and rethrown.
 */
using Intuit.Dalvevik.Wte.Service.Fuego.Services;
using com.intuit.sok.client.tke;
using System;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Newtonsoft.Json;
using Intuit.Dalvevik.Wte.Bridge.Interface;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Callbacks
{
    public class UeDataClientCallback : InterviewServiceUeDataClient
    {
        public override string loadUeData()
        {
            try {
                // Returns null if nothing has been saved yet.
                return InterviewServiceManager.FuegoUeData;
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(InterviewServiceManager.LOGGER_TAG, "UeDataClientCallback: LoadUeData failed" + ex);
                throw;
            }
        }

        public override void saveUeData(string str)
        {
            try {
                // Replaces any previous value and keeps it only in process memory.
                InterviewServiceManager.FuegoUeData = str;
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(InterviewServiceManager.LOGGER_TAG, "UeDataClientCallback: SaveUeData failed" + ex);
                throw;
            }
        }
    }
}
