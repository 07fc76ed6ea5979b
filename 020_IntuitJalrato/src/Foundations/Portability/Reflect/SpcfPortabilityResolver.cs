namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
    /// <summary>
    /// Provided for platforms that have a reflection API that is different than 
    /// the native API of a platform, or different than the platform API. Translates 
    /// from the platform reflection API to the actual platform API. Calls to this 
    /// API are injected into the target language during the code transformation 
    /// process.
    /// </summary>
    internal abstract class SpcfPortabilityResolver
    {
        /// <summary>
        /// Translate a method name from the source platform to the target platform.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string TranslateMethodName( string name )
		{
            // Goes through the factory-chosen resolver, which is set once in the static
            // constructor.
            return sResolver.DoTranslateMethodName( name );
        }

        /// <summary>
        /// Each platform binding supplies the name mapping.
        /// </summary>
        protected abstract string DoTranslateMethodName( string name ); 

        /// <summary>
        /// Translate a type name from the source platform to the target platform.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string TranslateTypeFullName( string name )
		{
            // Same shared resolver as TranslateMethodName.
            return sResolver.DoTranslateTypeFullName( name );
        }
    
        protected abstract string DoTranslateTypeFullName( string name ); 

		/// <summary>
		/// If the factory fails, both Translate methods throw a TypeInitializationException from
		/// then on.
		/// </summary>
		static SpcfPortabilityResolver()
		{
			sResolver = SpcfFactory.Instance.CreatePortabilityResolver();
		}

		/// <summary>
		/// Protected and not readonly, so a subclass can replace the resolver that every static
		/// call uses.
		/// </summary>
		protected static SpcfPortabilityResolver sResolver;
    }
}
