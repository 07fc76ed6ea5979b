using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace  Intuit.Dalvevik.Map.Base.Config 
{
    /// <summary>
    /// This is the base abstract class for all XML based configuration providers.
    /// It contains code that is common for all the XML based configuratin providers
    /// and is supposed to be sub classed by all XML based configuration providers.
    /// </summary>
    [Localizable(false)]
    public abstract class BaseAbstractXmlConfigurationProvider 
    : IBaseConfigurationProvider
    {
        /// <summary>
        /// Absolute path to the configuration file.
        /// </summary>
        private string mFileName;
        
        /// <summary>
        /// Node name for the parent node in the file, under which
        /// are placed all the configuration entries.
        /// </summary>
        private string mNodeName;        

        /// <summary>
        /// A flag to indicate whether the configuration file is optional or not.
        /// If it is not optional then an Exception is thrown if the configuration file
        /// is not present.
        /// </summary>
        private bool mOptional;

        /// <summary>
        /// A flag to indicate if the configuration is embedded in an
        /// assembly as yet another assembly resource instead of being
        /// saved as a seperate physical file.
        /// </summary>
        private bool mEmbedded;

        /// <summary>
        /// The name of the the assembly in which the embedded file is stored.
        /// </summary>
        private string mEmbeddedAssembly;

        /// <summary>
        /// This flag is set to true by subclasses once the provider has been initialized.
        /// </summary>
        protected bool mInitialized;

        #region IBaseConfigurationProvider Members

        /// <summary>
        /// Load the configuration from the XML file.
        /// The XML configuration consists of both the default configuration
        /// and the distribution specific configuration.
        /// </summary>
        /// <param name="configConstants">Configuration constants that can be used to substitute variables in the configuration file.</param>
        /// <returns>An object that implements the <code>IConfiguration</code> interface.</returns>
        public abstract IBaseConfiguration Load(IBaseImmutableConfiguration configConstants);

        /// <summary>
        /// Store the provided configuration into the XML file.
        /// If an existing configuration is being updated then care should be taken to
        /// preserve the original contents of the XML file while updating it.
        /// </summary>
        /// <param name="config">The configuration to be stored.</param>
        public abstract void Store(IBaseConfiguration config);

        #endregion

    
        /// <summary>
        /// A flag to force all methods to return a new copy of the configuration.
        /// </summary>
        private bool mReturnCopy = true;

        /// <summary>
        /// Constructs an instance of the XML configuration provider.
        /// </summary>
        public BaseAbstractXmlConfigurationProvider() 
        {
        }
    
        /// <summary>
        /// Returns true if the current configuration file is optional.
        /// In the case of a non-optional file, an exception is thrown if
        /// the configuration cannot be loaded.
        /// </summary>
        protected bool Optional 
        {
            // Read by subclasses after Init has run; before that it is false, so a provider that
            // was never initialized behaves as if its file were required.
            get 
            {
                return mOptional;
            }
        }

        /// <summary>
        /// Tells if the underlying configuration is meant for read-only.
        /// If the system makes some change it will not be persisted because
        /// the underlying resource is embedded in a read-only binary instead
        /// of a directory that can be writen to.
        /// </summary>
        public bool Readonly 
        {
            // Read-only exactly when the source is embedded: both this and Embedded return the
            // same flag, so changing one meaning changes the other.
            get 
            {
                return mEmbedded;
            }
        }

        /// <summary>
        /// Indicates that the configuration file is embedded in an
        /// asembly instead of being placed in the file system.
        /// </summary>
        public bool Embedded 
        {
            get 
            {
                return mEmbedded;
            }
        }

        /// <summary>
        /// The name of the embedding assembly, if file is embedded.
        /// This name includes the version number, assembly culture and token.
        /// </summary>
        public string EmbeddedAssembly 
        {
            get 
            {
                return mEmbeddedAssembly;
            }
        }    

        /// <summary>
        /// Initialize the configuration provider using a dictionary
        /// of key-value pairs. The configuraiton provider uses the dictionary
        /// to locate the configuration file and also to see where the configuration
        /// entries are specified within the file.
        /// </summary>
        /// <param name="properties">
        /// Properties that configure the access to the underlying persistence for the configuration.
        /// </param>
        public virtual void Init(Dictionary<String, Object> properties) 
        {
            // Fails fast with ArgumentNullException; every later ContainsKey lookup would
            // otherwise throw NullReferenceException.
            if (properties == null) 
            {
                throw new ArgumentNullException("properties");
            }

            // assemble the properties
            String file = null;
            // The "as" cast leaves file null when the value is not a string, which then fails
            // validation below as a missing 'file' attribute rather than as a cast error.
            if (properties.ContainsKey("file")) 
            {
                file = properties["file"] as String;
            }

            if (properties.ContainsKey("node")) 
            {
                this.mNodeName = properties["node"] as String;
            }
            
            // These are direct casts, so a value of the wrong type (for example the string "true")
            // throws InvalidCastException here; absent keys keep the field defaults (false, and
            // true for returnCopy).
            if (properties.ContainsKey("optional")) 
            {
                this.mOptional = (bool) properties["optional"];
            }

            if (properties.ContainsKey("returnCopy")) 
            {
                this.mReturnCopy = (bool) properties["returnCopy"];
            }

            if (properties.ContainsKey("embedded"))
            {
                this.mEmbedded = (bool) properties["embedded"];
            }

            if (properties.ContainsKey("embeddedAssembly"))
            {
                // Unlike "file", this is a direct cast, so a non-string value throws
                // InvalidCastException instead of being treated as missing.
                this.mEmbeddedAssembly = (string) properties["embeddedAssembly"];
            }
         
            // compute the unqualified and qualified file names
            if (mEmbedded)
            {
                ValidateResource(file, mEmbeddedAssembly);
                this.mFileName = file;
            }
            else
            {
                this.mFileName = GetValidatedFileName(file, mOptional);
            }
        }

        /// <summary>
        /// Validate the properties specified for the resource.
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="assemblyName"></param>
        private static void ValidateResource(string resourceName, string assemblyName)
        {
            // Both checks throw MetaConfigEntryMissingException with the meta key ("xml.file" or
            // "xml.embeddedAssembly") so the caller can report which attribute of the xml element
            // is absent.
            if (BaseConfigUtils.IsStringBlank(resourceName)) 
            {
                throw new MetaConfigEntryMissingException(
                    "xml.file",
                    "Missing required 'file' attribute for <xml> element.");
            }

            if (BaseConfigUtils.IsStringBlank(assemblyName)) 
            {
                throw new MetaConfigEntryMissingException(
                    "xml.embeddedAssembly",
                    "'embeddedAssembly' attribute is required if 'embedded' attribute is true");
            }
        }
     
        /// <summary>
        /// Compute the fully-qualified configuration file name and check its validity.
        /// </summary>
        /// <param name="fileName">a file name</param>
        /// <param name="optional">the configuration file is optional</param>
        /// <returns>the fully-qualified file name</returns>
        /// <exception cref="MetaConfigEntryMissingException">the file name is blank</exception>
        /// <exception cref="MetaConfigEntryInvalidException">the file name is not valid, or the file does not exist but it is not optional</exception>
        private static string GetValidatedFileName(string fileName, bool optional)
        {
            // The blank check comes before path resolution, so an empty or whitespace name reports
            // a missing attribute rather than an invalid path.
            if (BaseConfigUtils.IsStringBlank(fileName)) 
            {
                throw new MetaConfigEntryMissingException(
                    "xml.file",
                    "Missing required 'file' attribute for <xml> element.");
            }

            try 
            {
                // The path helpers can raise these three exception types for malformed,
                // unsupported or overlong names. Each is wrapped as
                // MetaConfigEntryInvalidException, with the original kept as the inner exception.
                fileName = BaseConfigUtils.GetConfigurationFilePath(fileName);
            }
            catch(ArgumentException e) 
            {
                // ThrowInvalidFileNameException always throws, so execution never continues past
                // these catch blocks with an unresolved name.
                ThrowInvalidFileNameException(e, fileName);
            }
            catch(NotSupportedException e) 
            {
                ThrowInvalidFileNameException(e, fileName);
            }
            catch(PathTooLongException e) 
            {
                ThrowInvalidFileNameException(e, fileName);
            }

            // A missing file is tolerated only when optional; the check runs on the resolved path,
            // not on the name as configured.
            if(!optional && !File.Exists(fileName)) 
            {            
                throw new MetaConfigEntryInvalidException("The configuration file does not exist or can not be read: "+fileName);
            }
        
            // check size of the file
            BaseConfigUtils.CheckFileSize(fileName);

            return fileName;
        }
     
        /// <summary>
        /// Declared to return string but never returns; it always throws after building the
        /// message.
        /// </summary>
        private static string ThrowInvalidFileNameException(Exception e, string fileName) 
        {
            // Example: for file "a.xml" and inner message "Illegal characters in path." the text
            // is "The configuration file name 'a.xml' is not valid: Illegal characters in path.".
            StringBuilder message = new StringBuilder("The configuration file name '");
            message.Append(fileName);
            message.Append("' is not valid: ");
            message.Append(e.Message);

            throw new MetaConfigEntryInvalidException(message.ToString(), e);
        }

        /// <summary>
        /// Get the configuration file name read in from <code>Init</code>.
        /// </summary>
        /// <returns>the configuration file name</returns>
        protected string FullConfigurationFilePath 
        {
            get 
            {
                return mFileName;
            }
        }
    
        /// <summary>
        /// Get the configuration node name read in from <code>Init</code>.
        /// </summary>
        /// <returns>the configuration node name</returns>
        protected string NodeName 
        {
            get 
            {
                return mNodeName;
            }
        }

        /// <summary>
        /// Sanity check method to make sure that the configuration provider is in a valid state.
        /// </summary>
        protected void CheckState() 
        {
            // Only subclasses set mInitialized, so Init in this class alone does not make the
            // provider pass this check.
            if (!mInitialized) 
            {
                throw new InvalidOperationException("Instance has not been properly initialized.");
            }
        }

        /// <summary>
        /// Constructs an error message using the message provided and also the location of the current file and node.
        /// </summary>
        /// <param name="message">the basic error message</param>
        /// <returns>constructed error message</returns>
        protected string ConstructErrorMessage(string message) 
        {
            return ConstructErrorMessage(message, null);
        }

        /// <summary>
        /// Constructs an error message using the message provided and also the location of the current file and node.
        /// </summary>
        /// <param name="message">the basic error message</param>
        /// <param name="cause">the cause of the error, e.g. an exception</param>
        /// <returns>constructed error message</returns>
        protected string ConstructErrorMessage(string message, Exception cause) 
        {
            // Example: ("Bad value") with file "c:\x.xml" and no node gives "Bad value.
            // configurationFile='c:\x.xml' configurationParentNode='<root>'". A cause whose
            // message is blank adds nothing more.
            StringBuilder sb = new StringBuilder(message);

            sb.Append(". configurationFile='");
            sb.Append((FullConfigurationFilePath == null ? "<Unknown>" : FullConfigurationFilePath));
            sb.Append("' configurationParentNode='");
            sb.Append((NodeName == null ? "<root>" : NodeName));
            sb.Append("'");
      
            string causeMsg = (cause==null ? null : cause.Message);
            if (!BaseConfigUtils.IsStringBlank(causeMsg)) 
            {
                sb.Append(", error=");
                sb.Append(causeMsg);
            }

            return sb.ToString();
        }
        /// <summary>
        /// Defaults to true and changes only through the "returnCopy" entry passed to Init.
        /// </summary>
        public bool ReturnCopyRequired 
        {
            get 
            {
                return mReturnCopy;
            }
        }
    }
}
