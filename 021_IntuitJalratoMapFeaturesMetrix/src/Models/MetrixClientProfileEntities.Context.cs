namespace Intuit.Jalrato.Map.Features.Metrix.Models
{
    using System.Data.EntityClient;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;

    /// <summary>
    /// Entity Framework context for the client profile store. The container name passed to each
    /// base constructor must match the model's entity container. CurrentMetrixEventSource expects
    /// ClientProfiles to hold exactly one row.
    /// </summary>
    public class MetrixClientProfileEntities : ObjectContext
    {
        #region Constructors
        /// <summary>
        /// Initializes a new MetrixClientProfileEntities object using the connection string found in the 'MetrixClientProfileEntities' section of the application configuration file.
        /// </summary>
        public MetrixClientProfileEntities()
            : base("name=MetrixClientProfileEntities", "MetrixClientProfileEntities")
        {
            // Set in each constructor so navigation properties load on first access, whichever
            // constructor is used.
            ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Initialize a new MetrixClientProfileEntities object.
        /// </summary>
        /// <param name="connectionString"></param>
        public MetrixClientProfileEntities(string connectionString)
            : base(connectionString, "MetrixClientProfileEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Initialize a new MetrixClientProfileEntities object.
        /// </summary>
        /// <param name="connection"></param>
        public MetrixClientProfileEntities(EntityConnection connection)
            : base(connection, "MetrixClientProfileEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }
        #endregion

        #region ObjectSet Properties
        /// <summary>
        /// There are no comments for ClientProfiles in the schema.
        /// </summary>
        public ObjectSet<ClientProfile> ClientProfiles
        {
            get
            {
                // The ObjectSet is created once per context instance and reused afterwards.
                if ((_ClientProfiles == null))
                {
                    _ClientProfiles = CreateObjectSet<ClientProfile>("ClientProfiles");
                }
                return _ClientProfiles;
            }
        }
        private ObjectSet<ClientProfile> _ClientProfiles;
    
        /// <summary>
        /// There are no comments for RegisteredApplicationConfigurations in the schema.
        /// </summary>
        public ObjectSet<RegisteredApplicationConfiguration> RegisteredApplicationConfigurations
        {
            get
            {
                if ((_RegisteredApplicationConfigurations == null))
                {
                    _RegisteredApplicationConfigurations = CreateObjectSet<RegisteredApplicationConfiguration>("RegisteredApplicationConfigurations");
                }
                return _RegisteredApplicationConfigurations;
            }
        }
        private ObjectSet<RegisteredApplicationConfiguration> _RegisteredApplicationConfigurations;
        #endregion

        #region AddTo Methods
        #region AddToClientProfiles
        /// <summary>
        /// Deprecated Method for adding a new object to the ClientProfiles EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToClientProfiles(ClientProfile clientProfile)
        {
            // Marks the object as Added. Nothing is written until SaveChanges.
            base.AddObject("ClientProfiles", clientProfile);
        }
        #endregion
        #region AddToRegisteredApplicationConfigurations
        /// <summary>
        /// Deprecated Method for adding a new object to the RegisteredApplicationConfigurations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToRegisteredApplicationConfigurations(RegisteredApplicationConfiguration registeredApplicationConfiguration)
        {
            // Same as AddToClientProfiles: the object is only marked Added until SaveChanges.
            base.AddObject("RegisteredApplicationConfigurations", registeredApplicationConfiguration);
        }
        #endregion
        #endregion
    }
}
