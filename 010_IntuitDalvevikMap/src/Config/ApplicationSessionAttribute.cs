using Intuit.Dalvevik.Map.Interface;

namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// Singleton class to store application session specific values
    /// 
    /// This class holds values that are unique for a specifif application session.
    ///     One example is to check if the application is being launched for the first time and/or if
    ///     application is already installed but a new version is being installed (i.e. update scenario).
    /// </summary>
    public class ApplicationSessionAttribute : IApplicationSessionAttribute
    {
        /// <summary>
        /// Created on first access to Instance, without locking.
        /// </summary>
        private static ApplicationSessionAttribute _instance = null;
        /// <summary>
        /// Both flags start false and stay false until launch code sets them. They hold only for
        /// the life of this process and are never persisted.
        /// </summary>
        private bool isFirstLaunchAfterInstallation = false;
        private bool isLaunchedAfterUpdate = false;

        #region Constructor (Private as its singleton static class)
        /// <summary>
        /// Private constructor as its singleton static class.
        /// </summary>
        private ApplicationSessionAttribute()
        {
        }
        #endregion

        #region Instance
        /// <summary>
        /// Get the unique instance of the application config values.
        /// Use this method to get access to the singleton public/protected methods and properties.
        /// </summary>        
        public static ApplicationSessionAttribute Instance
        {
            get
            {
                // Every caller shares this one instance, so a flag set anywhere is visible to all
                // readers.
                if (_instance == null)
                {
                    _instance = new ApplicationSessionAttribute();
                }
                return _instance;
            }
        }
        #endregion

        #region IsFirstLaunchAfterInstallation

        /// <summary>
        /// Property acts as a flag to check if the application is being launched for the first time.
        /// </summary>
        public bool IsFirstLaunchAfterInstallation
        {
            get {return isFirstLaunchAfterInstallation; }
            set { isFirstLaunchAfterInstallation = value; }
        }
        #endregion // IsFirstLaunchAfterInstallation

        #region IsLaunchedAfterUpdate

        /// <summary>
        /// Property acts as a flag to check if the application has been updated to a new version.
        /// </summary>
        public bool IsLaunchedAfterUpdate
        {
            get { return isLaunchedAfterUpdate; }
            set { isLaunchedAfterUpdate = value; }
        }
        #endregion // IsLaunchedAfterUpdate
    }
}
