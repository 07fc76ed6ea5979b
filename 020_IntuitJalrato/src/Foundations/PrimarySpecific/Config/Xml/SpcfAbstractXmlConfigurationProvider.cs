using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config.Xml 
{
	/// <summary>
	///		Base class for configuration providers that loads configuration from Xml files.
	///		Subclasses must provide implementations for the <see cref="SpcfAbstractXmlConfigurationProvider.Load"/> 
	///		and <see cref="SpcfAbstractXmlConfigurationProvider.Store"/> methods.
	/// </summary>
	/// <since>2.0.0.0</since>
	internal abstract class SpcfAbstractXmlConfigurationProvider : ISpcfConfigurationProvider 
	{
		private string mFileName;
		private string mNodeName;
		private bool mOptional;
		/// <summary>
		/// Copies are returned by default. Only an explicit 'returnCopy' property turns this off.
		/// </summary>
		private bool mReturnCopy = true;
		private bool mEmbedded;
		private string mEmbeddedAssembly;

		protected bool mInitialized;

		/// <summary>
		/// Initialized a new instance of SpcfAbstractXmlConfigurationProvider.
		/// </summary>
		public SpcfAbstractXmlConfigurationProvider() 
		{
		}

		protected bool Optional { get { return mOptional;} }

		/// <summary>
		/// Embedded resources cannot be written back, so read-only status follows the embedded
		/// flag.
		/// </summary>
		public bool Readonly { get { return mEmbedded;} }

		public bool Embedded { get { return mEmbedded;} }

		public string EmbeddedAssembly { get { return mEmbeddedAssembly;} }

		/// <summary>
		/// Initializes the instance using the specified meta data.
		/// </summary>
		/// <param name="properties">
		///		The meta data used for the initialization. Specific meta data entries required will be
		///		defined by sub-classes.
		/// </param>
		/// <exception cref="SpcfArgumentNullException">
		///		thrown if the <c>properties</c> is null.
		/// </exception>
		/// <exception cref="SpcfMetaConfigEntryMissingException">
		///		thrown if any of the required meta data entries is missing.
		/// </exception>
		/// <exception cref="SpcfMetaConfigEntryInvalidException">
		///		thrown if any of the meta data entries is invalid.
		/// </exception>
        public virtual void Init(SpcfMap<string, object> properties) 
		{
			SpcfParamValidator.CheckIsNotNull(properties, "properties");

			// 1. Always check these values set by the SpcfConfigurationProviderFactory, caller should not need to do this thing
			string fileName = properties.GetItem("file") as string; // this property is now mandatory;

			// The 'as' cast leaves this null when the key is absent or the value is not a string.
			// Null means the document root is used.
			mNodeName = properties.GetItem("node") as string; // this property is optional;
			if (properties.ContainsKey("optional")) {
				// This is a direct unboxing cast, so the value must be a boxed bool. A string such
				// as "true" throws InvalidCastException.
				mOptional = (bool) properties.GetItem("optional"); // this property is optional, default to false;
			}
			if (properties.ContainsKey("returnCopy")) { // this property is optional, default to true;
				mReturnCopy = (bool) properties.GetItem("returnCopy"); 
			}
			if (properties.ContainsKey("embedded")) { // this property is optional, default to false;
				mEmbedded = (bool) properties.GetItem("embedded"); 
			}
			if (properties.ContainsKey("embeddedAssembly")) { // this property is optional, default to null;
				// A non-string value here throws InvalidCastException, unlike 'node', which
				// silently becomes null.
				mEmbeddedAssembly = (string) properties.GetItem("embeddedAssembly"); 
			}

			// 2. check/verify configuration file/resource
			if (mEmbedded) {
				// if configuration file is embedded as a resource, only 'file' and 'embeddedAssembly' attributes are required.
				ValidateResource(fileName, mEmbeddedAssembly);
				// For embedded resources the name is kept exactly as given. It is a manifest
				// resource name, not a path.
				mFileName = fileName;
			}
			else {
				// On disk the name is resolved to a full path, and its existence is checked unless
				// optional.
				mFileName = GetValidatedFileName(fileName, mOptional);
			}
		}

		/// <summary>
		/// Both the resource name and the assembly name must be non-blank for embedded
		/// configuration.
		/// </summary>
		private static void ValidateResource(string resourceName, string assemblyName) 
		{
			if (SpcfConfigUtils.IsStringBlank(resourceName)) {
				throw new SpcfMetaConfigEntryMissingException("xml.file",
					"Missing required 'file' attribute for <xml> element.");
			}
			if (SpcfConfigUtils.IsStringBlank(assemblyName)) {
				throw new SpcfMetaConfigEntryMissingException("xml.embeddedAssembly",
					"'embeddedAssembly' attribute is required if 'embedded' attribute is true");
			}
		}

		/// <summary>
		/// Resolves a file name to its configuration path. Path-format errors are turned into
		/// meta-config errors.
		/// </summary>
		private static string GetValidatedFileName(string fileName, bool optional) 
		{
			if (SpcfConfigUtils.IsStringBlank(fileName)) {
				throw new SpcfMetaConfigEntryMissingException("xml.file",
					"Missing required 'file' attribute for <xml> element.");
			}

			try {
				fileName = SpcfConfigUtils.GetConfigurationFilePath(fileName);
			}
			catch (ArgumentException ex) {
				// The error message uses the original, unresolved name because the assignment
				// above did not complete.
				ThrowInvalidFileNameException(ex, fileName);
			}
			catch (NotSupportedException ex) {
				ThrowInvalidFileNameException(ex, fileName);
			}
			catch (PathTooLongException ex) {
				ThrowInvalidFileNameException(ex, fileName);
			}

			// An optional file may be missing; a required one must exist at initialization time.
			if ((!optional) && !File.Exists(fileName)) {
				throw new SpcfMetaConfigEntryInvalidException("The configuration file does not exist or can not be read: " + fileName);
			}

            // The size check runs even when an optional file does not exist.
            SpcfConfigUtils.CheckFileSize(fileName);

			return fileName;
		}

		/// <summary>
		/// This method always throws. The string return type only lets callers use it in expression
		/// position.
		/// </summary>
		private static string ThrowInvalidFileNameException(System.Exception e, string fileName) {
			StringBuilder buff = new StringBuilder("The configuration file name '");
			buff.Append(fileName);
			buff.Append("' is not valid: ");
			buff.Append(e.Message);
			throw new SpcfMetaConfigEntryInvalidException(buff.ToString(), e);
		}



		/// <summary>
		/// Returns the file name where configuration files are loaded from.
		/// </summary>
		protected string FullConfigurationFilePath { get { return mFileName; } }

		/// <summary>
		/// Returns the parent node for the configuration under which it stored/loaded.
		/// </summary>
		protected string NodeName { get { return mNodeName; } }

		/// <summary>
		///		A helper method used to check if the instance has been properly initialized before 
		///		conducting configuration storeage / retrieval operations.
		/// </summary>
		protected void CheckState() 
		{
			if (!mInitialized) {
				throw new SpcfIllegalStateException("Instance has not been properly initialized.");
			}
		}


		/// <summary>
		///		A helper method for construting configuration load/store error messages.
		/// </summary>
		/// <param name="message">The basic error details.</param>
		/// <returns>The whole error message.</returns>
		protected string ConstructErrorMessage(string message) {
			// A null cause gives a message without an ", error=" suffix.
			return ConstructErrorMessage(message, null);
		}

		/// <summary>
		///		A helper method for construting configuration load/store error messages, including
		///		the message of the cause if it is not null.
		/// </summary>
		/// <param name="message">The basic error details.</param>
		/// <param name="cause">
		///		An exception that is the cause of this error re thrown.  Can be null.
		/// </param>
		///	<returns>The whole error message.</returns>
		protected string ConstructErrorMessage(string message, System.Exception cause) {
			StringBuilder buff = new StringBuilder(message);
            buff.Append(". configurationFile='");
            // A null path means Init never got as far as setting the file name.
            buff.Append(FullConfigurationFilePath == null ? "<Unknown>" : FullConfigurationFilePath);
            buff.Append("' configurationParentNode='");
            // A null node means the document root is used, so the message reports it as "<root>".
            buff.Append(NodeName == null ? "<root>" : NodeName);
            buff.Append("'");

            string error = (cause == null ? null : cause.Message);
            // The cause's text is appended only when non-blank, which avoids a dangling ",
            // error=".
            if (!SpcfConfigUtils.IsStringBlank(error)) {
                buff.Append(", error=");
                buff.Append(error);
            }
            return buff.ToString();
		}

		public bool ReturnCopyRequired {
			get { return mReturnCopy; }
		}

		#region Methods that have to be implemented by subclasses

		/// <summary>
		/// Loads configurations using the provided meta data.
		/// </summary>
		/// <param name="configConstants">
		///		Additional configuration constants that should be included in this load operation.
		/// </param>
		/// <returns>An instance of {@link ISpcfConfiguration}.</returns>
		/// <exception cref="SpcfProviderLoadException">
		///		thrown if errors occur while loading the configurations, such as file/resource
		///		not existing, malformed Xml file etc.
		/// </exception>
		/// <exception cref="SpcfIllegalStateException">
		///		thrown if the instance has not been initialized.
		/// </exception>
		public abstract ISpcfConfiguration Load(ISpcfImmutableConfiguration configConstants);

		/// <summary>
		/// Store the specified <paramref name="config"/> to an Xml configuration source
		/// per meta data provided during initialization.
		/// </summary>
		/// <param name="config">An instance of {@link ISpcfConfiguration}.</param>
		/// <exception cref="SpcfProviderUpdateException">
		/// 	thrown if errors occurs while storing the configurations. 
		/// </exception>
		/// <exception cref="SpcfIllegalStateException">
		///		thrown if the instance has not been initialized.
		/// </exception>
		public abstract void Store(ISpcfConfiguration config);

		#endregion Methods that have to be implemented by subclasses
	}

}
