/*
 * Gives Entity Framework access to the ClientProfile and RegisteredApplicationConfiguration entity
 * sets of the MetrixClientProfileEntities container. Callers read through lazily built queries and
 * queue new rows through the AddTo methods.
 */
using System.Data.Objects;
using System.Data.EntityClient;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    public class MetrixClientProfileEntities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// Resolves the connection string by the name MetrixClientProfileEntities from the
        /// application configuration file.
        /// </summary>
        public MetrixClientProfileEntities()
            : base("name=MetrixClientProfileEntities", "MetrixClientProfileEntities")
        {
    
        }
    
        public MetrixClientProfileEntities(string connectionString)
            : base(connectionString, "MetrixClientProfileEntities")
        {
    
        }
    
        public MetrixClientProfileEntities(EntityConnection connection)
            : base(connection, "MetrixClientProfileEntities")
        {
    
        }

        #endregion

        #region ObjectSet Properties
        /// <summary>
        /// Each field stays null until its property is first read, then holds that query for the
        /// life of the context.
        /// </summary>
        ObjectQuery<ClientProfile> _ClientProfile;
        ObjectQuery<RegisteredApplicationConfiguration> _RegisteredApplicationConfiguration;

        internal ObjectQuery<ClientProfile> ClientProfile
        {
            get
            {
                if ((_ClientProfile == null))
                {
                    // The bracketed Entity SQL name must match the entity set name in the model.
                    _ClientProfile = base.CreateQuery<ClientProfile>("[ClientProfile]");
                }
                return _ClientProfile;
            }
        }

        internal ObjectQuery<RegisteredApplicationConfiguration> RegisteredApplicationConfiguration
        {
            get
            {
                if ((_RegisteredApplicationConfiguration == null))
                {
                    _RegisteredApplicationConfiguration = base.CreateQuery<RegisteredApplicationConfiguration>("[RegisteredApplicationConfiguration]");
                }
                return _RegisteredApplicationConfiguration;
            }
        }

        #endregion

        #region Methods
    
        internal void AddToClientProfile(ClientProfile clientProfile)
        {
            // Marks the object as Added; no row is inserted until SaveChanges runs on this
            // context.
            base.AddObject("ClientProfile", clientProfile);
        }
    
        internal void AddToRegisteredApplicationConfiguration(RegisteredApplicationConfiguration registeredApplicationConfiguration)
        {
            base.AddObject("RegisteredApplicationConfiguration", registeredApplicationConfiguration);
        }

        #endregion

    }
}
