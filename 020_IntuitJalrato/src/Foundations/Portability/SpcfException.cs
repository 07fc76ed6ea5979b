/*
 * Provides a base exception that carries an incident identity on top of a normal .NET exception:
 * application, architecture, module and error ids, a message, a priority, an operational id and a
 * per-instance id. Each id has a value field and a flag. A getter returns the value only when its
 * flag is set, and otherwise falls back to a protected virtual default that subclasses can
 * override. Constructors that take ids route them through SetExceptionCode, where zero means not
 * supplied. The serialization constructor and GetObjectData must use the same key names so the
 * whole state survives a round trip.
 */
namespace Intuit.Jalrato.Foundations.Portability
{	
	using System;
	using System.Runtime.Serialization;
	
	/// 
    /// General, not-strongly-typed SPC exception.
    /// Applications will typically define specific
    /// exceptions that extend this exception in
    /// a strongly-typed context.
	/// 
	[Serializable()]
	internal class SpcfException : Exception, ISpcfException, ISpcfIncident
	{
	    #region private members
        
        /// <summary>
        /// Each override value is paired with a flag, and the flag rather than the value decides
        /// whether the getter uses it. An explicit OverrideApplicationId(0) therefore still wins
        /// over the defining-type default.
        /// </summary>
        protected int mApplicationIdOverride;
        protected bool mApplicationIdOverridden;
        protected int mArchitectureIdOverride;
        protected bool mArchitectureIdOverridden;
        protected int mModuleIdOverride;
        protected bool mModuleIdOverridden;
        protected int mErrorIdOverride;
        protected bool mErrorIdOverridden;
        /// <summary>
        /// Read through mMessageOverridden, so OverrideMessage(null) makes Message return null
        /// instead of the base text.
        /// </summary>
        protected String mMessageOverride;
        protected bool mMessageOverridden;
        /// <summary>
        /// Starts at Error for every new instance and changes through the Priority setter or
        /// through deserialization.
        /// </summary>
        protected SpcfPriority mPriority = SpcfPriority.Error;
        protected String mOperationalIdOverride;
        protected bool mOperationalIdOverridden;
        /// <summary>
        /// Generated once per object as an upper-case GUID string. The serialization constructor
        /// replaces it with the stored value, so a deserialized copy keeps the original's id.
        /// </summary>
        protected String mInstanceId = (Guid.NewGuid().ToString()).ToUpper();

		#endregion // private members
	    
	    #region constructors
	    
        /// <summary>
        /// Reads back the values written by GetObjectData; a key that is missing makes the Get call
        /// throw. Application id and its flag are read only when present, so streams written
        /// without them still deserialize.
        /// </summary>
        public SpcfException(SerializationInfo info, StreamingContext context) : base(info, context)    
        {
            // Scans the entries instead of calling GetInt32, which would throw when the key is
            // absent. Convert turns the stored boxed value back into int and bool.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "mApplicationIdOverride") mApplicationIdOverride = Convert.ToInt32(entry.Value);
                if (entry.Name == "mApplicationIdOverridden") mApplicationIdOverridden = Convert.ToBoolean(entry.Value);
            }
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
            // Priority travels as the string produced by SpcfPriority.ToString in GetObjectData,
            // so Parse must accept that text for the round trip to work.
            mPriority = SpcfPriority.Parse(info.GetString("mPriority"));
            mInstanceId = info.GetString("mInstanceId");
        }
        
