using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Foundations.Portability
{
    #region IIncident.cs

    /// <summary>
    /// Identifies an error by three numbers plus an optional message. Equality and hashing use
    /// those four values. Priority is mutable and left out of both, so changing it never moves an
    /// incident in a hashed collection.
    /// </summary>
    internal class SpcfIncident : ISpcfIncident
    {
        private const int HashConst = 31;

        private SpcfPriority mPriority = SpcfPriority.Error;
        /// <summary>
        /// Never assigned in the code shown, so OperationalId always computes its value from the
        /// three ids.
        /// </summary>
        private string mOperationalId = null;
        private string mMessage = null;
        private int mArchitectureId = 0;
        private int mIncidentId = 0;
        private int mModuleId = 0;

        /// <summary>
        /// Leaves Message null. ToString then prints only the operational id, and this incident
        /// equals only incidents whose message is also null.
        /// </summary>
        public SpcfIncident(int architectureId, int moduleId, int incidentId)
        {
            mArchitectureId = architectureId;
            mModuleId = moduleId;
            mIncidentId = incidentId;
        }

        public SpcfIncident(int architectureId, int moduleId, int incidentId, string message)
        {
            mArchitectureId = architectureId;
            mModuleId = moduleId;
            mIncidentId = incidentId;
            mMessage = message;
        }

        /// <summary>
        /// Two incidents are equal only when all three ids match and the messages match. Two null
        /// messages count as equal. Priority is ignored. Any object that is not an SpcfIncident,
        /// including null, compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool booFlag;
            if (!(obj is SpcfIncident))
            {
                booFlag = false;
            }
            else
            {
                SpcfIncident incidentId = (SpcfIncident)obj;
                // Messages are compared through StringsAreEquals so that a null message on this
                // side does not throw.
                if (incidentId.IncidentId == this.IncidentId && incidentId.ModuleId == this.ModuleId && (incidentId.ArchitectureId == this.ArchitectureId && this.StringsAreEquals(incidentId.Message, this.Message)))
                {
                    booFlag = true;
                }
                else
                {
                    booFlag = false;
                }
            }
            return booFlag;
        }

        public virtual int ArchitectureId
        {
            get
            {
                return this.mArchitectureId;
            }
        }

        /// <summary>
        /// Joins the ids with dots in architecture, module, incident order, for example (3, 2, 1)
        /// gives "3.2.1". A negative id keeps its sign, so (-1, 2, 1) gives "-1.2.1".
        /// </summary>
        public static string CalculateOperationalId(int architectureId, int moduleId, int incidentId)
        {
            return architectureId.ToString() + "." + moduleId.ToString() + "." + incidentId.ToString();
        }

        public virtual int IncidentId
        {
            get
            {
                return this.mIncidentId;
            }
        }

        /// <summary>
        /// Must combine the same fields as Equals so that equal incidents hash alike. Example:
        /// incident 1, module 2, architecture 3, null message gives 1*31+2 = 33, then 33*31+3 =
        /// 1026, then 1026*31+0 = 31806.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = this.IncidentId;
            hashCode = hashCode * 31 + this.ModuleId;
            hashCode = hashCode * 31 + this.ArchitectureId;
            // A null message adds 0, which matches Equals treating two null messages as equal.
            hashCode = hashCode * 31 + (this.Message == null ? 0 : this.Message.GetHashCode());
            return hashCode;
        }

        public virtual string Message
        {
            get
            {
                return this.mMessage;
            }
        }

        public virtual int ModuleId
        {
            get
            {
                return this.mModuleId;
            }
        }

        /// <summary>
        /// Computed again on each read, for example "3.2.1" for architecture 3, module 2, incident
        /// 1.
        /// </summary>
        public virtual string OperationalId
        {
            get
            {
                if (this.mOperationalId == null)
                {
                    return SpcfIncident.CalculateOperationalId(this.ArchitectureId, this.ModuleId, this.IncidentId);
                }
                return this.mOperationalId;
            }
        }
       
        /// <summary>
        /// Defaults to Error. It can be changed after construction without affecting Equals or
        /// GetHashCode.
        /// </summary>
        public virtual SpcfPriority Priority
        {
            get
            {
                return this.mPriority;
            }
            set
            {
                this.mPriority = value;
            }
        }

        /// <summary>
        /// Null-tolerant comparison. null matches only null. Otherwise string.Equals does an
        /// ordinal, case-sensitive comparison, so "a" and "A" differ.
        /// </summary>
        private bool StringsAreEquals(string s1, string s2)
        {
            bool booFlag;
            if (s1 == null)
            {
                booFlag = (s2 == null);
            }
            else
            {
                booFlag = s1.Equals(s2);
            }
            return booFlag;
        }

        /// <summary>
        /// Produces "3.2.1" without a message and "3.2.1:text" with one. An empty message still
        /// adds the colon and gives "3.2.1:".
        /// </summary>
        public override string ToString()
        {
            string msg = this.Message;
            if (msg == null)
            {
                return this.OperationalId;
            }
            return this.OperationalId + ":" + msg;
        }
    }

    #endregion

    #region SpcfIndexOutOfBoundsException.cs

    /// <summary>This runtime exception is thrown when an invalid index for a string,
	/// array.
	/// As this exception is a runtime exception, a try/catch block is not necessary
	/// to use it. This exception is specific to the Portability architecture component
	/// module.
	/// </summary>
	[Serializable]
	internal class SpcfIndexOutOfBoundsException : SpcfPortabilityModuleException
	{
		/// <summary>The serial version UID is here to satisfy the requirements for serializeable classes.</summary>
		private const long serialVersionUID = - 4751072765992689564L;
		
		/// <summary>
		/// Filled once per type by the static constructor from the IndexOutOfBounds entry. It is
		/// shared by every constructor that takes no message.
		/// </summary>
		private static string sMessage;
		
		/// <summary>
		/// Serialization constructor used when a serialized instance is rebuilt. Removing it would
		/// stop deserialization of this [Serializable] type.
		/// </summary>
		public SpcfIndexOutOfBoundsException(SerializationInfo info,StreamingContext context) : base(info,context){}
		static SpcfIndexOutOfBoundsException()
		{
			sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.IndexOutOfBounds.Id);
		}
		
		/// <summary>Creates a SpcfIndexOutOfBoundsException with the default message.</summary>
		public SpcfIndexOutOfBoundsException():base(sMessage)
		{
		}
		
		
		/// <summary>Creates a SpcfIndexOutOfBoundsException with a custom message, defined by the user.</summary>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
		public SpcfIndexOutOfBoundsException(System.String message):base(message)
		{
		}
		
		/// <summary>Creates a SpcfIndexOutOfBoundsException with a custom message, defined by the user, and the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, 
		/// the original exception's message is displayed.</summary>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
		/// <param name="e">The exception caught.</param>
		public SpcfIndexOutOfBoundsException(System.String message, System.Exception e):base(message, e)
		{
		}
		
		/// <summary>Creates a SpcfIndexOutOfBoundsException, using the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, 
		/// the original exception's message is displayed.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="e">The exception caught.</param>
		public SpcfIndexOutOfBoundsException(System.Exception e):base(e)
		{
		}

        ///<summary>Creates a SpcfIndexOutOfBoundsException with a default message.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfIndexOutOfBoundsException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

		/// <summary>Creates a SpcfIndexOutOfBoundsException with a custom message, defined by the user.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="applicationId">The application id.</param>
		/// <param name="architectureId">The architecture id.</param>
		/// <param name="moduleId">The module id.</param>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
        public SpcfIndexOutOfBoundsException(System.String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        {
        }

		/// <summary>Creates a SpcfIndexOutOfBoundsException with a custom message, defined by the user, and the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, the original exception's message is displayed.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="applicationId">The application id.</param>
		/// <param name="architectureId">The architecture id.</param>
		/// <param name="moduleId">The module id.</param>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
		/// <param name="e">The exception caught.</param>
        public SpcfIndexOutOfBoundsException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
        {
        }

		/// <summary>Creates a SpcfIndexOutOfBoundsException, using the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, 
		/// the original exception's message is displayed.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="applicationId">The application id.</param>
		/// <param name="architectureId">The architecture id.</param>
		/// <param name="moduleId">The module id.</param>
		/// <param name="e">The exception caught.</param>
        public SpcfIndexOutOfBoundsException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// Ties this type to its IndexOutOfBounds entry. Each sibling exception returns its own
        /// entry here, so copying a class without changing this value would report the wrong error
        /// kind.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.IndexOutOfBounds;
            }
        }

        /// <summary>This method fills the SerializationInfo with the class, class name and throwable
        /// needed to serialize this object.</summary>
        public override void GetObjectData(SerializationInfo info,StreamingContext context)
        {
			// Adds no fields of its own, so the serialized form is exactly what the base class
			// writes.
			base.GetObjectData(info,context);
        }
    }
    #endregion

    #region SpcfInvalidFactoryStateException.cs
    
    /// <summary>
    /// This exception is thrown when an invalid state is stored in the Factory.
    /// This exception is specific to the Portability architecture component module.
    /// </summary>
    [Serializable]
    internal class SpcfInvalidFactoryStateException : SpcfPortabilityModuleException
    {
        /// <summary>The serial version UID is here to satisfy the requirements for serializeable classes.</summary>
        private const long serialVersionUID = - 4632784395166753893L;
        /// <summary>
        /// Fixed text set by a field initializer, unlike the sibling exceptions, which read their
        /// default from the error entry in a static constructor.
        /// </summary>
        private static System.String sMessage = "Invalid factory state.";

        /// <summary>
        /// Serialization constructor needed to rebuild a serialized instance.
        /// </summary>
        public SpcfInvalidFactoryStateException(SerializationInfo info,StreamingContext context) : base(info,context){}

        /// <summary>Creates a SpcfInvalidFactoryStateException with a default message.</summary>
        public SpcfInvalidFactoryStateException():base(sMessage)
        {
        }

        /// <summary>Creates a SpcfInvalidFactoryStateException with a custom message, defined by the user.</summary>
        /// <param name="message">The message that will appear when the exception is thrown.</param>
        public SpcfInvalidFactoryStateException(System.String message):base(message)
        {
        }

        /// <summary>Creates a SpcfInvalidFactoryStateException with a custom message, defined by the user, and the exception caught.
        /// When the inserted parameters are invalid, in addition to the Exception's message, 
        /// the original exception's message is displayed.</summary>
        /// <param name="message">The message that will appear when the exception is thrown.</param>
        /// <param name="e">The exception caught.</param>
        public SpcfInvalidFactoryStateException(System.String message, System.Exception e):base(message, e)
        {
        }

        /// <summary>Creates a SpcfInvalidFactoryStateException, using the exception caught. When the inserted parameters are invalid,
        /// in addition to the Exception's message, the original exception's message is displayed.</summary>
        /// <param name="e">The exception caught.</param>
        public SpcfInvalidFactoryStateException(System.Exception e):base(e)
        {
        }

        ///<summary>Creates a SpcfInvalidFactoryStateException with a default message.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfInvalidFactoryStateException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>Creates a SpcfInvalidFactoryStateException with a custom message, defined by the user.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="message">The message that will appear when the exception is thrown.</param>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfInvalidFactoryStateException(System.String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>Creates a SpcfInvalidFactoryStateException with a custom message, defined by the user, and the exception caught.
        /// When the inserted parameters are invalid, in addition to the Exception's message, the original exception's message is displayed.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="message">The message that will appear when the exception is thrown.</param>
        /// <param name="e">The exception caught.</param>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfInvalidFactoryStateException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>Creates a SpcfInvalidFactoryStateException, using the exception caught.
        /// When the inserted parameters are invalid, in addition to the Exception's message, 
        /// the original exception's message is displayed.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="e">The exception caught.</param>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfInvalidFactoryStateException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// Reports the InvalidFactoryState entry for this type.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.InvalidFactoryState;
            }
        }

        /// <summary>This method fills the SerializationInfo with the class, class name and throwable
        /// needed to serialize this object.</summary>
        public override void GetObjectData(SerializationInfo info,StreamingContext context)
        {
            // Only delegates to the base class. There is no extra state to store.
            base.GetObjectData(info, context);
        }
    }

    #endregion

    #region SpcfInvalidOperationException.cs
    /// <summary>This runtime exception is thrown when the method call is invalid 
    /// for the object's current state, or when an operation attempted at current 
    /// state will not only fail, but also leave it in a different state that was 
    /// not expected. As this exception is a runtime exception, a try/catch block is not necessary
    /// to use it. This exception is specific to the Portability architecture component
    /// module.
    /// </summary>
    [Serializable]
    internal class SpcfInvalidOperationException : SpcfPortabilityModuleException
    {
        /// <summary>The serial version UID is here to satisfy the requirements for serializeable classes.</summary>
        private const long serialVersionUID = - 1665323515580831033L;
        /// <summary>
        /// Set once per type by the static constructor from the InvalidOperation entry.
        /// Constructors without a message pass it to the base class.
        /// </summary>
        private static string sMessage;

        /// <summary>
        /// Serialization constructor needed to rebuild a serialized instance.
        /// </summary>
        public SpcfInvalidOperationException(SerializationInfo info,StreamingContext context) : base(info,context){}

        static SpcfInvalidOperationException()
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.InvalidOperation.Id);
        }
        /// <summary>Creates a SpcfInvalidOperationException with a default message.</summary>
        public SpcfInvalidOperationException() : base(sMessage)
        {
        }

        ///<summary>Creates a SpcfInvalidOperationException with a custom message, defined by the user.</summary>
        ///<param name="message">The message that will appear when the exception is thrown.</param>
        public SpcfInvalidOperationException(System.String message):base(message)
        {
        }

        ///<summary>Creates a SpcfInvalidOperationException with a custom message, defined by the user, and the exception caught.
        /// When the inserted parameters are invalid, in addition to the Exception's message, 
        /// the original exception's message is displayed.</summary>
        ///<param name="message">The message that will appear when the exception is thrown.</param>
        ///<param name="e">The exception caught.</param>
        public SpcfInvalidOperationException(System.String message, System.Exception e):base(message, e)
        {
        }

        ///<summary>Creates a SpcfInvalidOperationException, using the exception caught. 
        /// When the inserted parameters are invalid, in addition to the Exception's message, 
        /// the original exception's message is displayed.</summary>
        ///<param name="e">The exception caught.</param>
        public SpcfInvalidOperationException(System.Exception e):base(e)
        {
        }

        ///<summary>Creates a SpcfInvalidOperationException with a default message.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfInvalidOperationException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
		{
		}

        ///<summary>Creates a SpcfInvalidOperationException with a custom message, defined by the user.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        /// <param name="message">The message that will appear when the exception is thrown.</param>
        public SpcfInvalidOperationException(System.String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
		{
		}

        ///<summary>Creates a SpcfInvalidOperationException with a custom message, defined by the user, and the exception caught.
        /// When the inserted parameters are invalid, in addition to the Exception's message, the original exception's message is displayed.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        /// <param name="message">The message that will appear when the exception is thrown.</param>
        /// <param name="e">The exception caught.</param>
        public SpcfInvalidOperationException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
		{
		}

        ///<summary>Creates a SpcfInvalidOperationException, using the exception caught.
        /// When the inserted parameters are invalid, in addition to the Exception's message, 
        /// the original exception's message is displayed.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        /// <param name="e">The exception caught.</param>
        public SpcfInvalidOperationException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
		{
		}

        /// <summary>
        /// Reports the InvalidOperation entry for this type.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.InvalidOperation;
            }
        }

        /// <summary>This method fills the SerializationInfo with the class, class name and throwable
        /// needed to serialize this object.</summary>
        public override void GetObjectData(SerializationInfo info,StreamingContext context)
        {
			// Only delegates to the base class. There is no extra state to store.
			base.GetObjectData(info,context);
        }
    }
    #endregion

    #region SpcfNotInitializedException.cs

	/// <summary>This runtime exception is thrown when an object's fields have not been 
	/// properly initialized. As this exception is a runtime exception, a try/catch 
	/// block is not necessary to use it. This exception is specific to the Portability
	/// architecture component module.
	/// </summary>
	[Serializable]
	internal class SpcfNotInitializedException : SpcfPortabilityModuleException
	{
		/// <summary>The serial version UID is here to satisfy the requirements for serializeable classes.</summary>
		private const long serialVersionUID = - 8712876780626512124L;

		/// <summary>
		/// Default text from the NotInitialized entry. GetErrorMessage also uses it as the prefix
		/// for messages that name an argument.
		/// </summary>
		private static string sMessage;

		/// <summary>
		/// Serialization constructor needed to rebuild a serialized instance.
		/// </summary>
		public SpcfNotInitializedException(SerializationInfo info, StreamingContext context): base(info,context){}

        static SpcfNotInitializedException()
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.NotInitialized.Id);
        }

		/// <summary>
		/// Appends the argument name, for example "&lt;default text&gt; Argument: port". A null
		/// name leaves nothing after "Argument: ". Unlike its siblings, this type treats its string
		/// parameter as an argument name, not as a full message.
		/// </summary>
		private static string GetErrorMessage(string argumentName)
		{
			return sMessage + " Argument: " + argumentName ;
		}
		
		/// <summary>Creates a SpcfNotInitializedException with a default message.</summary>
		public SpcfNotInitializedException():base(sMessage)
		{
		}
		
		/// <summary>Creates a SpcfNotInitializedException relative to the name
		/// of an invalid argument, given by an input parameter.</summary>
		/// <param name="argumentName">Name of the argument that is not initialized.</param>
		public SpcfNotInitializedException(System.String argumentName):base(GetErrorMessage(argumentName))
		{
		}
		
		/// <summary>Creates a SpcfNotInitializedException relative to the name
		/// of an invalid argument, given by an input parameter, 
		/// and the exception caught.
		/// When a method cannot be completed due to this error, the 
		/// original exception's message is displayed.</summary>
		/// <param name="argumentName">Name of the argument that is not initialized.</param>
		/// <param name="e">The exception caught.</param>
		public SpcfNotInitializedException(System.String argumentName, System.Exception e) : base(GetErrorMessage(argumentName), e)
		{
		}
		
		/// <summary>Creates a SpcfNotInitializedException, using the exception caught.
		/// When a method cannot be completed due to this error, the original exception's 
		/// message is displayed.</summary>
		/// <param name="e">The exception caught.</param>
		public SpcfNotInitializedException(System.Exception e):base(e)
		{
		}

        ///<summary>Creates a SpcfNotInitializedException with a default message.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfNotInitializedException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>Creates a SpcfNotInitializedException relative to the name
        /// of an invalid argument, given by an input parameter.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="argumentName">Name of the argument that is not initialized.</param>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfNotInitializedException(System.String argumentName, int applicationId, int architectureId, int moduleId)
            : base(GetErrorMessage(argumentName), applicationId, architectureId, moduleId)
        {
        }

        /// <summary>Creates a SpcfNotInitializedException relative to the name
        /// of an invalid argument, given by an input parameter, 
        /// and the exception caught.
        /// When a method cannot be completed due to this error, the 
        /// original exception's message is displayed.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="argumentName">Name of the argument that is not initialized.</param>
        /// <param name="e">The exception caught.</param>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfNotInitializedException(System.String argumentName, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(GetErrorMessage(argumentName), e, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>Creates a SpcfNotInitializedException, using the exception caught.
        /// When a method cannot be completed due to this error, the original exception's 
        /// message is displayed.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="e">The exception caught.</param>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfNotInitializedException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// Reports the NotInitialized entry for this type.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.NotInitialized;
            }
        }

        /// <summary>This method fills the SerializationInfo with the class, class name and throwable
        /// needed to serialize this object.</summary>
        public override void GetObjectData(SerializationInfo info,StreamingContext context)
        {
			// Only delegates to the base class. There is no extra state to store.
			base.GetObjectData(info,context);
        }
    }

    #endregion

    #region SpcfNullPointerException.cs

	/// <summary>This runtime exception is thrown when an invalid null value is used in 
	/// a produce step of a receive-execute-produce singlethreaded architecture components,
	/// or when an invalid null value is attributed to a component's field or variable.
	/// As this exception is a runtime exception, a try/catch block is not necessary
	/// to use it. This exception is specific to the Portability architecture component
	/// module.
	/// </summary>
	[Serializable]
	internal class SpcfNullPointerException:SpcfPortabilityModuleException
	{
		/// <summary>The serial version UID is here to satisfy the requirements for serializeable classes.</summary>
		private const long serialVersionUID = 6426383453519254284L;

		/// <summary>
		/// Set once per type by the static constructor from the NullPointer entry.
		/// </summary>
		private static string sMessage;

		/// <summary>
		/// Serialization constructor needed to rebuild a serialized instance.
		/// </summary>
		public SpcfNullPointerException(SerializationInfo info,StreamingContext context): base(info,context){}

        static SpcfNullPointerException()
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.NullPointer.Id);
        }
		
		/// <summary>Creates a SpcfNullPointerException with a default message.</summary>
		public SpcfNullPointerException():base(sMessage)
		{
		}
		
		/// <summary>Creates a SpcfNullPointerException with a custom message, defined by the user.</summary>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
		public SpcfNullPointerException(System.String message):base(message)
		{
		}
		
		/// <summary>Creates a SpcfNullPointerException with a custom message, defined by the user, and the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, 
		/// the original exception's message is displayed.</summary>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
		/// <param name="e">The exception caught.</param>
		public SpcfNullPointerException(System.String message, System.Exception e):base(message, e)
		{
		}

		/// <summary>Creates a SpcfNullPointerException, using the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, 
		/// the original exception's message is displayed.</summary>
		/// <param name="e">The exception caught.</param>
		public SpcfNullPointerException(System.Exception e):base(e)
		{
		}

        ///<summary>Creates a SpcfNullPointerException with a default message.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfNullPointerException(int applicationId, int architectureId, int moduleId)
            :base(sMessage, applicationId, architectureId, moduleId)
		{
		}
		
		/// <summary>Creates a SpcfNullPointerException with a custom message, defined by the user.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="applicationId">The application id.</param>
		/// <param name="architectureId">The architecture id.</param>
		/// <param name="moduleId">The module id.</param>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
        public SpcfNullPointerException(System.String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
		{
		}
		
		/// <summary>Creates a SpcfNullPointerException with a custom message, defined by the user, and the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, the original exception's message is displayed.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="applicationId">The application id.</param>
		/// <param name="architectureId">The architecture id.</param>
		/// <param name="moduleId">The module id.</param>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
		/// <param name="e">The exception caught.</param>
        public SpcfNullPointerException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
		{
		}

		/// <summary>Creates a SpcfNullPointerException, using the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, 
		/// the original exception's message is displayed.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="applicationId">The application id.</param>
		/// <param name="architectureId">The architecture id.</param>
		/// <param name="moduleId">The module id.</param>
		/// <param name="e">The exception caught.</param>
        public SpcfNullPointerException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
		{
		}

        /// <summary>
        /// Reports the NullPointer entry for this type.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.NullPointer;
            }
        }

        /// <summary>This method fills the SerializationInfo with the class, class name and throwable
        /// needed to serialize this object.</summary>
        public override void GetObjectData(SerializationInfo info,StreamingContext context)
        {
			// Only delegates to the base class. There is no extra state to store.
			base.GetObjectData(info,context);
        }
	}
    #endregion
    #region SpcfNumberFormatException.cs
	
    /// <summary>This runtime exception is thrown when an invalid number is used in a produce step of 
    /// a receive-execute-produce singlethreaded architecture components, or when an invalid 
    /// number is attributed to a component's field or variable. 
    /// As this exception is a runtime exception, a try/catch block is not necessary
    /// to use it. This exception is specific to the Portability architecture component
    /// module.
    /// </summary>
	[Serializable]
	internal class SpcfNumberFormatException:SpcfPortabilityModuleException
	{
		/// <summary>The serial version UID is here to satisfy the requirements for serializeable classes</summary>
		private const long serialVersionUID = - 7645987993550219991L;
		
		/// <summary>
		/// Set once per type by the static constructor from the NumberFormat entry.
		/// </summary>
		private static string sMessage;

		/// <summary>
		/// Serialization constructor needed to rebuild a serialized instance.
		/// </summary>
		public SpcfNumberFormatException(SerializationInfo info, StreamingContext context): base(info,context){}

        static SpcfNumberFormatException()
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.NumberFormat.Id);
        }
		
		/// <summary>Creates a SpcfNumberFormatException with a default message.</summary>
		public SpcfNumberFormatException():base(sMessage)
		{
		}
		
		/// <summary>Creates a SpcfNumberFormatException with a custom message, defined by the user.</summary>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
		public SpcfNumberFormatException(System.String message):base(message)
		{
		}

		/// <summary>Creates a SpcfNumberFormatException with a custom message, defined by the user, and the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, 
		/// the original exception's message is displayed.</summary>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
		/// <param name="e">The exception caught.</param>
		public SpcfNumberFormatException(System.String message, System.Exception e):base(message, e)
		{
		}
		
		/// <summary>Creates a SpcfNumberFormatException, using the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, 
		/// the original exception's message is displayed.</summary>
		/// <param name="e">The exception caught.</param>
		public SpcfNumberFormatException(System.Exception e):base(e)
		{
		}

        ///<summary>Creates a SpcfNumberFormatException with a default message.
        /// Outputs the original exception's message in the Log database table.</summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="architectureId">The architecture id.</param>
        /// <param name="moduleId">The module id.</param>
        public SpcfNumberFormatException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
		{
		}
		
		/// <summary>Creates a SpcfNumberFormatException with a custom message, defined by the user.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="applicationId">The application id.</param>
		/// <param name="architectureId">The architecture id.</param>
		/// <param name="moduleId">The module id.</param>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
        public SpcfNumberFormatException(System.String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
		{
		}
		
		/// <summary>Creates a SpcfNumberFormatException with a custom message, defined by the user, and the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, the original exception's message is displayed.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="applicationId">The application id.</param>
		/// <param name="architectureId">The architecture id.</param>
		/// <param name="moduleId">The module id.</param>
		/// <param name="message">The message that will appear when the exception is thrown.</param>
		/// <param name="e">The exception caught.</param>
        public SpcfNumberFormatException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
		{
		}
		
		/// <summary>Creates a SpcfNumberFormatException, using the exception caught.
		/// When the inserted parameters are invalid, in addition to the Exception's message, 
		/// the original exception's message is displayed.
		/// Outputs the original exception's message in the Log database table.</summary>
		/// <param name="applicationId">The application id.</param>
		/// <param name="architectureId">The architecture id.</param>
		/// <param name="moduleId">The module id.</param>
		/// <param name="e">The exception caught.</param>
        public SpcfNumberFormatException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
		{
		}

        /// <summary>
        /// Reports the NumberFormat entry for this type.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.NumberFormat;
            }
        }

        /// <summary>This method fills the SerializationInfo with the class, class name and throwable
        /// needed to serialize this object.</summary>
        public override void GetObjectData(SerializationInfo info,StreamingContext context)
        {
			// Only delegates to the base class. There is no extra state to store.
			base.GetObjectData(info,context);
        }
    }
    #endregion

    #region SpcfParamValidator.cs

    ///<summary>A support class for validating method parameters.
    /// </summary>
    internal abstract class SpcfParamValidator
    {

        /// <summary>
        /// Every member is static. The class is abstract, so it cannot be instantiated, even though
        /// this constructor is public.
        /// </summary>
        public SpcfParamValidator()
        {
        }

        ///<summary>Checks if the contents of the variable is positive.</summary>
        ///<param name="variable">The parameter to be checked for validation.</param>
        ///<param name="variableName">The name of the parameter to be checked for validation.</param>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified are not positive.</exception>
        public static void CheckIsPositive(long variable, String variableName)
        {
            // The name is checked before the value. A null or empty name fails with "variableName"
            // even when the value itself is valid.
            CheckIsNotNullOrEmptyString(variableName, "variableName");

            // Zero is rejected here. CheckIsNonNegative is the check that allows zero.
            if (variable <= 0)
            {
                // The value is passed as text, for example -5 becomes "-5".
                throw new SpcfArgumentOutOfRangeException(variableName, "" + variable);
            }
        }

        ///<summary>Checks if the contents of the variable is positive.</summary>
        ///<param name="variable">The parameter to be checked for validation.</param>
        ///<param name="variableName">The name of the parameter to be checked for validation.</param>
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified are not positive.</exception>
        public static void CheckIsPositive(long variable, String variableName,
                        int applicationId, int architectureId, int moduleId)
        {
            // The name check carries the same ids, so a bad name is reported against the caller's
            // application, architecture and module.
            CheckIsNotNullOrEmptyString(variableName, "variableName",
                                        applicationId, architectureId,
                                        moduleId);

            if (variable <= 0)
            {
                throw new SpcfArgumentOutOfRangeException(variableName, "" + variable,
                                                           applicationId, architectureId,
                                                           moduleId);
            }
        }

        ///<summary>Checks if the contents of the variable is positive or zero.</summary>
        ///<param name="variable">The parameter to be checked for validation.</param>
        ///<param name="variableName">The name of the parameter to be checked for validation.</param>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified 
        /// are not positive or zero.</exception>
        public static void CheckIsNonNegative(long variable, String variableName)
        {
            // The name is checked first, exactly as in CheckIsPositive.
            CheckIsNotNullOrEmptyString(variableName, "variableName");

            // Only strictly negative values fail, so 0 passes.
            if (variable < 0)
            {
                throw new SpcfArgumentOutOfRangeException(variableName, "" + variable);
            }
        }

        ///<summary>Checks if the contents of the variable is positive or zero.</summary>
        ///<param name="variable">The parameter to be checked for validation.</param>
        ///<param name="variableName">The name of the parameter to be checked for validation.</param>	
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified are not
        /// positive or zero.</exception>
        public static void CheckIsNonNegative(long variable, String variableName,
                                        int applicationId, int architectureId,
                                        int moduleId)
        {
            CheckIsNotNullOrEmptyString(variableName, "variableName",
                                        applicationId, architectureId,
                                        moduleId);

            if (variable < 0)
            {
                throw new SpcfArgumentOutOfRangeException(variableName, "" + variable,
                                                           applicationId, architectureId,
                                                           moduleId);
            }
        }

        ///<summary>Checks if the contents of the object channel is not null.</summary>
        ///<param name="variable">The parameter to be checked for validation.</param>
        ///<param name="variableName">The name of the parameter to be checked for validation.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the name of the variable specified 
        /// is an empty string.</exception>
        public static void CheckIsNotNull(Object variable, String variableName)
        {
            // The order of checks matters. A missing name is reported as null, an empty name as
            // out of range, and only then is the value itself checked. CheckIsNotNullOrEmptyString
            // relies on this method for its null check, so it cannot check the name through that
            // method without recursing.
            if (variableName == null)
            {
                throw new SpcfArgumentNullException("variableName");
            }

            if (variableName.Length == 0)
            {
                // The reported value is the two-character text "" so that an empty name is visible
                // in the message.
                throw new SpcfArgumentOutOfRangeException("variableName", "\"\"");
            }

            if (variable == null)
            {
                throw new SpcfArgumentNullException(variableName);
            }
        }

        ///<summary>Checks if the contents of the object channel is not null.</summary>
        ///<param name="variable">The parameter to be checked for validation.</param>
        ///<param name="variableName">The name of the parameter to be checked for validation.</param>
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the name of the variable specified 
        /// is an empty string.</exception>
        public static void CheckIsNotNull(Object variable, String variableName,
                                        int applicationId, int architectureId,
                                        int moduleId)
        {
            // The checks run in the same order as the overload without ids, and each failure
            // carries the caller's ids.
            if (variableName == null)
            {
                throw new SpcfArgumentNullException("variableName",
                                                     applicationId, architectureId,
                                                     moduleId);
            }

            if (variableName.Length == 0)
            {
                throw new SpcfArgumentOutOfRangeException("variableName", "\"\"",
                                                           applicationId, architectureId,
                                                           moduleId);
            }

            if (variable == null)
            {
                throw new SpcfArgumentNullException(variableName,
                                                     applicationId, architectureId,
                                                     moduleId);
            }
        }

        ///<summary>Checks if the contents of the object channel is not null.</summary>
        ///<param name="variable">The parameter to be checked for validation.</param>
        ///<param name="index">The index of the parameter to be checked for validation.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        public static void CheckIsNotNull(Object variable, int index)
        {
            // There is no name to check. The position is reported as text, for example index 3
            // becomes "3".
            if (variable == null)
            {
                throw new SpcfArgumentNullException("" + index);
            }
        }

        ///<summary>Checks if the contents of the object channel is not null.</summary>
        ///<param name="variable">The parameter to be checked for validation.</param>
        ///<param name="index">The index of the parameter to be checked for validation.</param>
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        public static void CheckIsNotNull(Object variable, int index,
                                        int applicationId, int architectureId,
                                        int moduleId)
        {
            if (variable == null)
            {
                throw new SpcfArgumentNullException("" + index,
                                                     applicationId, architectureId,
                                                     moduleId);
            }
        }

        ///<summary>Checks if the contents of a string variable is not null or empty.</summary>
        ///<param name="variable">The string to be checked for validation.</param>
        ///<param name="variableName">The name of the string to be checked for validation.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified 
        /// are an empty string.</exception>
        public static void CheckIsNotNullOrEmptyString(String variable, String variableName)
        {
            // A null string fails here with SpcfArgumentNullException before Length is read. An
            // invalid name also fails here.
            SpcfParamValidator.CheckIsNotNull(variable, variableName);

            // Only a zero-length string fails. Whitespace such as " " passes. Use
            // CheckIsNotNullOrBlankString to reject it.
            if (variable.Length == 0)
            {
                throw new SpcfArgumentOutOfRangeException(variableName, "\"\"");
            }
        }

        ///<summary>Checks if the contents of a string variable is not null or empty.</summary>
        ///<param name="variable">The string to be checked for validation.</param>
        ///<param name="variableName">The name of the string to be checked for validation.</param>
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified 
        /// are an empty string.</exception>
        public static void CheckIsNotNullOrEmptyString(String variable, String variableName,
                                                        int applicationId, int architectureId,
                                                        int moduleId)
        {
            SpcfParamValidator.CheckIsNotNull(variable, variableName,
                                               applicationId, architectureId,
                                               moduleId);

            if (variable.Length == 0)
            {
                throw new SpcfArgumentOutOfRangeException(variableName, "\"\"",
                                                           applicationId, architectureId,
                                                           moduleId);
            }
        }

        ///<summary>Checks if the contents of a string variable is not null or empty or blank.</summary>
        ///<param name="variable">The string to be checked for validation.</param>
        ///<param name="variableName">The name of the string to be checked for validation.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified 
        /// are an empty string.</exception>
        public static void CheckIsNotNullOrBlankString(String variable, String variableName)
        {
            SpcfParamValidator.CheckIsNotNull(variable, variableName);

            // Trim removes leading and trailing whitespace, so "   " fails while " a " passes. The
            // string itself is not changed.
            if (variable.Trim().Length == 0)
            {
                // Blank input is reported with the same "" text as empty input, so the message
                // does not tell the two apart.
                throw new SpcfArgumentOutOfRangeException(variableName, "\"\"");
            }
        }

        ///<summary>Checks if the contents of a string variable is not null or empty or blank.</summary>
        ///<param name="variable">The string to be checked for validation.</param>
        ///<param name="variableName">The name of the string to be checked for validation.</param>
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified 
        /// are an empty string.</exception>
        public static void CheckIsNotNullOrBlankString(String variable, String variableName,
                                                        int applicationId, int architectureId,
                                                        int moduleId)
        {
            SpcfParamValidator.CheckIsNotNull(variable, variableName,
                                               applicationId, architectureId,
                                               moduleId);

            if (variable.Trim().Length == 0)
            {
                throw new SpcfArgumentOutOfRangeException(variableName, "\"\"",
                                                           applicationId, architectureId,
                                                           moduleId);
            }
        }

        ///<summary>Checks if the contents of an array variable is not null or empty.</summary>
        ///<param name="variable">The array to be checked for validation.</param>
        ///<param name="variableName">The name of the array to be checked for validation.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        ///<exception cref="SpcfIllegalArgumentException">Thrown when the contents of the variable specified 
        /// are an empty array.</exception>
        public static void CheckIsNotNullOrEmptyArray(System.Object[] variable, String variableName)
        {
            // A null array fails with SpcfArgumentNullException.
            SpcfParamValidator.CheckIsNotNull(variable, variableName);

            // An empty array raises SpcfIllegalArgumentException, not the out-of-range type used
            // for empty strings. The message is, for example, "Empty array- items".
            if (variable.Length == 0)
            {
                throw new SpcfIllegalArgumentException("Empty array- " + variableName);
            }
        }

        ///<summary>Checks if the contents of an array variable is not null or empty.</summary>
        ///<param name="variable">The array to be checked for validation.</param>
        ///<param name="variableName">The name of the array to be checked for validation.</param>
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the contents of the variable specified 
        /// are null.</exception>
        ///<exception cref="SpcfIllegalArgumentException">Thrown when the contents of the variable specified 
        /// are an empty array.</exception>
        public static void CheckIsNotNullOrEmptyArray(System.Object[] variable, String variableName,
                                                        int applicationId, int architectureId,
                                                        int moduleId)
        {
            SpcfParamValidator.CheckIsNotNull(variable, variableName,
                                               applicationId, architectureId,
                                               moduleId);

            if (variable.Length == 0)
            {
                throw new SpcfIllegalArgumentException("Empty array- " + variableName,
                                                        applicationId, architectureId,
                                                        moduleId);
            }
        }

        ///<summary>Checks if the contents of the passed boolean variable is true.</summary>
        ///<param name="variable">The boolean variable to be checked for validation.</param>	
        ///<param name="variableName">The name of the variable to be checked for validation.</param>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified 
        /// are false.</exception>
        public static void CheckIsTrue(bool variable, String variableName)
        {
            // The name must be non-empty even though it is only used in the exception raised for
            // false.
            SpcfParamValidator.CheckIsNotNullOrEmptyString(variableName, "variableName");

            if (!variable)
            {
                // The reported value is the literal text "false".
                throw new SpcfArgumentOutOfRangeException(variableName, "false");
            }
        }

        ///<summary>Checks if the contents of the passed boolean variable is true.</summary>
        ///<param name="variable">The boolean variable to be checked for validation.</param>	
        ///<param name="variableName">The name of the variable to be checked for validation.</param>
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentOutOfRangeException">Thrown when the contents of the variable specified 
        /// are false.</exception>
        public static void CheckIsTrue(bool variable, String variableName,
                                        int applicationId, int architectureId,
                                        int moduleId)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(variableName, "variableName",
                                                            applicationId, architectureId,
                                                            moduleId);

            if (!variable)
            {
                throw new SpcfArgumentOutOfRangeException(variableName, "false",
                                                           applicationId, architectureId,
                                                           moduleId);
            }
        }

        ///<summary>Checks if the contents of the passed boolean variable is true.</summary>
        ///<param name="variable">The boolean variable to be checked for validation.</param>	
        ///<param name="variableName">The name of the variable to be checked for validation.</param>
        ///<param name="message">The message to be printed</param>
        ///<exception cref="SpcfIllegalArgumentException">Thrown when the contents of the variable specified 
        /// are false.</exception>
        public static void CheckIsTrue(bool variable, String variableName, String message)
        {
            // Both texts are validated before the condition is tested, so an empty message fails
            // even when variable is true.
            SpcfParamValidator.CheckIsNotNullOrEmptyString(variableName, "variableName");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(message, "message");

            if (!variable)
            {
                // The thrown exception carries only the message. The variable name is not
                // included.
                throw new SpcfIllegalArgumentException(message);
            }
        }

        ///<summary>Checks if the contents of the passed boolean variable is true.</summary>
        ///<param name="variable">The boolean variable to be checked for validation.</param>	
        ///<param name="variableName">The name of the variable to be checked for validation.</param>
        ///<param name="message">The message to be printed</param>
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfIllegalArgumentException">Thrown when the contents of the variable specified 
        /// are false.</exception>
        public static void CheckIsTrue(bool variable, String variableName, String message,
                                        int applicationId, int architectureId,
                                        int moduleId)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(variableName, "variableName",
                                                            applicationId, architectureId,
                                                            moduleId);
            SpcfParamValidator.CheckIsNotNullOrEmptyString(message, "message",
                                                            applicationId, architectureId,
                                                            moduleId);

            if (!variable)
            {
                throw new SpcfIllegalArgumentException(message,
                                                        applicationId, architectureId,
                                                        moduleId);
            }
        }

        ///<summary>Checks if the combination of buffer, offset and count is valid.</summary>
        ///<param name="buffer">The byte buffer to be checked for validation.</param>
        ///<param name="offset">The starting point of the byte buffer to be checked for validation.</param>
        ///<param name="count">The number of bytes of the buffer to be checked for validation.</param>	
        ///<exception cref="SpcfArgumentNullException">Thrown when the buffer is null.</exception>
        ///<exception cref="SpcfIndexOutOfBoundsException">Thrown when the combination 
        ///of buffer, offset and count is invalid.</exception>
        public static void CheckArrayParams(byte[] buffer, int offset, int count)
        {
            // These checks run in order: a null buffer, a negative offset, then a negative count.
            // The first failure wins.
            SpcfParamValidator.CheckIsNotNull(buffer, "Buffer");
            SpcfParamValidator.CheckIsNonNegative(offset, "Offset");
            SpcfParamValidator.CheckIsNonNegative(count, "Count");

            // The slice must end inside the buffer. With Length 10, offset 4 and count 6 pass,
            // count 7 fails. Offset 10 with count 0 is allowed as an empty slice at the end.
            if (offset + count > buffer.Length)
            {
                throw new SpcfIndexOutOfBoundsException("Offset + count cannot be greater than the size of the buffer.");
            }
        }

        ///<summary>Checks if the combination of buffer, offset and count is valid.</summary>
        ///<param name="buffer">The byte buffer to be checked for validation.</param>
        ///<param name="offset">The starting point of the byte buffer to be checked for validation.</param>
        ///<param name="count">The number of bytes of the buffer to be checked for validation.</param>	
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the buffer is null.</exception>
        ///<exception cref="SpcfIndexOutOfBoundsException">Thrown when the combination 
        ///of buffer, offset and count is invalid.</exception>
        public static void CheckArrayParams(byte[] buffer, int offset, int count,
                                            int applicationId, int architectureId,
                                            int moduleId)
        {
            // The checks run in the same order as the overload without ids, and each failure
            // carries the caller's ids.
            SpcfParamValidator.CheckIsNotNull(buffer, "Buffer",
                                               applicationId, architectureId,
                                               moduleId);
            SpcfParamValidator.CheckIsNonNegative(offset, "Offset",
                                                   applicationId, architectureId,
                                                   moduleId);
            SpcfParamValidator.CheckIsNonNegative(count, "Count",
                                                   applicationId, architectureId,
                                                   moduleId);

            // The same bound as the byte overload: offset + count may equal Length but not exceed
            // it.
            if (offset + count > buffer.Length)
            {
                throw new SpcfIndexOutOfBoundsException("Offset + count cannot be greater than the size of the buffer.",
                                                         applicationId, architectureId,
                                                         moduleId);
            }
        }

        ///<summary>Checks if the combination of buffer, offset and count is valid.</summary>
        ///<param name="buffer">The char buffer to be checked for validation.</param>
        ///<param name="offset">The starting point of the char buffer to be checked for validation.</param>
        ///<param name="count">The number of characters of the buffer to be checked for validation.</param>	
        ///<exception cref="SpcfArgumentNullException">Thrown when the buffer is null.</exception>
        ///<exception cref="SpcfIndexOutOfBoundsException">Thrown when the combination 
        ///of buffer, offset and count is invalid.</exception>
        public static void CheckArrayParams(char[] buffer, int offset, int count)
        {
            // Unlike the byte overloads, the checks are wrapped so that range failures surface as
            // index errors.
            try
            {
                SpcfParamValidator.CheckIsNotNull(buffer, "Buffer");
                SpcfParamValidator.CheckIsNonNegative(offset, "Offset");
                SpcfParamValidator.CheckIsNonNegative(count, "Count");

                // With Length 5, offset 2 and count 3 pass, count 4 fails.
                if (offset + count > buffer.Length)
                {
                    throw new SpcfIndexOutOfBoundsException("Offset + count cannot be greater than the size of the buffer.");
                }
            }
            catch (SpcfArgumentOutOfRangeException e)
            {
                // A negative offset or count from the non-negative checks is rethrown as
                // SpcfIndexOutOfBoundsException, with the original exception inside it.
                throw new SpcfIndexOutOfBoundsException(e);
            }
        }

        ///<summary>Checks if the combination of buffer, offset and count is valid.</summary>
        ///<param name="buffer">The char buffer to be checked for validation.</param>
        ///<param name="offset">The starting point of the buffer to be checked for validation.</param>
        ///<param name="count">The number of characters of the buffer to be checked for validation.</param>	
        ///<param name="applicationId">The application id.</param>
        ///<param name="architectureId">The architecture id.</param>
        ///<param name="moduleId">The module id.</param>
        ///<exception cref="SpcfArgumentNullException">Thrown when the buffer is null.</exception>
        ///<exception cref="SpcfIndexOutOfBoundsException">Thrown when the combination 
        ///of buffer, offset and count is invalid.</exception>
        public static void CheckArrayParams(char[] buffer, int offset, int count,
                                            int applicationId, int architectureId,
                                            int moduleId)
        {
            // The same conversion as the overload without ids, keeping the caller's ids on both
            // the original and the rethrown exception.
            try
            {
                SpcfParamValidator.CheckIsNotNull(buffer, "Buffer",
                                                   applicationId, architectureId,
                                                   moduleId);
                SpcfParamValidator.CheckIsNonNegative(offset, "Offset",
                                                       applicationId, architectureId,
                                                       moduleId);
                SpcfParamValidator.CheckIsNonNegative(count, "Count",
                                                       applicationId, architectureId,
                                                       moduleId);

                if (offset + count > buffer.Length)
                {
                    throw new SpcfIndexOutOfBoundsException("Offset + count cannot be greater than the size of the buffer.",
                                                             applicationId, architectureId,
                                                             moduleId);
                }
            }
            catch (SpcfArgumentOutOfRangeException e)
            {
                // A range failure is rewrapped as an index error that carries the same ids.
                throw new SpcfIndexOutOfBoundsException(e,
                                                         applicationId, architectureId,
                                                         moduleId);
            }
        }
    }
    #endregion
}
