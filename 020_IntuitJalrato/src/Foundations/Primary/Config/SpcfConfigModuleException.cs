/*
 * Defines the exceptions the configuration module raises: a failed change listener, an invalid
 * entry, a failed value conversion and a missing entry. An abstract base ties each one to the
 * Config architecture module and takes its numeric error id from an error enum that each concrete
 * class supplies. Each class keeps the key, value, listener or type involved in its own fields. It
 * writes those fields into SerializationInfo in GetObjectData and reads them back under the same
 * names in its serialization constructor. Several classes also rebuild Message from those fields
 * instead of keeping only the text passed to the constructor.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.Primary.Config.Util;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Foundations.Primary.Config
{
    /// <summary>
    /// Abstract so that every concrete exception has to name its SpcfConfigErrorEnum value. The
    /// inherited error-id and module properties are derived from that value.
    /// </summary>
    [Serializable]
    internal abstract class SpcfConfigModuleException : SpcfArchitectureException
    {
        #region Constructors

        public SpcfConfigModuleException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Only defers to the base. Subclasses call this first and then append their own fields, so
        /// the base data is always written before theirs.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public SpcfConfigModuleException(System.String message) : base(message)
        {
        }

        public SpcfConfigModuleException(System.String message, System.Exception cause) : base(message, cause)
        {
        }

        #endregion

        #region Protected Methods & Properties

        /// <summary>
        /// Takes the id from the subclass's SpcfConfigError. For example, a conversion failure
        /// reports the Id of SpcfConfigErrorEnum.InvalidConversion.
        /// </summary>
        protected override int ErrorIdForDefiningType
        {
            get { return SpcfConfigError.Id; }
        }

        protected override SpcfArchitectureModuleEnum SpcfArchitectureModule
        {
            get { return SpcfArchitectureModuleEnum.Config; }
        }

        #endregion

        #region Fields

        private const System.Int64 serialVersionUID = 5485612187754436427L;

        #endregion

        #region Properties

        /// <summary>
        /// Each concrete class returns a fixed value: ListenerFailedError, InvalidConfig,
        /// InvalidConversion or MissingConfig.
        /// </summary>
        internal abstract SpcfConfigErrorEnum SpcfConfigError
        {
            get;
        }

        #endregion
    }

    [Serializable]
    internal class SpcfConfigChangeNotificationException : SpcfConfigModuleException
    {
        #region Constructors

        /// <summary>
        /// The string keys read here must match the ones written in GetObjectData below. Renaming
        /// either side leaves the field unrestored after deserialization.
        /// </summary>
        public SpcfConfigChangeNotificationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            mListenerClassName = info.GetString("mListenerClassName");
            mModuleId = info.GetString("mModuleId");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("mListenerClassName", mListenerClassName);
            info.AddValue("mModuleId", mModuleId);
        }

        public SpcfConfigChangeNotificationException(System.String listenerClassName, System.String moduleId, System.String errorMsg, System.Exception cause) : base(errorMsg, cause)
        {
            mListenerClassName = listenerClassName;
            mModuleId = moduleId;
        }
        #endregion

        #region Protected Methods & Properties

        /// <summary>
        /// The placeholder is replaced by the constructor. C# runs field initializers before the
        /// base constructor call, so the assignment in the body wins.
        /// </summary>
        protected System.String mListenerClassName = "<N/A>";

        protected System.String mModuleId = "<N/A>";

        #endregion

        #region Properties

        public virtual System.String ListenerClassName
        {
            get { return mListenerClassName; }
        }

        public virtual System.String ConfigurationModuleId
        {
            get { return mModuleId; }
        }

        /// <summary>
        /// Appends the module, listener and cause to the base text. For example, base text "failed"
        /// with moduleId "m", listener "L" and an inner message "boom" gives "failed:  moduleId=m,
        /// listener=L, cause=boom". The ", cause=" part is left off when there is no inner
        /// exception or its message is null.
        /// </summary>
        public override System.String Message
        {
            get
            {
                SpcfStringBuilder msg = SpcfFactory.Instance.CreateStringBuilder(base.Message);
                msg.Append(":  moduleId=");
                msg.Append(mModuleId);
                msg.Append(", listener=");
                msg.Append(mListenerClassName);
                if (InnerException != null && InnerException.Message != null)
                {
                    msg.Append(", cause=");
                    msg.Append(InnerException.Message);
                }
                return msg.ToString();
            }
        }

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            get { return SpcfConfigErrorEnum.ListenerFailedError; }
        }

        #endregion

        #region Fields

        private const System.Int64 serialVersionUID = 6570596071885819469L;

        #endregion
    }

    [Serializable]
    internal class SpcfConfigInvalidException : SpcfConfigModuleException
    {
        #region Constructors

        public SpcfConfigInvalidException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            mId = info.GetString("mId");
            mConfigValue = info.GetString("mConfigValue");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("mId", mId);
            info.AddValue("mConfigValue", mConfigValue);
        }

        /// <param name="id">
        /// Invalid config entry id.
        /// </param>
        /// <param name="configValue">
        /// Configuration value (or null if not specified).
        /// </param>
        public SpcfConfigInvalidException(System.String id, System.String configValue) : this(id, configValue, "The configuration entry is invalid: id=" + id + ", value=" + configValue) 
        {
        }

        /// <param name="id">
        /// Invalid config entry id.
        /// </param>
        /// <param name="configValue">
        /// Configuration value (or null if not specified).
        /// </param>
        public SpcfConfigInvalidException(System.String id, System.String configValue, System.String message) : base(message + " id=" + id + ", value=" + configValue) 
        {
            // The two-argument constructor chains here with message "The configuration entry is
            // invalid: id=a, value=b". This constructor then appends " id=a, value=b", so the
            // final text carries the pair twice.
            mId = id;
            mConfigValue = configValue;
        }

        /// <param name="id">
        /// Invalid config entry id.
        /// </param>
        /// <param name="configValue">
        /// Configuration value (or null if not specified).
        /// </param>
        /// <param name="cause">
        /// Error that is the cause of this exception. 
        /// </param>
        public SpcfConfigInvalidException(System.String id, System.String configValue, System.Exception cause) : base("The configuration entry is invalid: id=" + id + ", value=" + configValue, cause)
        {
            // Builds the message once from id and value and keeps the cause as InnerException.
            // SpcfConfigConversionException uses this path for both of its constructors.
            mId = id;
            mConfigValue = configValue;
        }

        /// <summary>
        /// The message-only constructors leave Id and ConfigValue at their "&lt;NA&gt;" defaults.
        /// </summary>
        public SpcfConfigInvalidException(System.String message, System.Exception cause) : base(message, cause)
        {
        }

        public SpcfConfigInvalidException(System.String message) : base(message)
        {
        }

        #endregion

        #region Properties

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            get { return SpcfConfigErrorEnum.InvalidConfig; }
        }

        public virtual System.String Id
        {
            get { return mId; }
        }

        public virtual System.String ConfigValue
        {
            get { return mConfigValue; }
        }

        #endregion

        #region Fields

        private const System.Int64 serialVersionUID = -8711595295793464937L;

        /// <summary>
        /// These defaults remain only when an exception is built from a message alone; the id/value
        /// constructors overwrite both fields.
        /// </summary>
        protected System.String mId = "<NA>";

        protected System.String mConfigValue = "<NA>";

        #endregion
    }

    [Serializable]
    internal class SpcfConfigConversionException : SpcfConfigInvalidException
    {
        #region Constructors

        /// <summary>
        /// The base constructor restores mId and mConfigValue first. Only the target type name is
        /// read here, under the key written in GetObjectData.
        /// </summary>
        public SpcfConfigConversionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            mTargetType = info.GetString("mTargetType");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("mTargetType", mTargetType);
        }

        /// <param name="configKey"> 
        /// Configuration key.
        /// </param>
        /// <param name="configValue"> 
        /// Original configValue. 
        /// </param>
        /// <param name="targetType"> 
        /// Name of type to which value couldn't convert. 
        /// </param>
        public SpcfConfigConversionException(System.String configKey, System.String configValue, System.String targetType) : this(configKey, configValue, targetType, null)
        {
        }

        /// <param name="configKey"> 
        /// Configuration key.
        /// </param>
        /// <param name="configValue"> 
        /// Original configValue. 
        /// </param>
        /// <param name="targetType"> 
        /// Name of type to which value couldn't convert. 
        /// </param>
        /// <param name="cause"> 
        /// Error that is the cause of this exception. 
        /// </param>
        public SpcfConfigConversionException(System.String configKey, System.String configValue, System.String targetType, System.Exception cause) : base(configKey, configValue, cause)
        {
            // The three-argument constructor reaches this one with a null cause, so InnerException
            // is null and Message omits the error part.
            mTargetType = targetType;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returning Message makes ToString print only the rebuilt text, with no type name or stack
        /// trace.
        /// </summary>
        public override System.String ToString()
        {
            return Message;
        }

        #endregion

        #region Protected Methods & Properties

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            get { return SpcfConfigErrorEnum.InvalidConversion; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Ignores the base message and rebuilds the text on every read. For example, target
        /// "Int32", key "timeout", value "abc" and an inner message "bad format" give "Unable to
        /// convert configuration value to Int32: configKey=timeout, configValue=abc, error=bad
        /// format".
        /// </summary>
        public override System.String Message
        {
            get
            {
                SpcfStringBuilder msg = SpcfFactory.Instance.CreateStringBuilder();
                msg.Append("Unable to convert configuration value to ");
                msg.Append(mTargetType);
                msg.Append(": configKey=");
                msg.Append(Id);
                msg.Append(", configValue=");
                msg.Append(ConfigValue);
                if (InnerException != null && InnerException.Message != null)
                    msg.Append(", error=" + InnerException.Message);
                return msg.ToString();
            }
        }

        public virtual System.String TargetType
        {
            get { return mTargetType; }
        }

        #endregion

        #region Fields

        protected System.String mTargetType;

        private const System.Int64 serialVersionUID = 2625059719708205783L;

        #endregion
    }

    [Serializable]
    internal class SpcfConfigEntryMissingException : SpcfConfigModuleException
    {
        #region Constructors

        public SpcfConfigEntryMissingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Restores the id that the single field written in GetObjectData below holds.
            mMissingId = info.GetString("mMissingId");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("mMissingId", mMissingId);
        }

        /// <param name="missingId">
        /// Missing config entry id.
        /// </param>
        public SpcfConfigEntryMissingException(System.String missingId) : this(missingId, "Missing configuration entry: id=" + missingId)
        {
        }

        /// <param name="missingId">
        /// Missing config entry id.
        /// </param>
        /// <param name="message">
        /// Error message to include with id.
        /// </param>
        public SpcfConfigEntryMissingException(System.String missingId, System.String message) : base(message + " id=" + missingId)
        {
            // With only an id, for example "db.url", the message becomes "Missing configuration
            // entry: id=db.url id=db.url". The chained text already contains the id, and this
            // constructor appends it again.
            mMissingId = missingId;
        }

        #endregion

        #region Protected Methods & Properties

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            get { return SpcfConfigErrorEnum.MissingConfig; }
        }

        #endregion

        #region Properties

        public virtual System.String Id
        {
            get { return mMissingId; }
        }

        #endregion

        #region Fields

        private const System.Int64 serialVersionUID = -3800926994024085138L;

        protected System.String mMissingId;

        #endregion
    }
}
