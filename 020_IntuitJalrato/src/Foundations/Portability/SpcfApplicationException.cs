using System;
using System.Text;
using System.Runtime.Serialization;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Resources;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability
{
	/// <summary>
	/// This class is the base class for all JALRATO exceptions.  Each exception
	/// contains a message, along with information to identify the
	/// application, architectural layer, and module in which the exception
	/// occurred.
	/// </summary>
	/// <seealso cref="ISpcfException"/>
	/// <seealso cref="System.Exception"/>
	/// <seealso cref="System.Runtime.Serialization.ISerializable"/>
	/// <seealso cref="Intuit.Jalrato.Foundations.Portability.Resources.SpcfResourceManager" />
    [Serializable]
    public class SpcfApplicationException : Exception, ISpcfException, ISpcfIncident
    {
        /// <summary>
        /// The id identifying which application the exception occurred in.
        /// </summary>
        protected Int32 mApplicationIdOverride = 0;

        /// <summary>
        /// Indicates whether JALRATO application is overridden.
        /// </summary>
        protected Boolean mApplicationIdOverridden = false;

        /// <summary>
        /// Architecture Id Override.
        /// </summary>
        protected Int32 mArchitectureIdOverride = 0;

        /// <summary>
        /// Indicates whether architecture id is overridden.
        /// </summary>
        protected Boolean mArchitectureIdOverridden = false;

        /// <summary>
        /// Module ID Override.
        /// </summary>
        protected Int32 mModuleIdOverride = 0;

        /// <summary>
        /// Indicates whether module id is overridden.
        /// </summary>
        protected Boolean mModuleIdOverridden = false;

        /// <summary>
        /// The ExceptionId.
        /// </summary>
        protected Int32 mErrorIdOverride = 0;

        /// <summary>
        /// A flag that indicates whether or not the error id has been overriden.
        /// </summary>
        protected Boolean mErrorIdOverridden = false;

        /// <summary>
        /// Message Override.
        /// </summary>
        protected System.String mMessageOverride = null;

        /// <summary>
        /// Indicates whether or not the error message has been overridden.
        /// </summary>
        protected Boolean mMessageOverridden = false;

        /// <summary>
        /// The priority of the exceptions.  If left unspecified, the value
        /// will be SpcfPriority.ERROR.
        /// </summary>
        /// <see cref="SpcfPriority" />
        protected SpcfPriority mPriority = SpcfPriority.Error;

        /// <summary>
        /// The operation id of the incident.
        /// </summary>
        protected String mOperationalIdOverride = null;

        /// <summary>
        /// Indicates if the operational Id has been overridden.
        /// </summary>
        protected Boolean mOperationalIdOverridden = false;

        /// <summary>
        /// The instance id of the incident describes a particular manifestation
        /// of the incident. Every reported incident should have a
        /// unique instance id.
        /// </summary>
        protected String mInstanceId = Guid.NewGuid().ToString().ToUpper();

        /// <summary>
        /// Constructor is used for deserializing and unmarshalling a serialized
        /// exceptions.  Subclasses must implement this constructor.
        /// </summary>
        /// <param name="info"> holds the serialized data needed to deserialize
        /// an exception. </param>
        /// <param name="context"> describes the source and destination of the
        /// exception being deserialized
        /// </param>
        /// <seealso cref="ISerializable" />
        /// <seealso cref="SerializationInfo" />
        public SpcfApplicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys read here must match the names written in GetObjectData exactly; renaming
            // one on either side makes SerializationInfo throw when the exception is deserialized.
            mArchitectureIdOverride = info.GetInt32("mArchitectureIdOverride");
            mErrorIdOverride = info.GetInt32("mErrorIdOverride");
            mModuleIdOverride = info.GetInt32("mModuleIdOverride");
            mOperationalIdOverride = info.GetString("mOperationalIdOverride");
            mMessageOverride = info.GetString("mMessageOverride");
            mMessageOverridden = info.GetBoolean("mMessageOverridden");
            mArchitectureIdOverridden = info.GetBoolean("mArchitectureIdOverridden");
            mErrorIdOverridden = info.GetBoolean("mErrorIdOverridden");
            mModuleIdOverridden = info.GetBoolean("mModuleIdOverridden");
            mOperationalIdOverridden = info.GetBoolean("mOperationalIdOverridden");
            // Priority travels as its string form and is rebuilt with SpcfPriority.Parse, so
            // ToString and Parse must stay inverse to each other.
            mPriority = SpcfPriority.Parse(info.GetString("mPriority"));
            // The instance id is restored from the stream, which replaces the new Guid made by the
            // field initializer. A deserialized copy therefore keeps the identity of the incident
            // it came from.
            mInstanceId = info.GetString("mInstanceId");
            // The application id override is read only when present, so streams written without
            // it still deserialize.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "mApplicationIdOverride") mApplicationIdOverride = Convert.ToInt32(entry.Value);
                if (entry.Name == "mApplicationIdOverridden") mApplicationIdOverridden = Convert.ToBoolean(entry.Value);
            }
        }

        /// <summary>
        /// This method is used to Serialize this object.
        /// </summary>
        /// <param name="info"> Info </param>
        /// <param name="context"> Context </param>
        /// <seealso cref="ISerializable.GetObjectData(SerializationInfo, StreamingContext)" />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each value added here needs a matching read in the serialization constructor. Any
            // field added later must be written here and read there under the same key.
            info.AddValue("mArchitectureIdOverride", mArchitectureIdOverride);
            info.AddValue("mErrorIdOverride", mErrorIdOverride);
            info.AddValue("mModuleIdOverride", mModuleIdOverride);
            info.AddValue("mOperationalIdOverride", mOperationalIdOverride);
            info.AddValue("mMessageOverride", mMessageOverride);
            info.AddValue("mPriority", mPriority.ToString());

            info.AddValue("mArchitectureIdOverridden", mArchitectureIdOverridden);
            info.AddValue("mErrorIdOverridden", mErrorIdOverridden);
            info.AddValue("mModuleIdOverridden", mModuleIdOverridden);
            info.AddValue("mMessageOverridden", mMessageOverridden);
            info.AddValue("mOperationalIdOverridden", mOperationalIdOverridden);
            info.AddValue("mInstanceId", mInstanceId);
            info.AddValue("mApplicationIdOverride", mApplicationIdOverride);
            info.AddValue("mApplicationIdOverridden", mApplicationIdOverridden);
            // The base call adds the standard Exception data, such as the message and inner
            // exception, that base(info, context) restores.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// This is constructor for an SpcfApplicationException.
        /// No arg constructor that doesn't use any string from resource bundle.  To be used for test cases. <br />
        /// 
        /// <code><b>Usage: </b>  SpcfApplicationException ex = new SpcfApplicationException(); <br /></code>
        /// </summary>
        public SpcfApplicationException()
        {
        }

        /// <summary>
        /// This is constructor for an SpcfApplicationException when you have to create the
        /// message on the fly.
        /// 
        /// <code><b>Usage: </b>  SpcfApplicationException ex = new SpcfApplicationException("Message");
        ///  <br /></code>
        /// </summary>
        public SpcfApplicationException(System.String message)
            : base(message)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfApplicationException when you have to create the
        /// message on the fly and chain the exception.
        /// 
        /// <code><b>Usage: </b>  SpcfApplicationException ex = new SpcfApplicationException("Message", t); <br /></code>
        /// </summary>
        public SpcfApplicationException(System.String message, System.Exception e)
            : base(message, e)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfApplicationException when you don't have a message.
        /// This is useful for subclasses that want to create their own message on the fly.
        /// 
        /// <code><b>Usage: </b>  SpcfApplicationException ex = new SpcfApplicationException(t); <br /></code>
        /// </summary>
        public SpcfApplicationException(System.Exception e)
            : base(null, e)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfApplicationException when you want to
        /// specify the exception codes, but do not specify a message. Intended
        /// primarily for class subclasses that specify messages on a per-case basis.
        /// This constructor requires specifying all required codes.
        /// <code><b>Usage: </b>  SpcfApplicationException ex = new SpcfApplicationException(1, 1, 1); <br /></code>
        /// </summary>
        /// <param name="applicationId"> A unique id for applications that subscribe to a common architecture. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        /// <param name="architectureId"> A unique id for all architectural modules within JALRATO. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        /// <param name="moduleId"> A unique id for every architectural module within JALRATO. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        public SpcfApplicationException(int applicationId, int architectureId, int moduleId)
        {
            // A zero argument leaves that id unset, so the value from the defining type is used
            // instead; see SetExceptionCode.
            SetExceptionCode(applicationId, architectureId, moduleId);
        }

        /// <summary>
        /// This is constructor for an SpcfApplicationException when you want to specify information for exception codes.
        /// This constructor requires specifying all required codes.
        /// 
        /// <code><b>Usage: </b>  SpcfApplicationException ex = new SpcfApplicationException("Message", 1, 1, 1); <br /></code>
        /// </summary>
        /// <param name="message">An internal engineering message about the exception.</param>
        /// <param name="applicationId"> A unique id for applications that subscribe to a common architecture. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        /// <param name="architectureId"> A unique id for all architectural modules within JALRATO. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        /// <param name="moduleId"> A unique id for every architectural module within JALRATO. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        public SpcfApplicationException(System.String message, int applicationId, int architectureId, int moduleId)
            : base(message)
        {
            SetExceptionCode(applicationId, architectureId, moduleId);
        }

        /// <summary>
        /// This is constructor for an SpcfApplicationException when you have to create the
        /// message on the fly and chain the exception. This constructor requires specifying
        /// all required codes.
        /// 
        /// <code><b>Usage: </b>  SpcfApplicationException ex = new SpcfApplicationException("Message", t, 1, 1, 1);
        ///  <br /></code>
        /// </summary>
        /// <param name="message">An internal engineering message about the exception.</param>
        /// <param name="e"> the Exception to chain</param>
        /// <param name="applicationId"> A unique id for applications that subscribe to a common architecture. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        /// <param name="architectureId"> A unique id for all architectural modules within JALRATO. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        /// <param name="moduleId"> A unique id for every architectural module within JALRATO. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        public SpcfApplicationException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e)
        {
            SetExceptionCode(applicationId, architectureId, moduleId);
        }
        
        /// <summary>
        /// This is constructor for an SpcfApplicationException when you have to
        /// chain the exception. This constructor requires specifying
        /// all required codes.
        /// 
        /// <code><b>Usage: </b>  SpcfApplicationException ex = new SpcfApplicationException(t, 1, 1, 1);
        ///  <br /></code>
        /// </summary>
        /// <param name="e"> the Exception to chain</param>
        /// <param name="applicationId"> A unique id for applications that subscribe to a common architecture. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        /// <param name="architectureId"> A unique id for all architectural modules within JALRATO. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        /// <param name="moduleId"> A unique id for every architectural module within JALRATO. These ids are maintained in the Foundations Console and are used as part of the operational id of exceptions. 0 can be specified to signify that the value is not to be overridden. </param>
        public SpcfApplicationException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(null, e)
        {
            SetExceptionCode(applicationId, architectureId, moduleId);
        }

        /// <summary>
        /// Set the exception code if it is not zero.
        /// </summary>
        /// <param name="applicationId"> the application id </param>
        /// <param name="architectureId"> the architecture id </param>
        /// <param name="moduleId"> the module id </param>
        protected void SetExceptionCode(int applicationId, int architectureId, int moduleId)
        {
            // Zero means "no override". An explicit id of 0 therefore cannot be forced; the
            // defining type's value still applies.
            if (applicationId != 0)
            {
                OverrideApplicationId(applicationId);
            }

            if (architectureId != 0)
            {
                OverrideArchitectureId(architectureId);
            }

            if (moduleId != 0)
            {
                OverrideModuleId(moduleId);
            }
        }

        /// <summary>
        /// Get indicator as to whether the application id is overridden.
        /// </summary>
        /// <returns> application id is overridden </returns>
        public bool ApplicationIdOverridden
        {
            get { return mApplicationIdOverridden; }
        }

        /// <summary>
        /// Override the application id.
        /// </summary>
        /// <param name="id"> the application identifier </param>
        public virtual void OverrideApplicationId(int id)
        {
            // The flag, not the stored value, decides which id is used. An override of 0 made
            // through this method is still honoured.
            mApplicationIdOverridden = true;
            mApplicationIdOverride = id;
        }

        /// <summary>
        /// Get the application id, the overridden value if one was set.
        /// </summary>
        /// <returns> the application id </returns>
        public virtual int ApplicationId
        {
            get 
            {
                // Example: if OverrideApplicationId(7) was called this returns 7. Otherwise it
                // returns the subclass's defining value, which is 0 in this base class.
                return mApplicationIdOverridden ? mApplicationIdOverride : ApplicationIdForDefiningType;
            }
        }

        /// <summary>
        /// Returns the application id defined by the exception type.  Subclasses
        /// override this to supply their own id; the default is 0.
        /// </summary>
        protected virtual int ApplicationIdForDefiningType
        {
            get
            {
                const int ApplicationIdForDefiningTypeConst = 0;
                return ApplicationIdForDefiningTypeConst;
            }
        }

        /// <summary>
        /// Get indicator as to whether or not the architecture id is overridden.
        /// </summary>
        public bool ArchitectureIdOverridden
        {
            get { return mArchitectureIdOverridden; }
        }

        /// <summary>
        /// Overrides the architecture id.
        /// </summary>
        public virtual void OverrideArchitectureId(int id)
        {
            mArchitectureIdOverridden = true;
            mArchitectureIdOverride = id;
        }

        /// <summary>
        /// Get architecture id.
        /// </summary>
        public virtual int ArchitectureId
        {
            get
            {
                // Subclasses such as SpcfArchitectureException supply 100 through
                // ArchitectureIdForDefiningType when no override exists.
                return mArchitectureIdOverridden ? mArchitectureIdOverride : ArchitectureIdForDefiningType;
            }
        }

        /// <summary>
        /// Returns the architecture id defined by the exception type.  Subclasses
        /// override this to supply their own id; the default is 0.
        /// </summary>
        protected virtual int ArchitectureIdForDefiningType
        {
            get
            {
                const Int32 ArchitectureIdForDefiningTypeConst = 0;
                return ArchitectureIdForDefiningTypeConst;
            }
        }

        /// <summary>
        /// True only after OverrideModuleId, including the call made by a constructor given a
        /// non-zero moduleId.
        /// </summary>
        public bool ModuleIdOverridden
        {
            get { return mModuleIdOverridden; }
        }

        /// <summary>
        /// Override the ModuleId.
        /// </summary>
        /// <param name="id"> the module id </param>
        public virtual void OverrideModuleId(int id)
        {
            mModuleIdOverridden = true;
            mModuleIdOverride = id;
        }

        /// <summary>
        /// Get the module id.
        /// </summary>
        public virtual int ModuleId
        {
            get
            {
                // The override wins over the defining type; otherwise the value comes from the
                // subclass.
                return mModuleIdOverridden ? mModuleIdOverride : ModuleIdForDefiningType;
            }
        }

        /// <summary>
        /// Returns the module id defined by the exception type.  Subclasses
        /// override this to supply their own id; the default is 0.
        /// </summary>
        protected virtual int ModuleIdForDefiningType
        {
            get
            {
                const int ModuleIdForDefiningTypeConst = 0;
                return ModuleIdForDefiningTypeConst;
            }
        }

        /// <summary>
        /// True only after OverrideErrorId. No constructor sets it, so the error id otherwise comes
        /// from the defining type.
        /// </summary>
        public bool ErrorIdOverridden
        {
            get { return mErrorIdOverridden;  }
        }

        /// <summary>
        /// Overrides the message id.
        /// </summary>
        /// <param name="id"> the error id </param>
        public virtual void OverrideErrorId(int id)
        {
            mErrorIdOverridden = true;
            mErrorIdOverride = id;
        }

        /// <summary>
        /// Get the message id value if the message id has been overriden.
        /// </summary>
        /// <returns> the message id </returns>
        public virtual int ErrorId
        {
            get
            {
                return mErrorIdOverridden ? mErrorIdOverride : ErrorIdForDefiningType;
            }
        }

        /// <summary>
        /// Returns the error id defined by the exception type.  Subclasses
        /// override this to supply their own id; the default is 0.
        /// </summary>
        protected virtual int ErrorIdForDefiningType
        {
            get
            {
                const int ErrorIdForDefiningTypeConst = 0;
                return ErrorIdForDefiningTypeConst;
            }
        }
        
        /// <summary>
        /// Get the stack trace information from an Exception.
        /// </summary>
        /// <param name="t"> the exception </param>
        public static String GetStackTraceInfo(System.Exception t)
        {
            return SpcfPortabilityUtilNT.GetStackTraceInfo(t);
        }

        /// <summary>
        /// Returns the inner cause of the SpcfApplicationException.
        /// </summary>
        public virtual System.Exception InnerCause
        {
            get
            {
                return this.InnerException;
            }
        }

        /// <summary>
        /// Returns the innermost cause of the SpcfApplicationException.
        /// </summary>
        /// 
        public virtual System.Exception InnerMostCause
        {
            get
            {
                // The walk starts at this exception. With no inner exception the result is the
                // exception itself, never null.
                System.Exception e = this; 
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                }
                return e;
            }
        }

        /// <summary>
        /// Returns stack trace.
        /// </summary>
        public virtual String StackTraceInfo
        {
            get
            {
                return GetStackTraceInfo(this);
            }
        }

        /// <summary>
        /// This method returns the Exception itself.
        /// </summary>
        public virtual System.Exception Exception
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Method to override the message.
        /// </summary>
        /// <param name="message"> the error message </param>
        public void OverrideMessage(string message)
        {
            mMessageOverride = message;
            mMessageOverridden = true;
        }

        /// <summary>
        /// If the message has been overridden, the overriding message is returned;
        /// otherwise, the base exception message is returned.
        /// </summary>
        public override string Message
        {
            get
            {
                // An override of null still wins, so Message can return null once
                // OverrideMessage(null) has been called.
                return mMessageOverridden ? mMessageOverride : base.Message;
            }
        }

        /// <summary>
        /// Get or set the priority of an exception.  The priority is
        /// ERROR by default.
        /// </summary>
        public SpcfPriority Priority
        {
            get { return mPriority; }
            set { mPriority = value; }
        }

        /// <summary>
        /// This is an indicator as to whether the operationalId is overridden.
        /// </summary>
        public bool OperationalIdOverridden
        {
            get { return mOperationalIdOverridden; }
        }

        /// <summary>
        /// This method overrides the calculated operational id.
        /// </summary>
        public virtual void OverrideOperationalId(String id)
        {
            mOperationalIdOverridden = true;
            mOperationalIdOverride = id;
        }

        /// <summary>
        /// Returns the operational id of the incident. The operational id is a
        /// grouping of architectureId, moduleId, and errorId layers in
        /// one id. It is useful in situations where you want to quickly group
        /// incidents - or aggregate (which is why it is named operationalId) -
        /// without having to do complex queries with joins.
        /// </summary>
        public string OperationalId
        {
            get
            {
                // Unless overridden, the id is recomputed on every read from the current
                // architecture, module and error ids. Later overrides of those ids therefore
                // change it. The application id is not part of it.
                return mOperationalIdOverridden ? mOperationalIdOverride : SpcfIncident.CalculateOperationalId(ArchitectureId, ModuleId, ErrorId);
            }
        }

        /// <summary>
        /// Every reported incident should have a unique instance id.
        /// </summary>
        public string InstanceId
        {
            // Set once per instance from an upper-case Guid, or restored from the stream; nothing
            // here changes it afterwards.
            get { return mInstanceId; }
        }

        /// <summary>
        /// This method returns the exception code.
        /// </summary>
        /// <returns> applicationId, architectureId, moduleId, errorId </returns>
        public string ExceptionCode
        {
            get
            {
                return ApplicationId + "." + ArchitectureId + "." + ModuleId + "." + ErrorId;
            }
        }
    }
}
