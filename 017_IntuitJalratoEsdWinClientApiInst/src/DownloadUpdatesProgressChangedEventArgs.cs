using System;
using System.ComponentModel;

using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{

    /// <summary>
    /// Provides data for the DownloadProgressChanged event.
    /// </summary>
    public class DownloadUpdatesProgressChangedEventArgs : ProgressChangedEventArgs
    {
        #region Private Fields

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Estimated time remaining to complete the underlying asynchronous download operation; null if cannot be estimated.
        /// </summary>
        private TimeSpan? mEstimatedTimeRemaining;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <c>DownloadUpdatesProgressChangedEventArgs</c> class.
        /// </summary>
        /// <param name="progressPercentage">Percentage of the overall progress.</param>
        /// <param name="estimatedTimeRemaining">Estimated time remaining to complete the underlying asynchronous download operation; null if cannot be estimated.</param>
        /// <param name="userState">Object given by the caller that sends the notification.</param>
        internal DownloadUpdatesProgressChangedEventArgs(int progressPercentage, TimeSpan? estimatedTimeRemaining, object userState) : base(progressPercentage, userState)
        {
            // Null is kept as null, so the "cannot be estimated" case stays separate from a zero
            // remaining time.
            this.mEstimatedTimeRemaining = estimatedTimeRemaining;
        }

        #endregion

        #region Public API

        /// <summary>
        /// Estimated time remaining to complete the underlying asynchronous download operation; null if cannot be estimated.
        /// </summary>
        public TimeSpan? EstimatedTimeRemaining
        {
            get
            {
                return this.mEstimatedTimeRemaining;
            }
        }

        /// <summary>
        /// Displayable estimated time remaining to complete the underlying asynchronous download operation.
        /// </summary>
        public string DisplayableEstimatedTimeRemaining
        {
            get
            {
                try
                {
                    // Callers must check EstimatedTimeRemaining.HasValue first; an unknown
                    // estimate throws instead of giving a placeholder text.
                    if (!this.mEstimatedTimeRemaining.HasValue)
                    {
                        throw new InvalidOperationException("EstimatedTimeRemaining is unknown; only call this method if EstimatedTimeRemaining.HasValue returns true.");
                    }
                    return UpdateRetriever.GetDisplayableTimeSpan(this.mEstimatedTimeRemaining.Value);
                }
                catch (Exception e)
                {
                    // The logger's return value is rethrown, so every failure here, including the
                    // missing-estimate case, is logged before it reaches the caller.
                    throw sLogger.LogError(e);
                }
            }
        }

        #endregion

        #region Unused Members

        /// <summary>
        /// Unused member.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public new object UserState
        {
            // This hides the base UserState, so callers of this type always read null, even though
            // the constructor passed userState on to the base class.
            get
            {
                return null;
            }
        }

        #endregion

    }

}
