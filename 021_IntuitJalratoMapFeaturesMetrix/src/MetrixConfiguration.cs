using System;
using System.Linq;
using Intuit.Jalrato.Map.Features.Metrix.EntityUtilities;
using System.IO;
using System.Reflection;
using System.Data.Common;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    /// <summary>
    /// Holds the hosted-database table and field ids, the service hosts, the queue limits and the
    /// local data folders used by the upload, set once per environment in the constructor.
    /// </summary>
    public class MetrixConfiguration
    {
        #region Singleton
        internal enum MetrixEnvironment { Production, Test };
        /// <summary>
        /// Built when the type is first used, so the assembly resolver and the data folders are set
        /// up before any other member is read. Other classes, such as the trace source, read their
        /// paths from this instance.
        /// </summary>
        internal static MetrixConfiguration Current = new MetrixConfiguration (MetrixEnvironment.Production);
        #endregion

        /// <summary>
        /// Static and shared by every configuration instance. Null means no application
        /// configuration id has been set yet.
        /// </summary>
        public static int? CurrentApplicationConfigurationId { get; set; }

        internal MetrixConfiguration(MetrixEnvironment environment)
        {
            // Each environment sets every property, so a new property must be assigned in both
            // initializers. Otherwise it keeps its default in one of the environments.
            switch (environment)
            {
                case MetrixEnvironment.Production:
                    this.InitializeProductionEnvironmentConfiguration();
                    break;
                case MetrixEnvironment.Test:
                    this.InitializeTestEnvironmentConfiguration();
                    break;
                default:
                    throw new NotSupportedException("Environment not supported");
            }
        }

        /**
         * Hack to work around issues with SQL CE installation not 
         * adding the assemblies to the GAC correctly. Paths
         * to required DLLs are hardcoded below.
         */
        private void RegisterSqlServerCompactEditionAssemblyResolver()
        {
            // Each configuration instance adds another handler to the AppDomain. Handlers are
            // never removed.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler( CurrentDomain_AssemblyResolve );
        }
        private Assembly CurrentDomain_AssemblyResolve( object sender, ResolveEventArgs args )
        {
            // Only an exact match on the full name, including version and public key token, is
            // answered. A different version of the assembly falls through to null.
            if ( args.Name == "System.Data.SqlServerCe.Entity, Version=4.0.0.1, Culture=neutral, PublicKeyToken=89845dcd8080cc91" )
            {
                string path = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonProgramFiles) + @"\Intuit\Database Providers\SQL Server Compact Edition 4.0\", "System.Data.SqlServerCe.Entity.dll" );
                return Assembly.LoadFile( path );
            }
            else if ( args.Name == "System.Data.SqlServerCe, Version=4.0.0.1, Culture=neutral, PublicKeyToken=89845dcd8080cc91" )
            {
                string path = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonProgramFiles ) + @"\Intuit\Database Providers\SQL Server Compact Edition 4.0\", "System.Data.SqlServerCe.dll" );
                return Assembly.LoadFile( path );
            }

            // Returning null leaves the request to any other handler, or lets the load fail as it
            // would without this resolver.
            return null;
        }

        /** this probably can't be an HKLM entry any longer. Registry must:
         *   * only be set by admin
         *   * not tell us about ALL the assemblies that we need - so our own assembly list where we specify assemblies is a better option
         * 
         * This makes it possible for us to put this into our own assembly list without having this thing be stupidly in HKLM
         * If it is in HKLM, it will use that instead regardless of what we try to declare.
         * http://social.msdn.microsoft.com/forums/en-US/adodotnetentityframework/thread/bb342d58-fa6f-43ae-b7a6-c785bbd59942/
         */

        private void InitializeDbProviderFactoryRepository()
        {
            var dbProviderFactoryRepository = new DbProviderFactoryRepository();

            /* Add each supported store here. */
            dbProviderFactoryRepository.Add( new SqlServerCompactProviderFactoryDescription() );
        }

        private void InitializeLocalDataFolders()
        {
            // The path ends with a backslash because other paths are built by appending to it.
            this.RootLocalDataFolder = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ) +
                @"\Intuit\Common\Metrix\";

            // The folder number is the assembly's major version minus 4. For example, assembly
            // version 6.1 gives "v2\", and version 4.x gives "v0\".
            int majorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major - 4;
            // The result is RootLocalDataFolder plus "v2\" for version 6. Queues and logs from
            // different major versions are therefore kept in separate folders.
            this.VersionSpecificLocalDataFolder = Path.Combine( this.RootLocalDataFolder, string.Concat( "v", majorVersion, @"\" ) );
        }

        #region Environment-specific Metrix Configuration Parameters

        /// <summary>
        /// Initialize the configuration parameters to be used in the production environment.
        /// </summary>
        private void InitializeProductionEnvironmentConfiguration()
        {
            // The resolver is registered first, so it is in place before the provider registration
            // and any later step that may need the SQL Server Compact assemblies.
            this.RegisterSqlServerCompactEditionAssemblyResolver();

            this.InitializeDbProviderFactoryRepository();
            this.InitializeLocalDataFolders();

            // Production reads configuration from a different host than the test environment, but
            // both send events to the same receive host.
            this.QuickBaseConfigurationServiceHostName = @"https://metrix.example/";
            this.QuickBaseMetrixReceiveServiceHostName = @"https://corp-realm.example/";

            this.ApplicationConfigurationsTableId = "bhp8d76mw";
            this.ApplicationConfigurationIdFieldId = 19;
            this.CreatedLocalDateTimeFieldId = 8;
            this.CreatedLocalDateTimeFieldName = "Created Local DateTime";
            this.CreatedNetworkUtcDateTimeFieldName = "Created Network UTC DateTime";
            this.CreatedNetworkUtcDateTimeFieldId = 18;
            this.DateModifiedFieldId = 2;
            this.DateModifiedFieldName = "Date Modified";
            this.EventNameFieldId = 9;
            this.EventNameFieldName = "Event Name";
            this.MaxBatchSizeFieldId = 24;
            this.MaxBatchSizeFieldName = "Max Batch Size";
            this.MaxConfigurationErrors = 10;
            // Production allows 1000 queued items, while the test environment allows 100.
            this.MaxQueueItemsAllowed = 1000;
            this.MaxDataStoreSizeInMB = 1;
            this.MetrixControlCenterAppToken = "<QUICKBASE_APP_TOKEN>";
            this.MetrixControlCenterApplicationId = "<QUICKBASE_APPLICATION_ID>";
            this.MetrixEndpointNameFieldId = 22;
            this.MetrixEndpointNameFieldName = "Metrix Endpoint Name";
            this.MetrixEndpointProtocolFieldId = 38;
            this.MetrixEndpointProtocolFieldName = "Metrix Endpoint - Protocol";
            this.MetrixEndpointQuickBaseAppIdFieldId = 35;
            this.MetrixEndpointQuickBaseAppIdFieldName = "Metrix Endpoint - QuickBase App ID";
            this.MetrixEndpointQuickBaseAppTokenFieldId = 36;
            this.MetrixEndpointQuickBaseAppTokenFieldName = "Metrix Endpoint - QuickBase App Token";
            this.MetrixEndpointQuickBaseUserTicketFieldId = 37;
            this.MetrixEndpointQuickBaseUserTicketFieldName = "Metrix Endpoint - QuickBase User Ticket";
            this.MetrixEndpointSoapWebServiceUrlFieldId = 39;
            this.MetrixEndpointSoapWebServiceUrlFieldName = "Metrix Endpoint - SOAP Web Service URL";
            this.MetrixEndpointSoapWebServiceSoapProtocolVersionFieldId = 40;
            this.MetrixEndpointSoapWebServiceSoapProtocolVersionFieldName = "Metrix Endpoint - SOAP Protocol Version";
            this.MetrixEventSourceFieldId = 17;
            this.MetrixEventSourceFieldName = "Metrix Event Source";
            this.PropertyNameFieldId = 10;
            this.PropertyNameFieldName = "Property Name";
            this.PropertyValueFieldId = 11;
            this.PropertyValueFieldName = "Property Value";
            this.QuickBaseUserTicket = "<QUICKBASE_USER_TICKET>";
            this.RelatedApplicationConfigurationFieldId = 16;
            this.RelatedApplicationConfigurationFieldName = "Related Application Configuration";
            this.RelatedMetrixEventFieldId = 6;
            this.RelatedMetrixEventFieldName = "Related Metrix Event";
            // Id 11 is also PropertyValueFieldId. This does not clash, because throttling is a
            // field in the Application Configurations table and property value is a field in the
            // additional-properties table.
            this.ThrottlingPercentageFieldId = 11;
            this.ThrottlingPercentageFieldName = "Throttling Percentage";
            this.MetrixEventsThrottlingPercentageFieldId = 20;
            // The doubled braces escape to literal braces in string.Format. Formatting with 9 and
            // "Start" gives {'9'.EX.'Start'}.
            this.WhereFieldXIsValueY = "{{'{0}'.EX.'{1}'}}";
            // Table aliases are passed to the add-records delegate in place of table ids when
            // events are uploaded.
            this.QuickBaseMetrixEventsTableAlias = "_dbid_metrix_events";
            this.QuickBaseMetrixEventAdditionalPropertiesTableAlias = "_dbid_metrix_event_additional_properties";
        }

        /// <summary>
        /// Initialize the configuration parameters to be used in the test environment.
        /// </summary>
        private void InitializeTestEnvironmentConfiguration()
        {
            this.RegisterSqlServerCompactEditionAssemblyResolver();

            this.InitializeDbProviderFactoryRepository();
            this.InitializeLocalDataFolders();

            this.QuickBaseConfigurationServiceHostName = @"https://corp-realm.example/";
            this.QuickBaseMetrixReceiveServiceHostName = @"https://corp-realm.example/";

            // "Application Configurations" table in "Metrix Control Center"
            this.ApplicationConfigurationsTableId = "bhp8d76mw";

            // Field "Application Configuration ID"
            this.ApplicationConfigurationIdFieldId = 19;
         
            // Field "Created Local DateTime" (from "Application Configurations" table)
            this.CreatedLocalDateTimeFieldId = 8;
            this.CreatedLocalDateTimeFieldName = "Created Local DateTime";
            
            // Field "Created Network UTC DateTime" (from "Application Configurations" table)
            this.CreatedNetworkUtcDateTimeFieldName = "Created Network UTC DateTime";
            this.CreatedNetworkUtcDateTimeFieldId = 18;

            // Field "Date Modified"
            this.DateModifiedFieldId = 2;
            this.DateModifiedFieldName = "Date Modified";

            // Field "Event Name"
            this.EventNameFieldId = 9;
            this.EventNameFieldName = "Event Name";

            // Field "Max Batch Size"
            this.MaxBatchSizeFieldId = 24;
            this.MaxBatchSizeFieldName = "Max Batch Size";

            // Max number of configuration errors before the sync will be turned off (in the MainWindow class).
            this.MaxConfigurationErrors = 10;
            
            // Set the max number events that will be refused if they are being queued up too fast (i.e. QB could freeze)
            this.MaxQueueItemsAllowed = 100;

            // The same limit is used in both environments.
            this.MaxDataStoreSizeInMB = 1;

            // Metrix Control Center App Token.
            this.MetrixControlCenterAppToken = "<QUICKBASE_APP_TOKEN>";

            // Metrix Control Center "Application ID" from the "Endpoints" table.
            this.MetrixControlCenterApplicationId = "<QUICKBASE_APPLICATION_ID>";

            /* Fields for the "Endpoints" table in the Metrix Control Center. */
            // Field "Metrix Endpoint Name"
            this.MetrixEndpointNameFieldId = 22;
            this.MetrixEndpointNameFieldName = "Metrix Endpoint Name";
                        
            // Field "Metrix Endpoint - Protocol"
            this.MetrixEndpointProtocolFieldId = 38;
            this.MetrixEndpointProtocolFieldName = "Metrix Endpoint - Protocol";

            // Field "Metrix Endpoint - QuickBase App ID"
            this.MetrixEndpointQuickBaseAppIdFieldId = 35;
            this.MetrixEndpointQuickBaseAppIdFieldName = "Metrix Endpoint - QuickBase App ID";
            
            // Field "Metrix Endpoint - QuickBase App Token"
            this.MetrixEndpointQuickBaseAppTokenFieldId = 36;
            this.MetrixEndpointQuickBaseAppTokenFieldName = "Metrix Endpoint - QuickBase App Token";
            
            // Field "Metrix Endpoint - QuickBase User Ticket"
            this.MetrixEndpointQuickBaseUserTicketFieldId = 37;
            this.MetrixEndpointQuickBaseUserTicketFieldName = "Metrix Endpoint - QuickBase User Ticket";
            
            // Field "Metrix Endpoint - SOAP Web Service URL"
            this.MetrixEndpointSoapWebServiceUrlFieldId = 39;
            this.MetrixEndpointSoapWebServiceUrlFieldName = "Metrix Endpoint - SOAP Web Service URL";
            
            // Field "Metrix Endpoint - SOAP Web Service SOAP Protocol Version"
            this.MetrixEndpointSoapWebServiceSoapProtocolVersionFieldId = 40;
            this.MetrixEndpointSoapWebServiceSoapProtocolVersionFieldName = "Metrix Endpoint - SOAP Protocol Version";
            /* End Fields for the "Endpoints" table in the Metrix Control Center. */

            // Field "Metrix Event Source"
            this.MetrixEventSourceFieldId = 17;
            this.MetrixEventSourceFieldName = "Metrix Event Source";

            // Field "Property Name"
            this.PropertyNameFieldId = 10;
            this.PropertyNameFieldName = "Property Name";

            // Field "Property Value"
            this.PropertyValueFieldId = 11;
            this.PropertyValueFieldName = "Property Value";

            // QuickBase User Ticket used to access the metrix app.
            // *** You must change this when it expires or no one will be able to send events to the Metrix system.
            this.QuickBaseUserTicket = "<QUICKBASE_USER_TICKET>";

            // Field "Related Application Configuration"
            this.RelatedApplicationConfigurationFieldId = 16;
            this.RelatedApplicationConfigurationFieldName = "Related Application Configuration";

            // Field "Related Metrix Event"
            this.RelatedMetrixEventFieldId = 6;
            this.RelatedMetrixEventFieldName = "Related Metrix Event";

            // Field "Throttling Percentage"
            this.ThrottlingPercentageFieldId = 11;
            this.ThrottlingPercentageFieldName = "Throttling Percentage";

            // Field "Throttling Percentage" in Metrix Events table in Metrix Application
            this.MetrixEventsThrottlingPercentageFieldId = 20;

            // Where on field x is value y
            this.WhereFieldXIsValueY = @"{{'{0}'.EX.'{1}'}}";

            this.QuickBaseMetrixEventsTableAlias = "_dbid_metrix_events";
            this.QuickBaseMetrixEventAdditionalPropertiesTableAlias = "_dbid_metrix_event_additional_properties";
        }
        #endregion

        #region Properties

        /// <summary>
        /// Machine-wide folder under CommonApplicationData, ending in a backslash. It is set only
        /// during construction.
        /// </summary>
        internal string RootLocalDataFolder
        {
            get;
            private set;

        }
        /// <summary>
        /// RootLocalDataFolder plus "v&lt;major-4&gt;\". The trace log is written under its Logs
        /// subfolder.
        /// </summary>
        internal string VersionSpecificLocalDataFolder
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the host name of the endpoint where the QuickBase configuration web service is located.
        /// </summary>
        internal string QuickBaseConfigurationServiceHostName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the host name of the endpoint where the QuickBase event-receiving web service is located.
        /// </summary>
        internal string QuickBaseMetrixReceiveServiceHostName
        {
            get;
            set;
        }

        /// <summary>
        /// ApplicationConfigurationIdFieldId in "Application Configurations" table in "Metrix Control Center".
        /// </summary>
        internal int ApplicationConfigurationIdFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// TableId for "Application Configurations" table in "Metrix Control Center".
        /// </summary>
        internal string ApplicationConfigurationsTableId
        {
            get;
            private set;
        }

        /// <summary>
        /// CreatedLocalDateTimeFieldId in "Metrix Events" table.
        /// </summary>
        internal int CreatedLocalDateTimeFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// CreatedLocalDateTimeFieldName in "Metrix Events" table.
        /// </summary>
        internal string CreatedLocalDateTimeFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// CreatedNetworkUtcDateTimeFieldName in "Metrix Events" table.
        /// </summary>
        internal string CreatedNetworkUtcDateTimeFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// CreatedNetworkUtcDateTimeFieldId in "Metrix Events" table.
        /// </summary>
        internal int CreatedNetworkUtcDateTimeFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// DateModifiedFieldId in "Application Configurations" table in "Metrix Control Center".
        /// </summary>
        internal int DateModifiedFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// DateModifiedFieldName in Metrix "Metrix Events" table.
        /// </summary>
        internal string DateModifiedFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// EventNameFieldId in "Metrix Events" table.
        /// </summary>
        internal int EventNameFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// EventNameFieldName in "Metrix Events" table.
        /// </summary>
        internal string EventNameFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// MaxBatchSizeFieldId in "Application Configurations" table in "Metrix Control Center".
        /// </summary>
        internal int MaxBatchSizeFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// MaxBatchSizeFieldName in "Metrix Events" table.
        /// </summary>
        internal string MaxBatchSizeFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// Max number of configuration errors before the sync will be turned off (in the MainWindow class).
        /// </summary>
        internal int MaxConfigurationErrors
        {
            get;
            private set;
        }

        /// <summary>
        /// Set the max number events that will be refused if they are being queued up too fast (i.e. QB could freeze)
        /// </summary>
        internal int MaxQueueItemsAllowed
        {
            get;
            private set;
        }

        /// <summary>
        /// The same value of 1 is used in both environments.
        /// </summary>
        internal int MaxDataStoreSizeInMB
        {
            get;
            private set;
        }


        /// <summary>
        /// Metrix Control Center App Token.
        /// </summary>
        internal string MetrixControlCenterAppToken
        {
            get;
            private set;
        }

        /// <summary>
        /// Metrix Control Center "Application ID" from the "Endpoints" table.
        /// </summary>
        internal string MetrixControlCenterApplicationId
        {
            get;
            private set;
        }

        /* Fields for the "Endpoints" table in the Metrix Control Center. */
        /// <summary>
        /// Field "Metrix Endpoint Name" - MetrixEndpointNameFieldId
        /// </summary>
        internal int MetrixEndpointNameFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint Name" - MetrixEndpointNameFieldName
        /// </summary>
        internal string MetrixEndpointNameFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - Protocol" - MetrixEndpointProtocolFieldId
        /// </summary>
        internal int MetrixEndpointProtocolFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - Protocol" - MetrixEndpointProtocolFieldName
        /// </summary>
        internal string MetrixEndpointProtocolFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - QuickBase App ID" - MetrixEndpointQuickBaseAppIdFieldId
        /// </summary>
        internal int MetrixEndpointQuickBaseAppIdFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - QuickBase App ID" - MetrixEndpointQuickBaseAppIdFieldName
        /// </summary>
        internal string MetrixEndpointQuickBaseAppIdFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - QuickBase App Token" - MetrixEndpointQuickBaseAppTokenFieldId
        /// </summary>
        internal int MetrixEndpointQuickBaseAppTokenFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - QuickBase App Token" - MetrixEndpointQuickBaseAppTokenFieldName
        /// </summary>
        internal string MetrixEndpointQuickBaseAppTokenFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - QuickBase User Ticket" - MetrixEndpointQuickBaseUserTicketFieldId
        /// </summary>
        internal int MetrixEndpointQuickBaseUserTicketFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - QuickBase User Ticket" - MetrixEndpointQuickBaseUserTicketFieldName
        /// </summary>
        internal string MetrixEndpointQuickBaseUserTicketFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - SOAP Web Service URL" - MetrixEndpointSoapWebServiceUrlFieldId
        /// </summary>
        internal int MetrixEndpointSoapWebServiceUrlFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - SOAP Web Service URL" - MetrixEndpointSoapWebServiceUrlFieldName
        /// </summary>
        internal string MetrixEndpointSoapWebServiceUrlFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - SOAP Web Service SOAP Protocol Version" - MetrixEndpointSoapWebServiceSoapProtocolVersionFieldId
        /// </summary>
        internal int MetrixEndpointSoapWebServiceSoapProtocolVersionFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Endpoint - SOAP Web Service SOAP Protocol Version" - MetrixEndpointSoapWebServiceSoapProtocolVersionFieldName
        /// </summary>
        internal string MetrixEndpointSoapWebServiceSoapProtocolVersionFieldName
        {
            get;
            private set;
        }
        /* End Fields for the "Endpoints" table in the Metrix Control Center. */

        /// <summary>
        /// Field "Metrix Event Source" - MetrixEventSourceFieldId
        /// </summary>
        internal int MetrixEventSourceFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Metrix Event Source" - MetrixEventSourceFieldName
        /// </summary>
        internal string MetrixEventSourceFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// PropertyNameFieldId in "Metrix Event Additional Properties" table.
        /// </summary>
        internal int PropertyNameFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// PropertyNameFieldName in "Metrix Event Additional Properties" table.
        /// </summary>
        internal string PropertyNameFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// PropertyValueFieldId in "Metrix Event Additional Properties" table.
        /// </summary>
        internal int PropertyValueFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// PropertyValueFieldName in "Metrix Event Additional Properties" table.
        /// </summary>
        internal string PropertyValueFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// QuickBase User Ticket used to access the metrix app.
        /// *** You must change this when it expires or no one will be able to send events to the Metrix system.
        /// </summary>
        internal string QuickBaseUserTicket
        {
            get;
            private set;
        }

        /// <summary>
        /// RelatedApplicationConfigurationFieldId in "Metrix Events" table.
        /// </summary>
        internal int RelatedApplicationConfigurationFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// RelatedApplicationConfigurationFieldName in "Metrix Events" table.
        /// </summary>
        internal string RelatedApplicationConfigurationFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// RelatedMetrixEventFieldId in "Metrix Event Additional Properties" table.
        /// </summary>
        internal int RelatedMetrixEventFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// RelatedMetrixEventFieldName in "Metrix Event Additional Properties" table.
        /// </summary>
        internal string RelatedMetrixEventFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Throttling Percentage" in Application Configurations table.
        /// </summary>
        internal int ThrottlingPercentageFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Throttling Percentage" in Application Configurations table.
        /// </summary>
        internal string ThrottlingPercentageFieldName
        {
            get;
            private set;
        }

        /// <summary>
        /// Field "Throttling Percentage" in Metrix Events table in Metrix Application.
        /// </summary>
        internal int MetrixEventsThrottlingPercentageFieldId
        {
            get;
            private set;
        }

        /// <summary>
        /// Query formatting string used to find the matching Table ID or the matching Configuration ID
        /// </summary>
        internal string WhereFieldXIsValueY
        {
            // A string.Format pattern taking a field id and a value. The doubled braces produce
            // the literal braces in the query.
            get;
            private set;
        }

        /// <summary>
        /// Metrix Events table alias
        /// </summary>
        internal string QuickBaseMetrixEventsTableAlias
        {
            get;
            private set;
        }

        /// <summary>
        /// Additional Metrix Events table alias
        /// </summary>
        internal string QuickBaseMetrixEventAdditionalPropertiesTableAlias
        {
            get;
            private set;
        }

        #endregion
    }
}
