using Intuit.Jalrato.Foundations.Portability.Text;

namespace Intuit.Jalrato.Foundations.Portability.Net
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Implementation of Java URLEncoder utility class.
	/// </summary>
	//--------------------------------------------------------------------------
	internal abstract class SpcfUrlEncoder
    {
        /// <summary>
        /// Created once per AppDomain by the static constructor; both Encode overloads share it.
        /// </summary>
        private static SpcfUrlEncoder sInstance;

        /// <summary>Creates the encoder instance on static initialization.</summary> 
        static SpcfUrlEncoder() 
        {
            // If the factory throws here, every later Encode call fails with a
            // TypeInitializationException.
            sInstance = SpcfFactory.Instance.CreateUrlEncoder();
        }

        /// <summary>
        /// Translates a string into application/x-www-form-urlencoded format 
        /// using a UTF-8 scheme and that all characters that are not 
        /// alphanumerics are converted to its hex representation.
        /// </summary>
        /// <param name="text">The text string to encode.</param>
        public static string Encode( string text )
        {
            // The one-argument form always uses UTF-8, matching the decoder's one-argument form so
            // default pairs round-trip.
            return Encode( text, SpcfEncoding.Utf8 );
        }

        /// <summary>
        /// Translates a string into application/x-www-form-urlencoded format 
        /// using the specified encoding scheme and that all characters that are not 
        /// alphanumerics are converted to its hex representation.
        /// </summary>
        /// <param name="text">The text string to encode.</param>
        /// <param name="encoding">An encoding scheme to use, like UTF-8</param>
        public static string Encode(
			string text,
			SpcfEncoding encoding
		)
        {
            // No null check on text or the instance; null handling is whatever DoEncode does.
            return sInstance.DoEncode(text, encoding);
        }

        /// <summary>
        /// Implementation point for Encode().
        /// </summary>
        /// <param name="text">The text string to encode.</param>
        /// <param name="encoding">An encoding scheme to use, like UTF-8</param>
        protected abstract string DoEncode(
			string text,
			SpcfEncoding encoding
		);
    }
}
