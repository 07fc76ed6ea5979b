namespace Intuit.Dalvevik.Wte.Service.Fuego.Services.DAS
{
    /// <summary>
    /// Provide services for loading and storing the DAS UE data field.
    /// </summary>
    public class DASUETaxReturnPersistentService
    {
        /// <summary>
        /// Backing field for the Instance property.
        /// </summary>
        private static DASUETaxReturnPersistentService _myInstance = null;

        /// <summary>
        /// Contain the EntityKey for the persistent file on disk.
        /// </summary>
        private string _myEntityKey = string.Empty;

        /// <summary>
        /// Contain the Data property.
        /// </summary>
        private string _myData = string.Empty;

        /// <summary>
        ///  Gets the current instance of the singleton.
        /// </summary>
        public static DASUETaxReturnPersistentService Instance 
        {
            get
            {
                // Lazy creation is not synchronised; the one instance is shared by the binary and
                // container services.
                return _myInstance ?? (_myInstance = new DASUETaxReturnPersistentService());
            }
        }

        /// <summary>
        /// Holds the DAS UE text shared by the binary and container services; empty means there is
        /// nothing to save.
        /// </summary>
        public string Data
        {
            get
            {
                return _myData;
            }

            set
            {
                _myData = value;
            }
        }

        /// <summary>
        /// Gets or sets the unique entity key.
        /// </summary>
        public string EntityKey
        {
            get
            {
                return _myEntityKey;
            }

            set
            {
                _myEntityKey = value;
            }
        }
    }
}
