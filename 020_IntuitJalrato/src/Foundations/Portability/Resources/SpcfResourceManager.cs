using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Text;

namespace Intuit.Jalrato.Foundations.Portability.Resources
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Resource system support.
    /// Partial wrapper of the Java ResourceManager class.
	/// </summary>
	//--------------------------------------------------------------------------
	internal abstract class SpcfResourceManager
    {
        #region Factory

		/// <summary>
        /// Obtains a ResourceManager for a given baseName and assembly in the system.
        /// </summary>
        /// <param name="baseName">string containing the base name of a collection of resources.</param>
        /// <param name="assemblyName">assembly that contains the resources.</param>
        /// <returns>A new instance of type SpcfResourceManager.</returns>
        public static SpcfResourceManager CreateInstance(
			string baseName,
			string assemblyName
		)
        {
            // The factory decides how resources are found by base name and assembly, and uses the
            // current locale since none is passed.
            return SpcfFactory.Instance.CreateResourceManager(
				baseName,
				assemblyName
			);
        }

        /// <summary>
        /// Obtains a ResourceManager for a given a baseName and the Locale in the system.
        /// </summary>
        /// <param name="baseName">string containing the base name of a collection of resources.</param>
        /// <param name="locale">A valid SpcfLocaleInfo instance.</param>
        /// <param name="assemblyName">assembly that contains the resources.</param>
        /// <returns>A new instance of type SpcfResourceManager.</returns>
        public static SpcfResourceManager CreateInstance(
			string baseName,
			SpcfLocaleInfo locale,
			string assemblyName
		)
        {
            // Looks up resources for the given locale instead of the current one.
            SpcfResourceManager instance = SpcfFactory.Instance.CreateResourceManager( baseName, locale, assemblyName );
            // The factory returns a new manager on each call; nothing is cached here.
            return instance;
        }

        #endregion Factory

        #region Accessors

		///<summary>
		///Gets the object for the GetObject("object.resource.name.to.lookup")
		///</summary>
		public abstract object GetObject(string key);

        ///<summary>
        ///Gets the object for the GetObject("key=object.string.name")
        ///</summary>
        public abstract T GetTypedObject<T>(string key);

		///<summary>
		///Gets the string for the GetString("string.resource.name.to.lookup")
		///</summary>
        public abstract string GetString(string key);

        /// <summary>
        /// A convenience property whose implementations returns an
        /// iterator to the key set for a given set of resources.
        /// </summary>
        public abstract SpcfIterator<string> Keys { get; }

        #endregion Accessors
    }
}
