/*
 * Entity Framework entity for one registered application configuration in the client profile
 * model, holding an entity key and the application configuration id it records. Each setter
 * reports the change to Entity Framework's change tracking so the context can save it.
 */
namespace Intuit.Jalrato.Map.Features.Metrix {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="MetrixClientProfileModel", Name="RegisteredApplicationConfiguration")]
    internal class RegisteredApplicationConfiguration : EntityObject {

        /// <summary>
        /// Sets both non-nullable values in one call; as both are long, no null checks are needed.
        /// </summary>
        public static RegisteredApplicationConfiguration CreateRegisteredApplicationConfiguration(long registeredApplicationConfiguration1, long applicationConfigurationId) {
            return new RegisteredApplicationConfiguration() {
                RegisteredApplicationConfiguration1 = registeredApplicationConfiguration1, 
                ApplicationConfigurationId = applicationConfigurationId
            };
        }

        private long _RegisteredApplicationConfiguration1;
        /// <summary>
        /// C# forbids a member named like its enclosing type, so the key property carries the 1
        /// suffix.
        /// </summary>
        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public long RegisteredApplicationConfiguration1 {
            get {
                return this._RegisteredApplicationConfiguration1;
            }
            set {
                // The Changing and Changed calls bracket the assignment, which lets a tracking
                // context record the old value and mark the property modified.
                this.ReportPropertyChanging("RegisteredApplicationConfiguration1");
                this._RegisteredApplicationConfiguration1 = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("RegisteredApplicationConfiguration1");
            }
        }

        private long _ApplicationConfigurationId;
        [DataMember()]
        [EdmScalarPropertyAttribute(IsNullable=false)]
        public long ApplicationConfigurationId {
            get {
                return this._ApplicationConfigurationId;
            }
            set {
                this.ReportPropertyChanging("ApplicationConfigurationId");
                this._ApplicationConfigurationId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ApplicationConfigurationId");
            }
        }
    }
}
