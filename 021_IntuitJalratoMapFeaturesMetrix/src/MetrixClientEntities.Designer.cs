namespace Intuit.Jalrato.Map.Features.Metrix {
    using System;
    using System.Data.EntityClient;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public class MetrixClientEntities : ObjectContext {
        #region Constructors
        
        /// <summary>
        /// Initializes a new MetrixClientEntities object using the connection string found in the 'MetrixClientEntities' section of the application configuration file.
        /// </summary>
        public MetrixClientEntities() : 
                base("name=MetrixClientEntities", "MetrixClientEntities") {
        }
        
        /// <summary>
        /// Initialize a new MetrixClientEntities object.
        /// </summary>
        public MetrixClientEntities(string connectionString) : 
                base(connectionString, "MetrixClientEntities") {
        }
        
        /// <summary>
        /// Initialize a new MetrixClientEntities object.
        /// </summary>
        public MetrixClientEntities(EntityConnection connection) : 
                base(connection, "MetrixClientEntities") {
        }
        #endregion

        #region ObjectSet Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectQuery<MetrixClientConfiguration> MetrixClientConfiguration {
            get {
                if ((_MetrixClientConfiguration == null)) {
                    _MetrixClientConfiguration = base.CreateQuery<MetrixClientConfiguration>("[MetrixClientConfiguration]");
                }
                return _MetrixClientConfiguration;
            }
        }
        private ObjectQuery<MetrixClientConfiguration> _MetrixClientConfiguration;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        internal ObjectQuery<QueueItem> QueueItem {
            get {
                if ((_QueueItem == null)) {
                    _QueueItem = base.CreateQuery<QueueItem>("[QueueItem]");
                }
                return _QueueItem;
            }
        }
        private ObjectQuery<QueueItem> _QueueItem;
        #endregion


        #region AddTo Methods

        /// <summary>
        /// Method for adding a new object to the MetrixClientConfiguration EntitySet.
        /// </summary>
        public void AddToMetrixClientConfiguration(MetrixClientConfiguration metrixClientConfiguration) {
            base.AddObject("MetrixClientConfiguration", metrixClientConfiguration);
        }
    
        /// <summary>
        /// Method for adding a new object to the QueueItem EntitySet.
        /// </summary>
        internal void AddToQueueItem(QueueItem queueItem) {
            base.AddObject("QueueItem", queueItem);
        }

        #endregion
    }


    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="MetrixModel", Name="MetrixClientConfiguration")]
    public class MetrixClientConfiguration : EntityObject {
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        internal long MetrixClientConfigurationId {
            get {
                return _MetrixClientConfigurationId;
            }
            set {
                this.ReportPropertyChanging("MetrixClientConfigurationId");
                this._MetrixClientConfigurationId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("MetrixClientConfigurationId");
            }
        }
        private long _MetrixClientConfigurationId;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        internal long ApplicationConfigurationId {
            get {
                return _ApplicationConfigurationId;
            }
            set {
                this.ReportPropertyChanging("ApplicationConfigurationId");
                this._ApplicationConfigurationId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ApplicationConfigurationId");
            }
        }
        private long _ApplicationConfigurationId;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public Nullable<long> ThrottlingPercentageTimes1000 {
            get {
                return _ThrottlingPercentageTimes1000;
            }
            internal set {
                this.ReportPropertyChanging("ThrottlingPercentageTimes1000");
                this._ThrottlingPercentageTimes1000 = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ThrottlingPercentageTimes1000");
            }
        }
        private Nullable<long> _ThrottlingPercentageTimes1000;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal Nullable<bool> IsMetrixSender {
            get {
                return _IsMetrixSender;
            }
            set {
                this.ReportPropertyChanging("IsMetrixSender");
                this._IsMetrixSender = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsMetrixSender");
            }
        }
        private Nullable<bool> _IsMetrixSender;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal Nullable<global::System.DateTime> LastTimeValuesRetrievedFromService {
            get {
                return _LastTimeValuesRetrievedFromService;
            }
            set {
                this.ReportPropertyChanging("LastTimeValuesRetrievedFromService");
                this._LastTimeValuesRetrievedFromService = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LastTimeValuesRetrievedFromService");
            }
        }
        private Nullable<global::System.DateTime> _LastTimeValuesRetrievedFromService;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal Nullable<global::System.DateTime> LastTimeRemoteValuesWereUpdated {
            get {
                return _LastTimeRemoteValuesWereUpdated;
            }
            set {
                this.ReportPropertyChanging("LastTimeRemoteValuesWereUpdated");
                this._LastTimeRemoteValuesWereUpdated = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LastTimeRemoteValuesWereUpdated");
            }
        }
        private Nullable<global::System.DateTime> _LastTimeRemoteValuesWereUpdated;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        internal long NumberOfConsecutiveConfigCheckFailures {
            get {
                return _NumberOfConsecutiveConfigCheckFailures;
            }
            set {
                this.ReportPropertyChanging("NumberOfConsecutiveConfigCheckFailures");
                this._NumberOfConsecutiveConfigCheckFailures = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("NumberOfConsecutiveConfigCheckFailures");
            }
        }
        private long _NumberOfConsecutiveConfigCheckFailures;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        internal bool IsMetrixSendingEnabled {
            get {
                return _IsMetrixSendingEnabled;
            }
            set {
                this.ReportPropertyChanging("IsMetrixSendingEnabled");
                this._IsMetrixSendingEnabled = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsMetrixSendingEnabled");
            }
        }
        private bool _IsMetrixSendingEnabled;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal string EndpointName {
            get {
                return _EndpointName;
            }
            set {
                this.ReportPropertyChanging("EndpointName");
                this._EndpointName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("EndpointName");
            }
        }
        private string _EndpointName;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal string EndpointProtocol {
            get {
                return _EndpointProtocol;
            }
            set {
                this.ReportPropertyChanging("EndpointProtocol");
                this._EndpointProtocol = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("EndpointProtocol");
            }
        }
        private string _EndpointProtocol;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal string QuickBaseEndpointAppId {
            get {
                return _QuickBaseEndpointAppId;
            }
            set {
                this.ReportPropertyChanging("QuickBaseEndpointAppId");
                this._QuickBaseEndpointAppId = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("QuickBaseEndpointAppId");
            }
        }
        private string _QuickBaseEndpointAppId;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal string QuickBaseEndpointUserTicket {
            get {
                return _QuickBaseEndpointUserTicket;
            }
            set {
                this.ReportPropertyChanging("QuickBaseEndpointUserTicket");
                this._QuickBaseEndpointUserTicket = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("QuickBaseEndpointUserTicket");
            }
        }
        private string _QuickBaseEndpointUserTicket;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal string QuickBaseEndpointAppToken {
            get {
                return _QuickBaseEndpointAppToken;
            }
            set {
                this.ReportPropertyChanging("QuickBaseEndpointAppToken");
                this._QuickBaseEndpointAppToken = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("QuickBaseEndpointAppToken");
            }
        }
        private string _QuickBaseEndpointAppToken;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal string SoapWebServiceEndpointUrl {
            get {
                return _SoapWebServiceEndpointUrl;
            }
            set {
                this.ReportPropertyChanging("SoapWebServiceEndpointUrl");
                this._SoapWebServiceEndpointUrl = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SoapWebServiceEndpointUrl");
            }
        }
        private string _SoapWebServiceEndpointUrl;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        internal string SoapWebServiceSoapProtocolVersion {
            get {
                return _SoapWebServiceSoapProtocolVersion;
            }
            set {
                this.ReportPropertyChanging("SoapWebServiceSoapProtocolVersion");
                this._SoapWebServiceSoapProtocolVersion = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SoapWebServiceSoapProtocolVersion");
            }
        }
        private string _SoapWebServiceSoapProtocolVersion;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        internal long MaxBatchSize {
            get {
                return _MaxBatchSize;
            }
            set {
                this.ReportPropertyChanging("MaxBatchSize");
                this._MaxBatchSize = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("MaxBatchSize");
            }
        }
        private long _MaxBatchSize;

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="MetrixModel", Name="QueueItem")]
    internal class QueueItem : EntityObject {
        #region Factory Method

        /// <summary>
        /// Create a new QueueItem object.
        /// </summary>
        /// <param name="queueItemId">Initial value of the QueueItemId property.</param>
        /// <param name="createDate">Initial value of the CreateDate property.</param>
        /// <param name="content">Initial value of the Content property.</param>
        /// <param name="assemblyQualifiedContentType">Initial value of the AssemblyQualifiedContentType property.</param>
        /// <param name="numberOfConsecutiveFailedProcessAttempts">Initial value of the NumberOfConsecutiveFailedProcessAttempts property.</param>
        public static QueueItem CreateQueueItem(long queueItemId, global::System.DateTime createDate, string content, string assemblyQualifiedContentType, long numberOfConsecutiveFailedProcessAttempts) {
            return new QueueItem() {
                QueueItemId = queueItemId, 
                CreateDate = createDate, 
                Content = content, 
                AssemblyQualifiedContentType = assemblyQualifiedContentType, 
                NumberOfConsecutiveFailedProcessAttempts = numberOfConsecutiveFailedProcessAttempts
            };
        }

        #endregion

        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long QueueItemId {
            get {
                return _QueueItemId;
            }
            set {
                this.ReportPropertyChanging("QueueItemId");
                this._QueueItemId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("QueueItemId");
            }
        }
        private long _QueueItemId;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime CreateDate {
            get {
                return _CreateDate;
            }
            set {
                this.ReportPropertyChanging("CreateDate");
                this._CreateDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CreateDate");
            }
        }
        private global::System.DateTime _CreateDate;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> ProcessedDate {
            get {
                return _ProcessedDate;
            }
            set {
                this.ReportPropertyChanging("ProcessedDate");
                this._ProcessedDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ProcessedDate");
            }
        }
        private Nullable<global::System.DateTime> _ProcessedDate;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public Nullable<bool> Processed {
            get {
                return _Processed;
            }
            set {
                this.ReportPropertyChanging("Processed");
                this._Processed = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Processed");
            }
        }
        private Nullable<bool> _Processed;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string Content {
            get {
                return _Content;
            }
            set {
                this.ReportPropertyChanging("Content");
                this._Content = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Content");
            }
        }
        private string _Content;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string AssemblyQualifiedContentType {
            get {
                return _AssemblyQualifiedContentType;
            }
            set {
                this.ReportPropertyChanging("AssemblyQualifiedContentType");
                this._AssemblyQualifiedContentType = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("AssemblyQualifiedContentType");
            }
        }
        private string _AssemblyQualifiedContentType;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public long NumberOfConsecutiveFailedProcessAttempts {
            get {
                return _NumberOfConsecutiveFailedProcessAttempts;
            }
            set {
                this.ReportPropertyChanging("NumberOfConsecutiveFailedProcessAttempts");
                this._NumberOfConsecutiveFailedProcessAttempts = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("NumberOfConsecutiveFailedProcessAttempts");
            }
        }
        private long _NumberOfConsecutiveFailedProcessAttempts;

        #endregion
    }

    #endregion
    
}
