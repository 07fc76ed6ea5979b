namespace Intuit.Jalrato.Foundations.Portability.Security
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Abstract that defines an API that can be used for setting and getting the
	/// the security principal for the thread of execution. 
	/// </summary>
	//--------------------------------------------------------------------------
	internal abstract class SpcfCurrentPrincipalStrategy
    {
        /// <summary>
        /// Creates a new instance of a SpcfCurrentPrincipalStrategy.
        /// </summary>
        /// <returns>An instance of SpcfCurrentPrincipalStrategy.</returns>
        public static SpcfCurrentPrincipalStrategy CreateInstance() 
        {
            // Every call asks the factory again, so each caller may get its own strategy instance.
            SpcfCurrentPrincipalStrategy instance = SpcfFactory.Instance.CreateCurrentPrincipalStrategy();
            return instance;
        }

        #region Properties

        /// <summary>
        /// Gets or sets a SpcfPrincipal value that represents a principal.
        /// </summary>
        public abstract SpcfPrincipal CurrentPrincipal { get; set; }

        #endregion Properties
    }
}
