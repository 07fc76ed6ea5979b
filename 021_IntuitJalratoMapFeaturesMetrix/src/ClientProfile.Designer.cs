using System;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    #region Entities
    [EdmEntityTypeAttribute(NamespaceName="MetrixClientProfileModel", Name="ClientProfile")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    class ClientProfile : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new ClientProfile object.
        /// </summary>
        /// <param name="clientProfileId">Initial value of the ClientProfileId property.</param>
        /// <param name="metrixSource">Initial value of the MetrixSource property.</param>
        /// <param name="isMetrixSendingEnabled">Initial value of the IsMetrixSendingEnabled property.</param>
        public static ClientProfile CreateClientProfile(long clientProfileId, global::System.Guid metrixSource, bool isMetrixSendingEnabled)
        {
            return new ClientProfile
            {
                ClientProfileId = clientProfileId,
                MetrixSource = metrixSource,
                IsMetrixSendingEnabled = isMetrixSendingEnabled
            };
        }
        #endregion
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long ClientProfileId
        {
            get
            {
                return _ClientProfileId;
            }
            set
            {
                ReportPropertyChanging("ClientProfileId");
                _ClientProfileId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ClientProfileId");
            }
        }
        private long _ClientProfileId;
    
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid MetrixSource
        {
            get
            {
                return _MetrixSource;
            }
            set
            {
                ReportPropertyChanging("MetrixSource");
                _MetrixSource = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("MetrixSource");
            }
        }
        private global::System.Guid _MetrixSource;
    
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> NetworkUtcDateTime
        {
            get
            {
                return _NetworkUtcDateTime;
            }
            set
            {
                ReportPropertyChanging("NetworkUtcDateTime");
                _NetworkUtcDateTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("NetworkUtcDateTime");
            }
        }
        private Nullable<global::System.DateTime> _NetworkUtcDateTime;
    
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> LocalUtcDateTime
        {
            get
            {
                return _LocalUtcDateTime;
            }
            set
            {
                ReportPropertyChanging("LocalUtcDateTime");
                _LocalUtcDateTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LocalUtcDateTime");
            }
        }
        private Nullable<global::System.DateTime> _LocalUtcDateTime;
    
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsMetrixSendingEnabled
        {
            get
            {
                return _IsMetrixSendingEnabled;
            }
            set
            {
                ReportPropertyChanging("IsMetrixSendingEnabled");
                _IsMetrixSendingEnabled = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsMetrixSendingEnabled");
            }
        }
        private bool _IsMetrixSendingEnabled;

        #endregion

    }

    #endregion

}
