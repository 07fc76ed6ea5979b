using System;
using System.Text;
using log4net.Util;

namespace log4net.Util.TypeConverters
{
    /// <summary>
    /// Type converter for the <see cref="System.Text.Encoding"/> types.
    /// </summary>
    class EncodingConverter : IConvertFrom
    {
        #region Implementation of IConvertFrom

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter.
        /// </summary>
        /// <param name="sourceType">The type to convert to the type of this converter.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public bool CanConvertFrom(Type sourceType) {
            // Only strings are accepted, which matches the single case handled in ConvertFrom.
            return (sourceType == typeof(string));
        }

        /// <summary>
        /// Converts the given value to the type of this converter.
        /// </summary>
        /// <param name="source">The object to convert to the sink type.</param>
        /// <returns>The converted object.</returns>
        public object ConvertFrom(object source) {
			if (source is string)
			{
				// The string is taken as an encoding name, for example "utf-8". An unknown name
				// makes GetEncoding throw an ArgumentException.
				return System.Text.Encoding.GetEncoding(((string) source));
			}
            
			// Any source that is not a string, including null, ends up here.
			throw ConversionNotSupportedException.Create(typeof(System.Text.Encoding), source);
        }

        #endregion
    }

}
