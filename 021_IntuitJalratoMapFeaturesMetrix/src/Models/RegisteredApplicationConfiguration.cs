/*
 * An Entity Framework entity object for the RegisteredApplicationConfiguration type of the
 * MetrixClientProfileModel conceptual model, with RegisteredApplicationConfiguration1 as its Int32
 * key and a required ApplicationConfigurationId. Both setters run the Changing hook,
 * ReportPropertyChanging, SetValidValue, ReportPropertyChanged and the Changed hook, and
 * CreateRegisteredApplicationConfiguration sets both members through them.
 */
using System;

namespace Intuit.Jalrato.Map.Features.Metrix.Models
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MetrixClientProfileModel", Name="RegisteredApplicationConfiguration")]
    [global::System.Serializable()]
    public partial class RegisteredApplicationConfiguration : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new RegisteredApplicationConfiguration object.
        /// </summary>
        /// <param name="registeredApplicationConfiguration1">Initial value of the RegisteredApplicationConfiguration1 property.</param>
        /// <param name="applicationConfigurationId">Initial value of the ApplicationConfigurationId property.</param>
        public static RegisteredApplicationConfiguration CreateRegisteredApplicationConfiguration(global::System.Int32 registeredApplicationConfiguration1, global::System.Int32 applicationConfigurationId)
        {
            // Both parameters are Int32, so SetValidValue accepts any value for either, and the
            // factory hands back a detached instance holding the two values as given.
            RegisteredApplicationConfiguration registeredApplicationConfiguration = new RegisteredApplicationConfiguration();
            registeredApplicationConfiguration.RegisteredApplicationConfiguration1 = registeredApplicationConfiguration1;
            registeredApplicationConfiguration.ApplicationConfigurationId = applicationConfigurationId;
            return registeredApplicationConfiguration;
        }
    
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 RegisteredApplicationConfiguration1
        {
            get
            {
                return _RegisteredApplicationConfiguration1;
            }
            set
            {
                // Only a changed key passes. A factory call with 0 matches the field default and
                // reports nothing, while a call with 5 reports the change from 0 to 5.
                if (_RegisteredApplicationConfiguration1 != value)
                {
                    // The hook sees the old key in the field and the proposed one in value before
                    // anything is reported.
                    OnRegisteredApplicationConfiguration1Changing(value);
                    ReportPropertyChanging("RegisteredApplicationConfiguration1");
                    _RegisteredApplicationConfiguration1 = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("RegisteredApplicationConfiguration1");
                    OnRegisteredApplicationConfiguration1Changed();
                }
            }
        }
        private global::System.Int32 _RegisteredApplicationConfiguration1;
        /// <summary>
        /// Optional partial hooks; without an implementing declaration their calls are removed
        /// entirely.
        /// </summary>
        partial void OnRegisteredApplicationConfiguration1Changing(global::System.Int32 value);
        partial void OnRegisteredApplicationConfiguration1Changed();
    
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
                // There is no equality guard here, so even reassigning the current
                // ApplicationConfigurationId fires both hooks and both reports. No link to any
                // other entity's ApplicationConfigurationId is declared in this class.
                OnApplicationConfigurationIdChanging(value);
                ReportPropertyChanging("ApplicationConfigurationId");
                _ApplicationConfigurationId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ApplicationConfigurationId");
                OnApplicationConfigurationIdChanged();
            }
        }
        /// <summary>
        /// Holds 0 until assigned; direct writes would bypass the reports that change tracking
        /// relies on.
        /// </summary>
        private global::System.Int32 _ApplicationConfigurationId;
        partial void OnApplicationConfigurationIdChanging(global::System.Int32 value);
        partial void OnApplicationConfigurationIdChanged();
    }
}
