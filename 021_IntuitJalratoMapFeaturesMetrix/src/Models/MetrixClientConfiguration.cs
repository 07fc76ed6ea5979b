/*
 * An Entity Framework entity object for the MetrixClientConfiguration type of the MetrixModel
 * conceptual model, which MetrixEntities exposes through its MetrixClientConfigurations set and
 * AddToMetrixClientConfigurations. It holds one configuration row keyed by
 * MetrixClientConfigurationId: an ApplicationConfigurationId, throttling and batch-size numbers, a
 * failure counter, two sending flags, two optional timestamps and seven optional endpoint strings.
 * Each setter runs the Changing hook, ReportPropertyChanging, SetValidValue, ReportPropertyChanged
 * and the Changed hook in that order, which is how an attached ObjectContext records
 * modifications. CreateMetrixClientConfiguration sets only the six non-nullable members; every
 * nullable string, bool and timestamp starts as null.
 */
using System;

namespace Intuit.Jalrato.Map.Features.Metrix.Models
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MetrixModel", Name="MetrixClientConfiguration")]
    [global::System.Serializable()]
    public partial class MetrixClientConfiguration : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new MetrixClientConfiguration object.
        /// </summary>
        /// <param name="metrixClientConfigurationId">Initial value of the MetrixClientConfigurationId property.</param>
        /// <param name="applicationConfigurationId">Initial value of the ApplicationConfigurationId property.</param>
        /// <param name="throttlingPercentageTimes1000">Initial value of the ThrottlingPercentageTimes1000 property.</param>
        /// <param name="numberOfConsecutiveConfigCheckFailures">Initial value of the NumberOfConsecutiveConfigCheckFailures property.</param>
        /// <param name="isMetrixSendingEnabled">Initial value of the IsMetrixSendingEnabled property.</param>
        /// <param name="maxBatchSize">Initial value of the MaxBatchSize property.</param>
        public static MetrixClientConfiguration CreateMetrixClientConfiguration(global::System.Int32 metrixClientConfigurationId, global::System.Int32 applicationConfigurationId, global::System.Int32 throttlingPercentageTimes1000, global::System.Int32 numberOfConsecutiveConfigCheckFailures, global::System.Boolean isMetrixSendingEnabled, global::System.Int64 maxBatchSize)
        {
            // Assigns through the setters in parameter order, so each value triggers its hooks and
            // notifications. No parameter is a non-nullable string, so nothing here can throw from
            // SetValidValue, and the returned object is not attached to any context.
            MetrixClientConfiguration metrixClientConfiguration = new MetrixClientConfiguration();
            // The key goes first; the equality guard still applies on a fresh object, so passing 0
            // matches the field's default and raises no key notifications, while 7 reports a
            // change from 0 to 7.
            metrixClientConfiguration.MetrixClientConfigurationId = metrixClientConfigurationId;
            metrixClientConfiguration.ApplicationConfigurationId = applicationConfigurationId;
            // ThrottlingPercentageTimes1000 is copied as given; neither the factory nor the setter
            // limits its range, so any Int32, negative included, is accepted.
            metrixClientConfiguration.ThrottlingPercentageTimes1000 = throttlingPercentageTimes1000;
            metrixClientConfiguration.NumberOfConsecutiveConfigCheckFailures = numberOfConsecutiveConfigCheckFailures;
            // Required flag: the factory demands a value for it, yet leaves the separate nullable
            // IsMetrixSender at null.
            metrixClientConfiguration.IsMetrixSendingEnabled = isMetrixSendingEnabled;
            // MaxBatchSize is an Int64, so an int argument widens implicitly; zero or negative
            // sizes are stored without complaint.
            metrixClientConfiguration.MaxBatchSize = maxBatchSize;
            return metrixClientConfiguration;
        }
    
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 MetrixClientConfigurationId
        {
            get
            {
                return _MetrixClientConfigurationId;
            }
            set
            {
                // Equal key values skip the whole block, so reassigning the current
                // MetrixClientConfigurationId reports nothing; only a real change reaches
                // ReportPropertyChanging, where Object Services refuses key edits on attached
                // entities.
                if (_MetrixClientConfigurationId != value)
                {
                    // Runs first, so the hook sees the old key still in the field and the proposed
                    // one in value, and can throw before anything is reported.
                    OnMetrixClientConfigurationIdChanging(value);
                    ReportPropertyChanging("MetrixClientConfigurationId");
                    // For Int32, SetValidValue returns the value unchanged, so zero and negative
                    // keys are stored as given.
                    _MetrixClientConfigurationId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("MetrixClientConfigurationId");
                    OnMetrixClientConfigurationIdChanged();
                }
            }
        }
        /// <summary>
        /// Backing store read by the getter; writing it directly would bypass the change reports,
        /// so code in this class should go through the property.
        /// </summary>
        private global::System.Int32 _MetrixClientConfigurationId;
        /// <summary>
        /// Partial hook declarations: a call to a partial method with no implementing declaration
        /// is removed along with its argument evaluation, so unused hooks cost nothing at run time.
        /// </summary>
        partial void OnMetrixClientConfigurationIdChanging(global::System.Int32 value);
        partial void OnMetrixClientConfigurationIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 ApplicationConfigurationId
        {
            get
            {
                return _ApplicationConfigurationId;
            }
            set
            {
                // There is no equality guard for non-key members, so assigning the same
                // ApplicationConfigurationId again still runs both hooks and both reports.
                OnApplicationConfigurationIdChanging(value);
                ReportPropertyChanging("ApplicationConfigurationId");
                // The value is not checked against any other entity here; nothing in this class
                // links it to a row elsewhere.
                _ApplicationConfigurationId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ApplicationConfigurationId");
                // The Changed hook runs last, after the new value is stored and reported, so it
                // sees the updated field.
                OnApplicationConfigurationIdChanged();
            }
        }
        /// <summary>
        /// Holds 0 for an instance made with new and never assigned.
        /// </summary>
        private global::System.Int32 _ApplicationConfigurationId;
        partial void OnApplicationConfigurationIdChanging(global::System.Int32 value);
        partial void OnApplicationConfigurationIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 ThrottlingPercentageTimes1000
        {
            get
            {
                return _ThrottlingPercentageTimes1000;
            }
            set
            {
                OnThrottlingPercentageTimes1000Changing(value);
                ReportPropertyChanging("ThrottlingPercentageTimes1000");
                // SetValidValue passes an Int32 through unchanged, so the throttling figure is
                // stored exactly as given, with no scaling or clamping.
                _ThrottlingPercentageTimes1000 = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ThrottlingPercentageTimes1000");
                OnThrottlingPercentageTimes1000Changed();
            }
        }
        private global::System.Int32 _ThrottlingPercentageTimes1000;
        partial void OnThrottlingPercentageTimes1000Changing(global::System.Int32 value);
        partial void OnThrottlingPercentageTimes1000Changed();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.Boolean> IsMetrixSender
        {
            get
            {
                return _IsMetrixSender;
            }
            set
            {
                OnIsMetrixSenderChanging(value);
                ReportPropertyChanging("IsMetrixSender");
                // A nullable bool with three states: null, true and false are all stored as given.
                // It is independent of IsMetrixSendingEnabled, which this setter never touches.
                _IsMetrixSender = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsMetrixSender");
                OnIsMetrixSenderChanged();
            }
        }
        /// <summary>
        /// Starts null for both new and factory-made instances, because the factory has no
        /// parameter for it.
        /// </summary>
        private Nullable<global::System.Boolean> _IsMetrixSender;
        partial void OnIsMetrixSenderChanging(Nullable<global::System.Boolean> value);
        partial void OnIsMetrixSenderChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> LastTimeValuesRetrievedFromService
        {
            get
            {
                return _LastTimeValuesRetrievedFromService;
            }
            set
            {
                OnLastTimeValuesRetrievedFromServiceChanging(value);
                ReportPropertyChanging("LastTimeValuesRetrievedFromService");
                // A null clears the timestamp; non-null values keep the Kind the caller gave, as
                // nothing in this setter converts them.
                _LastTimeValuesRetrievedFromService = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LastTimeValuesRetrievedFromService");
                OnLastTimeValuesRetrievedFromServiceChanged();
            }
        }
        /// <summary>
        /// Null both after new and after the factory, which takes no timestamp parameters.
        /// </summary>
        private Nullable<global::System.DateTime> _LastTimeValuesRetrievedFromService;
        partial void OnLastTimeValuesRetrievedFromServiceChanging(Nullable<global::System.DateTime> value);
        partial void OnLastTimeValuesRetrievedFromServiceChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> LastTimeRemoteValuesWereUpdated
        {
            get
            {
                return _LastTimeRemoteValuesWereUpdated;
            }
            set
            {
                OnLastTimeRemoteValuesWereUpdatedChanging(value);
                ReportPropertyChanging("LastTimeRemoteValuesWereUpdated");
                // Set separately from LastTimeValuesRetrievedFromService; neither setter updates
                // the other, so any ordering between the two timestamps is up to callers.
                _LastTimeRemoteValuesWereUpdated = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LastTimeRemoteValuesWereUpdated");
                OnLastTimeRemoteValuesWereUpdatedChanged();
            }
        }
        private Nullable<global::System.DateTime> _LastTimeRemoteValuesWereUpdated;
        partial void OnLastTimeRemoteValuesWereUpdatedChanging(Nullable<global::System.DateTime> value);
        partial void OnLastTimeRemoteValuesWereUpdatedChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 NumberOfConsecutiveConfigCheckFailures
        {
            get
            {
                return _NumberOfConsecutiveConfigCheckFailures;
            }
            set
            {
                OnNumberOfConsecutiveConfigCheckFailuresChanging(value);
                ReportPropertyChanging("NumberOfConsecutiveConfigCheckFailures");
                // Accepts any Int32, negative included; resetting the counter to zero goes through
                // the same hooks and reports as any other change, even when it is already zero.
                _NumberOfConsecutiveConfigCheckFailures = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("NumberOfConsecutiveConfigCheckFailures");
                OnNumberOfConsecutiveConfigCheckFailuresChanged();
            }
        }
        private global::System.Int32 _NumberOfConsecutiveConfigCheckFailures;
        partial void OnNumberOfConsecutiveConfigCheckFailuresChanging(global::System.Int32 value);
        partial void OnNumberOfConsecutiveConfigCheckFailuresChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean IsMetrixSendingEnabled
        {
            get
            {
                return _IsMetrixSendingEnabled;
            }
            set
            {
                // The hook runs before the context is told, so an implementation that throws
                // leaves both the field and the tracking state unchanged.
                OnIsMetrixSendingEnabledChanging(value);
                ReportPropertyChanging("IsMetrixSendingEnabled");
                // Required flag with no null state; an instance made with new rather than the
                // factory starts at false.
                _IsMetrixSendingEnabled = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsMetrixSendingEnabled");
                OnIsMetrixSendingEnabledChanged();
            }
        }
        private global::System.Boolean _IsMetrixSendingEnabled;
        partial void OnIsMetrixSendingEnabledChanging(global::System.Boolean value);
        partial void OnIsMetrixSendingEnabledChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String EndpointName
        {
            get
            {
                return _EndpointName;
            }
            set
            {
                OnEndpointNameChanging(value);
                ReportPropertyChanging("EndpointName");
                // Passing true lets SetValidValue accept null, so EndpointName can be cleared;
                // empty strings are also kept as given, with no trimming or length check.
                _EndpointName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("EndpointName");
                OnEndpointNameChanged();
            }
        }
        /// <summary>
        /// Holds null until set, including after CreateMetrixClientConfiguration, which does not
        /// touch any endpoint string.
        /// </summary>
        private global::System.String _EndpointName;
        partial void OnEndpointNameChanging(global::System.String value);
        partial void OnEndpointNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String EndpointProtocol
        {
            get
            {
                return _EndpointProtocol;
            }
            set
            {
                OnEndpointProtocolChanging(value);
                ReportPropertyChanging("EndpointProtocol");
                // Same nullable string handling as EndpointName; the protocol text is not checked
                // against any set of allowed values here.
                _EndpointProtocol = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("EndpointProtocol");
                OnEndpointProtocolChanged();
            }
        }
        private global::System.String _EndpointProtocol;
        partial void OnEndpointProtocolChanging(global::System.String value);
        partial void OnEndpointProtocolChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String QuickBaseEndpointAppId
        {
            get
            {
                return _QuickBaseEndpointAppId;
            }
            set
            {
                OnQuickBaseEndpointAppIdChanging(value);
                ReportPropertyChanging("QuickBaseEndpointAppId");
                // Nullable string, stored verbatim; SetValidValue with true neither rejects null
                // nor alters the text.
                _QuickBaseEndpointAppId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("QuickBaseEndpointAppId");
                OnQuickBaseEndpointAppIdChanged();
            }
        }
        private global::System.String _QuickBaseEndpointAppId;
        partial void OnQuickBaseEndpointAppIdChanging(global::System.String value);
        partial void OnQuickBaseEndpointAppIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String QuickBaseEndpointUserTicket
        {
            get
            {
                return _QuickBaseEndpointUserTicket;
            }
            set
            {
                OnQuickBaseEndpointUserTicketChanging(value);
                ReportPropertyChanging("QuickBaseEndpointUserTicket");
                // It carries DataMember like the other strings, so a DataContract serialization of
                // the entity includes its value.
                _QuickBaseEndpointUserTicket = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("QuickBaseEndpointUserTicket");
                OnQuickBaseEndpointUserTicketChanged();
            }
        }
        private global::System.String _QuickBaseEndpointUserTicket;
        partial void OnQuickBaseEndpointUserTicketChanging(global::System.String value);
        partial void OnQuickBaseEndpointUserTicketChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String QuickBaseEndpointAppToken
        {
            get
            {
                return _QuickBaseEndpointAppToken;
            }
            set
            {
                OnQuickBaseEndpointAppTokenChanging(value);
                ReportPropertyChanging("QuickBaseEndpointAppToken");
                // Also a DataMember, so it travels with any DataContract or binary serialization
                // of the instance; null is allowed.
                _QuickBaseEndpointAppToken = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("QuickBaseEndpointAppToken");
                OnQuickBaseEndpointAppTokenChanged();
            }
        }
        private global::System.String _QuickBaseEndpointAppToken;
        partial void OnQuickBaseEndpointAppTokenChanging(global::System.String value);
        partial void OnQuickBaseEndpointAppTokenChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String SoapWebServiceEndpointUrl
        {
            get
            {
                return _SoapWebServiceEndpointUrl;
            }
            set
            {
                OnSoapWebServiceEndpointUrlChanging(value);
                ReportPropertyChanging("SoapWebServiceEndpointUrl");
                // The URL string is not parsed or checked as a URI here; any text, empty or null,
                // is stored.
                _SoapWebServiceEndpointUrl = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SoapWebServiceEndpointUrl");
                OnSoapWebServiceEndpointUrlChanged();
            }
        }
        private global::System.String _SoapWebServiceEndpointUrl;
        partial void OnSoapWebServiceEndpointUrlChanging(global::System.String value);
        partial void OnSoapWebServiceEndpointUrlChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String SoapWebServiceSoapProtocolVersion
        {
            get
            {
                return _SoapWebServiceSoapProtocolVersion;
            }
            set
            {
                OnSoapWebServiceSoapProtocolVersionChanging(value);
                ReportPropertyChanging("SoapWebServiceSoapProtocolVersion");
                // Kept as free text; nothing in the setter restricts it to particular version
                // strings.
                _SoapWebServiceSoapProtocolVersion = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SoapWebServiceSoapProtocolVersion");
                OnSoapWebServiceSoapProtocolVersionChanged();
            }
        }
        private global::System.String _SoapWebServiceSoapProtocolVersion;
        partial void OnSoapWebServiceSoapProtocolVersionChanging(global::System.String value);
        partial void OnSoapWebServiceSoapProtocolVersionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 MaxBatchSize
        {
            get
            {
                return _MaxBatchSize;
            }
            set
            {
                OnMaxBatchSizeChanging(value);
                ReportPropertyChanging("MaxBatchSize");
                // For Int64, SetValidValue returns the value unchanged, so the batch size has no
                // upper or lower bound at this layer.
                _MaxBatchSize = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("MaxBatchSize");
                OnMaxBatchSizeChanged();
            }
        }
        /// <summary>
        /// Default 0 when built with new; CreateMetrixClientConfiguration always assigns it from
        /// its last parameter.
        /// </summary>
        private global::System.Int64 _MaxBatchSize;
        partial void OnMaxBatchSizeChanging(global::System.Int64 value);
        partial void OnMaxBatchSizeChanged();
    }
}
