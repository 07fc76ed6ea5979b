/*
 * Event data holding only the job id given to the constructor, exposed read-only as EsdJobId.
 */
using System;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class JobUpdatedEventArgs : EventArgs
    {
        private string mEsdJobId;

        public JobUpdatedEventArgs(string esdJobId)
        {
            mEsdJobId = esdJobId;
        }

        public string EsdJobId
        {
            get { return mEsdJobId; }
        }
    }
}
