namespace Intuit.Jalrato.Foundations.Primary.Config.Util
{
    /// <summary>
    /// <para>
    /// Definition of constants for Configuration Provider attributes.
    /// This class contains only constant definitions and is not intended to be implemented.
    /// </para>
    /// </summary>
    internal class SpcfConfigurationProviderAttribute
    {
        /// <summary>
        /// Class (fully qualified class name) of the configuration provider.
        /// </summary>
        public const string ProviderClass       = "providerClass";

        /// <summary>
        /// Attribute indicating whether the configuration is optional or not indicated
        /// by string values true or false.
        /// </summary>
        public const string Optional            = "optional";

        /// <summary>
        /// File containing the configuration.
        /// </summary>
        public const string File         = "file";

        /// <summary>
        /// The start node (of a node hierarchy as an xpath string) to read the configuration from.
        /// Note that this is only applicable to file provider types and will be ignored for database 
        /// provider types.
        /// </summary>
        public const string Node                = "node";

        /// <summary>
        /// Any ruling on use of the classpath as a lookup for the resources before anything else. If this flag is true,
        /// then AppFile and URL look ups for are performed on resources in the classpath.
        /// </summary>
        public const string UseClasspath        = "useClasspath";

        /// <summary>
        /// Controller for whether the resource was embedded into the CMS
        /// file as a XML node (e.g. if "embedded" is true then xml under node is a part of cms thin UI), as
        /// opposed to a tree of XML nodes representing the embedded file(e.g. with
        /// lots of Base64.encode work to get the file into the cms file.)
        /// </summary>
        public const string Embedded            = "embedded";

        /// <summary>
        /// Controller for whether the resource was embedded into the
        /// assembly and wether to fetch the resource from the assembly.
        /// 
        /// As described in the .NET docs, localization files are generally
        /// embedded into assemblies, with .resx file extensions.
        /// </summary>
        public const string EmbeddedAssembly    = "embeddedAssembly";

        /// <summary>
        /// Attribute to indicate whether the configuration data can be updated with this provider
        /// </summary>
        public const string WriteProtected      = "writeProtected";

        /// <summary>
        /// Attribute to indicate whether the configuration data provider always returns a copy of 
        /// configuration data.
        /// </summary>
        public const string ReturnCopy          = "returnCopy";

        /// <summary>
        /// Used in conjunction with embedded true to indicate the name of the embedded resouce.
        /// </summary>
        public const string ResourceName        = "resourceName";

        /// <summary>
        /// uses in conjunction with embeddedAssembly true to identify the resource assembly to look for files.
        /// </summary>
        public const string ResourceAssembly    = "resourceAssembly";

        /// <summary>
        /// Used in conjunction for embedded assemblies. Allows for choosing the correct resource file from 
        /// an embedded assembly based on locale
        /// </summary>
        public const string Culture       = "culture";

        /// <summary>
        /// The constructor is private because the class only carries the attribute-name constants,
        /// which are matched as exact, case-sensitive strings.
        /// </summary>
        private SpcfConfigurationProviderAttribute()
        {
        }
   }
}
