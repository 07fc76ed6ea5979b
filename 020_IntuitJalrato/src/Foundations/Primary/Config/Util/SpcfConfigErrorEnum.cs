using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.Config.Util
{
    /// <summary> 
    /// 
    /// Enum class that identifies different error scenarios encountered in the 
    /// Service's ImportExport class or read/write operations. This enum needs to be mapped
    /// to an underlying integer when we wrap up the Marshal mechanism for use in EJBs. The
    /// constructor is private to ensure the integer id is not defined or mapped externally.
    /// For the time being, the actual mapping is internal to the Service code. We can just
    /// change the id of the enum to reflect any further categorization.
    /// 
    /// </summary>
    /// <seealso cref="SpcfIdentifierEnum"/>
    /// <accessRules>
    /// The enumeration represents a simple data structure and there are no security requirements.
    /// </accessRules>
    internal class SpcfConfigErrorEnum : SpcfIdentifierEnum
    {
        
        // private constructor to construct the error constants
        private SpcfConfigErrorEnum(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Internal error that is identified when there is an
        /// invalid conversion of the data types, such as string 
        /// to int
        /// </summary>
        public static readonly SpcfConfigErrorEnum InvalidConversion = new SpcfConfigErrorEnum(1);

        /// <summary>
        /// An internal error that is returned when there is no 
        /// configuration entry that corresponds to an internal identifier
        /// </summary>
        public static readonly SpcfConfigErrorEnum MissingConfig = new SpcfConfigErrorEnum(2);

        /// <summary>
        /// An internal error that is returned when any metaconfiguration 
        /// information is missing in any datafile
        /// </summary>
        public static readonly SpcfConfigErrorEnum MissingMetaConfig = new SpcfConfigErrorEnum(3);

        /// <summary>
        /// An internal error that represents an unknown problem while attempting
        /// to initialize the Configuration Service - such as FileNotFound,
        /// EJBHomeError or a RemoteException during the lookup
        /// </summary>
        public static readonly SpcfConfigErrorEnum Initialization = new SpcfConfigErrorEnum(4);

        /// <summary>
        /// An internal error that corresponds to any invalid configuration information
        /// such as a configuration that was successfully read but did not parse
        /// </summary>
        public static readonly SpcfConfigErrorEnum InvalidConfig = new SpcfConfigErrorEnum(5);

        /// <summary>
        /// An internal error that corresponds to any invalid configuration information
        /// such as a configuration that was successfully retrieved but did not parse
        /// </summary>
        public static readonly SpcfConfigErrorEnum InvalidMetaConfig = new SpcfConfigErrorEnum(6);

        /// <summary>
        /// An internal error that represents an unknown problem attempting to load a 
        /// configuration resource - such as IOException, FileNotFound, PermissionDenied
        /// for a URL, EJB unavailable etc.
        /// </summary>
        public static readonly SpcfConfigErrorEnum LoadConfigError = new SpcfConfigErrorEnum(7);

        /// <summary>
        /// An internal error that represents an unknown problem attempting to store a 
        /// configuration resource - such as IOException, FileNotFound, PermissionDenied
        /// for a URL, EJB unavailable etc.
        /// </summary>
        public static readonly SpcfConfigErrorEnum UpdateConfigError = new SpcfConfigErrorEnum(8);
        
        /// <summary>
        /// An internal error that represents an unknown problem when trying to initialize
        /// a Configuration Provider - such as invalid path to file, SQLException, invalid
        /// URL, EJB unavailable etc.
        /// </summary>
        public static readonly SpcfConfigErrorEnum ProviderInitError = new SpcfConfigErrorEnum(9);

        /// <summary>
        /// An internal error that corresponds to any invalid configuration information
        /// that cannot be loaded by the configuration service.
        /// </summary>
        public static readonly SpcfConfigErrorEnum CannotLoadConfigError = new SpcfConfigErrorEnum(10);

        /// <summary>
        /// An internal error that corresponds to an attempt to update a config object
        /// in a resource which doesn't support updates (e.g. readonly or remote file).
        /// </summary>
        public static readonly SpcfConfigErrorEnum UpdateUnsupportedError = new SpcfConfigErrorEnum(11);

        /// <summary>
        /// An internal error that corresponds to an problem adding a listener for changes
        /// on a configuration
        /// </summary>
        public static readonly SpcfConfigErrorEnum ListenerFailedError = new SpcfConfigErrorEnum(12);

        /// <summary>
        /// An internal error reflecting that an attempt was made to load a configuration resource
        /// that was too big.
        /// </summary>
        public static readonly SpcfConfigErrorEnum FileTooBigError = new SpcfConfigErrorEnum(13);
    }
}
