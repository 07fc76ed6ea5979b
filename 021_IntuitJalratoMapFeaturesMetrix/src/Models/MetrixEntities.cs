using System.Data.EntityClient;
using System.Data.Objects;

namespace Intuit.Jalrato.Map.Features.Metrix.Models
{
    public partial class MetrixEntities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// Initializes a new MetrixEntities object using the connection string found in the 'MetrixEntities' section of the application configuration file.
        /// </summary>
        public MetrixEntities()
            : base("name=MetrixEntities", "MetrixEntities")
        {
            // Lazy loading is switched on before OnContextCreated runs, so a partial
            // implementation of the hook can still turn it off. Every constructor follows the same
            // order, so the setting does not depend on which constructor is used.
            this.ContextOptions.LazyLoadingEnabled = true;
            // OnContextCreated is a partial method. If no implementation exists, this call is
            // removed and does nothing.
            OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new MetrixEntities object.
        /// </summary>
        public MetrixEntities(string connectionString)
            : base(connectionString, "MetrixEntities")
        {
            // The connection string passed in is used as given, and the container name is fixed to
            // "MetrixEntities". Any metadata in the string must define that container.
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new MetrixEntities object.
        /// </summary>
        public MetrixEntities(EntityConnection connection)
            : base(connection, "MetrixEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        partial void OnContextCreated();
    
        #endregion
        #region ObjectSet Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<MetrixClientConfiguration> MetrixClientConfigurations
        {
            get
            {
                // The object set is created on first access and then reused for the lifetime of
                // the context. There is no locking, so first access from two threads can create
                // two instances.
                if ((_MetrixClientConfigurations == null))
                {
                    // The string must match the entity set name in the model's container. A
                    // mismatch fails here at runtime, not at build time.
                    _MetrixClientConfigurations = base.CreateObjectSet<MetrixClientConfiguration>("MetrixClientConfigurations");
                }
                return _MetrixClientConfigurations;
            }
        }
        private ObjectSet<MetrixClientConfiguration> _MetrixClientConfigurations;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<QueueItem> QueueItems
        {
            get
            {
                if ((_QueueItems == null))
                {
                    // The same rule applies here: the name "QueueItems" must match the model's
                    // entity set and the one used by AddToQueueItems.
                    _QueueItems = base.CreateObjectSet<QueueItem>("QueueItems");
                }
                return _QueueItems;
            }
        }
        private ObjectSet<QueueItem> _QueueItems;

        #endregion
        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the MetrixClientConfigurations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToMetrixClientConfigurations(MetrixClientConfiguration metrixClientConfiguration)
        {
            // The set name passed here must equal the one used for the object set above. Adding an
            // object that is already attached to another context throws.
            base.AddObject("MetrixClientConfigurations", metrixClientConfiguration);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the QueueItems EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToQueueItems(QueueItem queueItem)
        {
            base.AddObject("QueueItems", queueItem);
        }

        #endregion
    }
}
