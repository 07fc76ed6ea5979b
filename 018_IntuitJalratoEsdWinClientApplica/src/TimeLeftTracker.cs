/*
 * Estimates the seconds left to download and install one update package. The constructor derives a
 * download rate from the package's remaining bytes and its estimated download time. The caller
 * then keeps the download progress, install progress and rate current while reading TimeLeft. It
 * can pass a total time to SetPercentsOfTotal to get the download and install shares of that
 * total. Marking the tracker done makes both TimeLeft and the shares zero.
 */
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    internal class TimeLeftTracker
    {
        #region Constructors

        public TimeLeftTracker(UpdatePackage update)
        {
            mDownloadSize = update.ContentSizeInBytes;
            mDownloadProgress = update.PercentDownloadedContent;
            double estimatedDownloadtime = update.EstimatedDownloadTime.TotalSeconds;
            // If the estimate is zero or negative, mDownloadRate keeps its initial 56000.
            if (estimatedDownloadtime > 0) // Avoid divide by 0
            {
                // Example: 10,000,000 bytes at 40% gives 6,000,000 bytes left, and over 120 s that
                // is a rate of 50,000 bytes per second.
                double totalDownloadSizeLeft = ((double)mDownloadSize * (100 - mDownloadProgress)) / 100;
                mDownloadRate = totalDownloadSizeLeft / estimatedDownloadtime;
            }
            mEstimatedInstallTime = update.EstimatedInstallTime.TotalSeconds;
        }
        #endregion

        #region Public Members
        public int InstallProgress
        {
            get
            {
                return mInstallProgress;
            }
            set
            {
                mInstallProgress = value;
            }
        }

        public long DownloadSize
        {
            get
            {
                return mDownloadSize;
            }
        }

        public int DownloadProgress
        {
            get
            {
                return mDownloadProgress;
            }
            set
            {
                mDownloadProgress = value;
            }
        }

        public double DownloadRate
        {
            get
            {
                return mDownloadRate;
            }
            set
            {
                // A zero rate is ignored and the last nonzero rate is kept, because TimeLeft and
                // SetPercentsOfTotal divide by it.
                if (value != 0)
                {
                    mDownloadRate = value;
                }
            }
        }

        /// <summary>
        /// Example: 6,000,000 bytes left at 50,000 bytes/s is 120 s. An install estimated at 60 s
        /// and 25% done adds 45 s, for a total of 165 s.
        /// </summary>
        public double TimeLeft
        {
            get
            {
                if (mIsDone)
                {
                    return 0;
                }
                
                double totalDownloadSizeLeft = ((double)mDownloadSize * (100 - mDownloadProgress)) / 100;
                double downloadTimeLeft = totalDownloadSizeLeft / mDownloadRate;

                double installTimeLeft = mEstimatedInstallTime * (100 - mInstallProgress) / 100;
                
                return downloadTimeLeft + installTimeLeft;

            }
        }

        public double DownloadPercentOfTotal
        {
            get
            {
                return mDownloadPercentOfTotal;
            }
        }

        public double InstallPercentOfTotal
        {
            get
            {
                return mInstallPercentOfTotal;
            }
        }

        /// <summary>
        /// Repeats TimeLeft's two terms and divides each by the given total. With a total of 165 s,
        /// the example above gives about 72.7% download and 27.3% install. A larger total gives
        /// shares that sum to less than 100. Done or a zero total sets both to 0 and avoids
        /// dividing by zero.
        /// </summary>
        public void SetPercentsOfTotal(double totalTimeLeft)
        {
            if (mIsDone || totalTimeLeft == 0)
            {
                mDownloadPercentOfTotal = 0;
                mInstallPercentOfTotal = 0;
                return;
            }
            double totalDownloadSizeLeft = ((double)mDownloadSize * (100 - mDownloadProgress)) / 100;
            double downloadTimeLeft = totalDownloadSizeLeft / mDownloadRate;

            double installTimeLeft = mEstimatedInstallTime * (100 - mInstallProgress) / 100;

            mDownloadPercentOfTotal = (downloadTimeLeft / totalTimeLeft) * 100;
            mInstallPercentOfTotal = (installTimeLeft / totalTimeLeft) * 100;

        }

        public bool IsDone
        {
            get
            {
                return mIsDone;
            }
            // Only setting true clears WaitingForInstallerService; setting false leaves that flag
            // unchanged.
            set
            {
                mIsDone = value;

                if (mIsDone)
                {
                    WaitingForInstallerService = false;
                }
            }
        }

        public bool WaitingForInstallerService { get; set; }

        #endregion

        #region Private Variables

        /// <summary>
        /// In seconds, taken from the package's install estimate.
        /// </summary>
        double mEstimatedInstallTime = 0;
        int mInstallProgress = 0;

        long mDownloadSize = 0;
        int mDownloadProgress = 0;
        /// <summary>
        /// Measured in bytes per second, the same units as the rate computed in the constructor.
        /// </summary>
        double mDownloadRate = 56000;  // Arbitrary initial value.

        double mDownloadPercentOfTotal = 0;
        double mInstallPercentOfTotal = 0;
        bool mIsDone = false;

        #endregion
    }
}
