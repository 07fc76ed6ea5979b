/*
 * An Entity Framework entity object for the ClientProfile type of the MetrixClientProfileModel
 * conceptual model. It is keyed by ClientProfileId and carries a required MetrixSource string, two
 * optional timestamps and a required IsMetrixSendingEnabled flag. Every setter runs one sequence:
 * the OnXChanging hook, ReportPropertyChanging, a SetValidValue check, ReportPropertyChanged, then
 * the OnXChanged hook, so an attached context learns of each change around the store.
 * CreateClientProfile fills only the non-nullable members and leaves both timestamps null. The
 * DataContract attribute with IsReference and the Serializable attribute let instances be
 * serialized with object references kept.
 */
using System;

namespace Intuit.Jalrato.Map.Features.Metrix.Models
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MetrixClientProfileModel", Name="ClientProfile")]
    [global::System.Serializable()]
    public partial class ClientProfile : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new ClientProfile object.
        /// </summary>
        /// <param name="clientProfileId">Initial value of the ClientProfileId property.</param>
        /// <param name="metrixSource">Initial value of the MetrixSource property.</param>
        /// <param name="isMetrixSendingEnabled">Initial value of the IsMetrixSendingEnabled property.</param>
        public static ClientProfile CreateClientProfile(global::System.Int32 clientProfileId, global::System.String metrixSource, global::System.Boolean isMetrixSendingEnabled)
        {
            // Builds a detached instance by assigning through the public setters rather than the
            // fields, so each value passes the same hooks and SetValidValue checks as later edits;
            // a null metrixSource therefore throws at the MetrixSource assignment before the
            // object is returned.
            ClientProfile clientProfile = new ClientProfile();
            // The equality guard in the key setter still applies on a fresh object, so passing 0
            // matches the field's default and raises no key notifications, while 42 reports a
            // change from 0 to 42.
            clientProfile.ClientProfileId = clientProfileId;
            clientProfile.MetrixSource = metrixSource;
            clientProfile.IsMetrixSendingEnabled = isMetrixSendingEnabled;
            return clientProfile;
        }
    
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 ClientProfileId
        {
            get
            {
                return _ClientProfileId;
            }
            set
            {
                // Only a different key value gets past this guard, so reassigning the current
                // ClientProfileId raises no notifications; Object Services rejects key changes on
                // attached entities, and the guard keeps a same-value assignment from reaching
                // that check.
                if (_ClientProfileId != value)
                {
                    // The Changing hook runs while _ClientProfileId still holds the old value, so
                    // an implementation can compare it with value and throw to abort before the
                    // context is notified.
                    OnClientProfileIdChanging(value);
                    ReportPropertyChanging("ClientProfileId");
                    // For Int32, SetValidValue returns the value unchanged, so zero and negative
                    // IDs are stored as given.
                    _ClientProfileId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ClientProfileId");
                    OnClientProfileIdChanged();
                }
            }
        }
        private global::System.Int32 _ClientProfileId;
        partial void OnClientProfileIdChanging(global::System.Int32 value);
        partial void OnClientProfileIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String MetrixSource
        {
            get
            {
                return _MetrixSource;
            }
            set
            {
                OnMetrixSourceChanging(value);
                ReportPropertyChanging("MetrixSource");
                // Passing false marks the string as non-nullable: a null makes SetValidValue throw
                // a ConstraintException after ReportPropertyChanging has already run, leaving the
                // old _MetrixSource in place and skipping ReportPropertyChanged and
                // OnMetrixSourceChanged. Empty strings are accepted.
                _MetrixSource = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("MetrixSource");
                OnMetrixSourceChanged();
            }
        }
        private global::System.String _MetrixSource;
        partial void OnMetrixSourceChanging(global::System.String value);
        partial void OnMetrixSourceChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> NetworkUtcDateTime
        {
            get
            {
                return _NetworkUtcDateTime;
            }
            set
            {
                // Unlike the key, this setter has no equality guard, so assigning the value it
                // already holds still fires both hooks and both reports.
                OnNetworkUtcDateTimeChanging(value);
                ReportPropertyChanging("NetworkUtcDateTime");
                // Null is a legal value because the property is nullable; a non-null DateTime is
                // stored as given, and nothing in this setter converts it to UTC or checks its
                // Kind.
                _NetworkUtcDateTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("NetworkUtcDateTime");
                OnNetworkUtcDateTimeChanged();
            }
        }
        private Nullable<global::System.DateTime> _NetworkUtcDateTime;
        partial void OnNetworkUtcDateTimeChanging(Nullable<global::System.DateTime> value);
        partial void OnNetworkUtcDateTimeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> LocalUtcDateTime
        {
            get
            {
                return _LocalUtcDateTime;
            }
            set
            {
                OnLocalUtcDateTimeChanging(value);
                ReportPropertyChanging("LocalUtcDateTime");
                // Same handling as NetworkUtcDateTime: the name alone does not make the stored
                // value UTC, since the setter keeps whatever Kind the caller supplies.
                _LocalUtcDateTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LocalUtcDateTime");
                OnLocalUtcDateTimeChanged();
            }
        }
        private Nullable<global::System.DateTime> _LocalUtcDateTime;
        partial void OnLocalUtcDateTimeChanging(Nullable<global::System.DateTime> value);
        partial void OnLocalUtcDateTimeChanged();
    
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
                OnIsMetrixSendingEnabledChanging(value);
                ReportPropertyChanging("IsMetrixSendingEnabled");
                // A required flag with no null state; an instance made with new rather than
                // CreateClientProfile starts at false.
                _IsMetrixSendingEnabled = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsMetrixSendingEnabled");
                OnIsMetrixSendingEnabledChanged();
            }
        }
        private global::System.Boolean _IsMetrixSendingEnabled;
        partial void OnIsMetrixSendingEnabledChanging(global::System.Boolean value);
        partial void OnIsMetrixSendingEnabledChanged();
    }
}
