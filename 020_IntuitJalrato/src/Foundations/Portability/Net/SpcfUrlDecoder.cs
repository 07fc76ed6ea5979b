using Intuit.Jalrato.Foundations.Portability.Text;

namespace Intuit.Jalrato.Foundations.Portability.Net
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Implementation of J2EE URLDecoder utility class. Note: must be class even though this 
	/// is stateless code because required interop is best delivered as static method on
	/// a class.
	/// </summary>
	//--------------------------------------------------------------------------
	internal abstract class SpcfUrlDecoder
    {
        #region Public API

        #region Public Methods

        /// <summary>
        /// Decodes a text that is encoded with the application/x-www-form-urlencoded MIME type.
        /// </summary>
        /// <param name="encodedText">A String object that contains the encoded text 
        /// with the application/x-www-form-urlencoded MIME type.</param>
        /// <returns>A decoded string. Returns a null if the value 
        /// of the encodedText parameter is a null.</returns>
        public static string Decode(string encodedText)
        {
            // Stays null when either the decoder was never created or the input is null, so
            // callers get null instead of an exception in both cases.
            string decoded = null;
            if ((sInstance != null) && (encodedText != null))
            {
                // This overload always decodes as UTF-8.
                decoded = sInstance.DoDecode(encodedText, SpcfEncoding.Utf8);
            }

            return decoded;
        }

        /// <summary>
        /// Decodes a text that is encoded with the application/x-www-form-urlencoded MIME type. 
        /// using the specififed encoding characteristics.
        /// </summary>
        /// <param name="encodedText">A String object that contains the encoded text with the application/x-www-form-urlencoded MIME type.</param>
        /// <param name="encoding">An encoding scheme to use, like UTF-8</param>
        /// <returns>A decoded string.</returns>
        public static string Decode( 
			string encodedText,
			SpcfEncoding encoding
		)
        {
            // Unlike the one-argument overload, this path has no null checks, so a null decoder or
            // null input is left for DoDecode to handle or fail on.
            return sInstance.DoDecode(encodedText, encoding);
        }

        #endregion Public Methods

        #region Implementation

        /// <summary>
        /// Implementation point for Decode().
        /// </summary>
        /// <param name="encodedText">A String object that contains the encoded text with the application/x-www-form-urlencoded MIME type.</param>
        /// <param name="encoding">An encoding scheme to use, like UTF-8</param>
        /// <returns>A decoded string.</returns>
        protected abstract string DoDecode( 
			string encodedText,
			SpcfEncoding encoding
		);

        #endregion Implementation

        #endregion Public API

        #region Fields

        /// <summary>
        /// Set once by the static constructor and never reassigned; every Decode call shares this
        /// instance.
        /// </summary>
        private static SpcfUrlDecoder sInstance;

        #endregion Fields

        #region Singleton implementation

        /// <summary>
        /// Runs before the first use of the type, so a factory failure here surfaces as a
        /// TypeInitializationException on the first Decode call.
        /// </summary>
        static SpcfUrlDecoder() 
        {
            sInstance = SpcfFactory.Instance.CreateUrlDecoder();
        }

        #endregion
    }
}
