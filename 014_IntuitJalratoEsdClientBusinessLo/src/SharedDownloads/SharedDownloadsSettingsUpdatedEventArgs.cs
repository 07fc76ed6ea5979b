/*
 * Event data holding the application id passed to the constructor; it cannot change afterwards,
 * since ApplicationId has only a getter.
 */
using System;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class SharedDownloadsSettingsUpdatedEventArgs : EventArgs
    {
        private string mApplicationId;

        public SharedDownloadsSettingsUpdatedEventArgs(string applicationId)
        {
            mApplicationId = applicationId;
        }

        public string ApplicationId
        {
            get { return mApplicationId; }
        }
    }
}
