using System;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// Base of the configuration module's exceptions; the manager lets these pass as they are and
    /// wraps any other error in one of them.
    /// </summary>
    [Serializable]
    public abstract class ConfigModuleException : Exception
    {
        protected ConfigModuleException(string message) : base(message) { }
        protected ConfigModuleException(string message, Exception cause) : base(message, cause) { }
    }

    /// <summary>The configuration manager could not be created or initialised.</summary>
    [Serializable]
    public class ConfigInitException : ConfigModuleException
    {
        public ConfigInitException(string message) : base(message) { }
        public ConfigInitException(string message, Exception cause) : base(message, cause) { }
    }

    /// <summary>A configuration entry or a loaded configuration is not valid.</summary>
    [Serializable]
    public class ConfigInvalidException : ConfigModuleException
    {
        public ConfigInvalidException(string message) : base(message) { }
        public ConfigInvalidException(string message, Exception cause) : base(message, cause) { }
    }

    /// <summary>An entry's value cannot be converted to the requested type.</summary>
    [Serializable]
    public class ConfigConversionException : ConfigInvalidException
    {
        public ConfigConversionException(string configKey, string configValue, string targetType, Exception cause)
            : base("Unable to convert the configuration entry to " + targetType + ": id=" + configKey + ", value=" + configValue, cause) { }
    }

    /// <summary>The meta configuration holds an invalid entry.</summary>
    [Serializable]
    public class MetaConfigEntryInvalidException : ConfigInvalidException
    {
        public MetaConfigEntryInvalidException(string message) : base(message) { }
        public MetaConfigEntryInvalidException(string message, Exception cause) : base(message, cause) { }
    }

    /// <summary>A required configuration entry is missing.</summary>
    [Serializable]
    public class ConfigEntryMissingException : ConfigModuleException
    {
        public ConfigEntryMissingException(string missingId) : this(missingId, "Missing configuration entry") { }
        public ConfigEntryMissingException(string missingId, string message) : base(message + " id=" + missingId) { }
    }

    /// <summary>A required meta configuration entry is missing.</summary>
    [Serializable]
    public class MetaConfigEntryMissingException : ConfigEntryMissingException
    {
        public MetaConfigEntryMissingException(string missingId, string message) : base(missingId, message) { }
    }

    /// <summary>A configuration file exceeds BaseConfigurationManager.OVERALL_FILE_SIZE_LIMIT.</summary>
    [Serializable]
    public class ConfigFileTooBigException : ConfigModuleException
    {
        public ConfigFileTooBigException(string fileName)
            : base("The configuration file exceeds " + BaseConfigurationManager.OVERALL_FILE_SIZE_LIMIT + " bytes: " + fileName) { }
    }

    /// <summary>A configuration provider failed.</summary>
    [Serializable]
    public class ConfigProviderException : ConfigModuleException
    {
        public ConfigProviderException(string message) : base(message) { }
        public ConfigProviderException(string message, Exception cause) : base(message, cause) { }
    }

    /// <summary>A configuration provider could not be initialised.</summary>
    [Serializable]
    public class ProviderInitException : ConfigProviderException
    {
        public ProviderInitException(string message, Exception cause) : base(message, cause) { }
    }

    /// <summary>A configuration provider could not load its configuration.</summary>
    [Serializable]
    public class ProviderLoadException : ConfigProviderException
    {
        public ProviderLoadException(string message, Exception cause) : base(message, cause) { }
    }

    /// <summary>A configuration could not be stored.</summary>
    [Serializable]
    public class ProviderUpdateException : ConfigProviderException
    {
        public ProviderUpdateException(string message) : base(message) { }
        public ProviderUpdateException(string message, Exception cause) : base(message, cause) { }
    }
}