        /// <summary>
        /// Key names must match the reads in the serialization constructor exactly; renaming one on
        /// only one side makes the matching Get call throw. base.GetObjectData adds the standard
        /// Exception state.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("mApplicationIdOverride", mApplicationIdOverride);
            info.AddValue("mApplicationIdOverridden", mApplicationIdOverridden);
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
            base.GetObjectData(info, context);
        }
        
        public SpcfException()
            : base()
        {
        }
        
        public SpcfException(String message)
            : base(message)
        {
        }

        public SpcfException(String message, Exception e)
            : base(message, e)
        {
        }

        /// <summary>
        /// Passing a null message lets Exception.Message fall back to the framework's default text
        /// for the type, unless OverrideMessage is used later.
        /// </summary>
        public SpcfException(Exception e)
            : base(null, e)
        {
        }

        public SpcfException(int applicationId, int architectureId, int moduleId)
            : base()
        {
            SetExceptionCode(applicationId, architectureId, moduleId);
        }

        public SpcfException(String message, int applicationId, int architectureId, int moduleId)
            : base(message)
        {
            SetExceptionCode(applicationId, architectureId, moduleId);
        }

        public SpcfException(String message, Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e)
        {
            SetExceptionCode(applicationId, architectureId, moduleId);
        }

        public SpcfException(Exception e, int applicationId, int architectureId, int moduleId)
            : base(null, e)
        {
            SetExceptionCode(applicationId, architectureId, moduleId);
        }

        /// <summary>
        /// Zero means the caller supplied no id, so that part keeps its defining-type default. For
        /// example, (0, 5, 0) overrides only the architecture id, while ApplicationId and ModuleId
        /// still come from their ForDefiningType properties. The error id is not touched here; it
        /// changes only through OverrideErrorId or deserialization.
        /// </summary>
        protected void SetExceptionCode(int applicationId, int architectureId, int moduleId)
        {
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

        #endregion // constructors

		#region public methods

        public bool ApplicationIdOverridden
        {
            get
            {
                return mApplicationIdOverridden;
            }
        }

        public virtual void OverrideApplicationId(int id)
        {
            mApplicationIdOverridden = true;
            mApplicationIdOverride = id;
        }

        /// <summary>
        /// Returns the override once OverrideApplicationId has run, whether called directly or
        /// through SetExceptionCode, or when the flag came back from deserialization. Otherwise it
        /// returns the subclass default.
        /// </summary>
        public virtual int ApplicationId
        {
            get
            {
                int retVal;
                if (mApplicationIdOverridden)
                {
                    retVal = mApplicationIdOverride;
                }
                else
                {
                    retVal = ApplicationIdForDefiningType;
                }
                return retVal;
            }
        }
        
        /// <summary>
        /// Returns 0 in this class. Subclasses override it to give exceptions of their type a fixed
        /// application id without calling OverrideApplicationId.
        /// </summary>
        protected virtual int ApplicationIdForDefiningType
        {
            get
            {
                return 0;
            }
        }
        
        public bool ArchitectureIdOverridden
        {
            get
            {
                return mArchitectureIdOverridden;
            }
        }
        
        public virtual void OverrideArchitectureId(int id)
        {
            mArchitectureIdOverridden = true;
            mArchitectureIdOverride = id;
        }

        public virtual int ArchitectureId
        {
            get
            {
                int retVal;
                if (mArchitectureIdOverridden)
                {
                    retVal = mArchitectureIdOverride;
                }
                else
                {
                    retVal = ArchitectureIdForDefiningType;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Same pattern as ApplicationIdForDefiningType: 0 here, replaced in subclasses.
        /// </summary>
        protected virtual int ArchitectureIdForDefiningType
        {
            get
            {
                return 0;
            }
        }
        
        public bool ModuleIdOverridden
        {
            get
            {
                return mModuleIdOverridden;
            }
        }
        
        public virtual void OverrideModuleId(int id)
        {
            mModuleIdOverridden = true;
            mModuleIdOverride = id;
        }

        public virtual int ModuleId
        {
            get
            {
                int retVal;
                if (mModuleIdOverridden)
                {
                    retVal = mModuleIdOverride;
                }
                else
                {
                    retVal = ModuleIdForDefiningType;
                }
                return retVal;
            }
        }

        protected virtual int ModuleIdForDefiningType
        {
            get
            {
                return 0;
            }
        }
        
        public bool ErrorIdOverridden
        {
            get
            {
                return mErrorIdOverridden;
            }
        }

        public virtual void OverrideErrorId(int id)
        {
            mErrorIdOverridden = true;
            mErrorIdOverride = id;
        }

        /// <summary>
        /// No constructor here sets the error id apart from deserialization, so it stays at
        /// ErrorIdForDefiningType until OverrideErrorId is called.
        /// </summary>
        public virtual int ErrorId
        {
            get
            {
                int retVal;
                if (mErrorIdOverridden)
                {
                    retVal = mErrorIdOverride;
                }
                else
                {
                    retVal = ErrorIdForDefiningType;
                }
                return retVal;
            }
        }

        protected virtual int ErrorIdForDefiningType
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Static, so the same stack-trace text can be produced for any exception, not only this
        /// type; the work is done by SpcfPortabilityUtilNT.
        /// </summary>
        public static String GetStackTraceInfo(Exception t)
        {
            return SpcfPortabilityUtilNT.GetStackTraceInfo(t);
        }
        
        /// <summary>
        /// Exposes the standard InnerException under the incident name. InnerMostCause walks the
        /// full chain instead.
        /// </summary>
        public virtual Exception InnerCause
        {
            get
            {
                return InnerException;
            }
        }

        /// <summary>
        /// Follows InnerException links to the end of the chain and returns this when there is no
        /// inner exception. For example, A wrapping B wrapping C returns C.
        /// </summary>
        public virtual Exception InnerMostCause
        {
            get
            {
                Exception retVal = this;
                while (retVal.InnerException != null)
                {
                    retVal = retVal.InnerException;
                }
                return retVal;
            }
        }

        public virtual String StackTraceInfo
        {
            get
            {
                return GetStackTraceInfo(this);
            }
        }

        /// <summary>
        /// Returns the object itself, so callers holding it as ISpcfException or ISpcfIncident can
        /// get back the Exception.
        /// </summary>
        public virtual Exception Exception
        {
            get
            {
                return this;
            }
        }
        
        public void OverrideMessage(String message)
        {
            mMessageOverride = message;
            mMessageOverridden = true;
        }
        
        /// <summary>
        /// An override set by OverrideMessage takes precedence over any message passed to a
        /// constructor. Without one, the normal Exception message is returned.
        /// </summary>
        public override String Message
        {
            get
            {
                String retVal;
                if (mMessageOverridden)
                {
                    retVal = mMessageOverride;
                }
                else
                {
                    retVal = base.Message;
                }
                return retVal;
            }
        }
        
        public SpcfPriority Priority
        { 
            get
            {
                return mPriority;
            }
            
            set
            {
                mPriority = value;
            }
        }

        public bool OperationalIdOverridden
        {
            get
            {
                return mOperationalIdOverridden;
            }
        }

        public virtual void OverrideOperationalId(String id)
        {
            mOperationalIdOverridden = true;
            mOperationalIdOverride = id;
        }

        /// <summary>
        /// Computed on each read from the current architecture, module and error ids, so later
        /// Override calls change the result unless OverrideOperationalId has fixed it. The
        /// application id takes no part.
        /// </summary>
        public String OperationalId
        {
            get
            {
                String retVal;
                if (!mOperationalIdOverridden)
                {
                    retVal = SpcfIncident.CalculateOperationalId(ArchitectureId, ModuleId, ErrorId);
                }
                else
                {
                    retVal = mOperationalIdOverride;
                }
                return retVal;
            }
        }
        
        public String InstanceId
        {
            get
            {
                return mInstanceId;
            }
        }

        public String ExceptionCode
        {
            get
            {
                return ApplicationId + ".".ToString() + ArchitectureId +
                    ".".ToString() + ModuleId + ".".ToString() + ErrorId;
            }
        }

        #endregion // public methods
    }
}
