using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Foundations.Portability
{
	/// <summary>
	/// This class is the base for the exceptions that are thrown from the
	/// JALRATO architecture modules.
	/// </summary>
    [SerializableAttribute()]
    internal abstract class SpcfArchitectureException : SpcfApplicationException
    {
        /// <summary>
        /// The runtime does not use this constant; .NET serialization does not read it.
        /// </summary>
        private const long serialVersionUID = 5488048048149393845L;

        /// <summary>
        /// This is constructor is used for deserializing and unmarshalling a serialized
        /// A.R.C.H exceptions.
        /// </summary>
        /// <param name="info"> holds the serialized data needed to deserialize
        /// an exception. </param>
        /// <param name="context"> describes the source and destination of the
        /// exception being deserialized
        /// </param>
        /// <seealso cref="ISerializable" />
        /// <seealso cref="SerializationInfo" />
        public SpcfArchitectureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// This method is used to Serialize this object.
        /// </summary>
        /// <param name="info"> Info </param>
        /// <param name="context"> Context </param>
        /// <seealso cref="ISerializable.GetObjectData(SerializationInfo, StreamingContext)" />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Each constructor passes straight to the matching SpcfApplicationException constructor.
        /// Default ids come from the overrides below.
        /// </summary>
        public SpcfArchitectureException()
        {
        }

        public SpcfArchitectureException(String message)
            : base(message)
        {
        }

        public SpcfArchitectureException(String message, System.Exception e)
            : base(message, e)
        {
        }

        public SpcfArchitectureException(System.Exception e)
            : base(e)
        {
        }

        /// <summary>
        /// Non-zero arguments override the defaults (architecture 100 and the module enum's id);
        /// zero keeps them.
        /// </summary>
        public SpcfArchitectureException(int applicationId, int architectureId, int moduleId)
            : base(applicationId, architectureId, moduleId)
        {
        }

        public SpcfArchitectureException(System.String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        {
        }

        public SpcfArchitectureException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
        {
        }

        public SpcfArchitectureException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// Returns the id of the architecture module.
        /// </summary>
        protected override int ModuleIdForDefiningType
        {
            get
            {
                // The module id comes from the abstract enum property, so each concrete subclass
                // decides it through SpcfArchitectureModule.
                return SpcfArchitectureModule.Id;
            }
        }
        
        /// <summary>
        /// Concrete architecture exceptions name their module here; its Id becomes the default
        /// ModuleId.
        /// </summary>
        protected abstract SpcfArchitectureModuleEnum SpcfArchitectureModule { get; }

        /// <summary>
        /// Returns the id for architecture.
        /// </summary>
        protected override int ArchitectureIdForDefiningType
        {
            get
            {
                // Every architecture exception reports architecture 100 unless a constructor or
                // OverrideArchitectureId replaces it.
                const Int32 ArchitectureIdForDefiningTypeConst = 100;
                return ArchitectureIdForDefiningTypeConst;
            }
        }
    }
}
