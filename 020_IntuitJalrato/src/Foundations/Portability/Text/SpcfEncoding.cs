namespace Intuit.Jalrato.Foundations.Portability.Text {
    /// <summary>
	/// This class represents the various kinds of encoding
	/// 
    /// @version 1.0
    ///
    /// @since 1.2.0, August 22, 2005
    /// </summary>
    internal class SpcfEncoding {
        // This is the list of supported encoding

        /// <summary>
        /// UTF-8
        /// </summary>
        public static readonly SpcfEncoding Utf8 = new SpcfEncoding("Utf8");

        /// <summary>
        /// UTF-16BE - Big Endian without byte order mark
        /// </summary>
        public static readonly SpcfEncoding Utf16BigEndianUnmarked = new SpcfEncoding("Utf16BigEndianUnmarked");  

        /// <summary>
        /// UTF-16LE - Little Endian without byte order mark
        /// </summary>
        public static readonly SpcfEncoding Utf16LittleEndianUnmarked = new SpcfEncoding("Utf16LittleEndianUnmarked"); 
        /// <summary>
        /// Marked and unmarked UTF-16 entries differ here only by name; nothing in this class acts
        /// on the byte order mark.
        /// </summary>
        public static readonly SpcfEncoding Utf16BigEndianByteOrderMarked = new SpcfEncoding("Utf16BigEndianByteOrderMarked");
        public static readonly SpcfEncoding Utf16LittleEndianByteOrderMarked = new SpcfEncoding("Utf16LittleEndianByteOrderMarked");
        public static readonly SpcfEncoding UsAscii = new SpcfEncoding("UsAscii");

        /// <summary>
        /// ISO-8859-1
        /// </summary>
        public static readonly SpcfEncoding Latin1 = new SpcfEncoding("Latin1"); 

        /// <summary>
        /// This method returns the encoding type.
        /// </summary>
        public virtual string Encoding {
            // Returns the name given at construction, which matches the field name; for example,
            // Utf8.Encoding is "Utf8".
            get {
                return mEncoding;
            }
        }

        /// <summary>
        /// The name is the only state, so instances are told apart by reference.
        /// </summary>
        string mEncoding;

        /// <summary>
        /// Private by default access, so the static fields in this class are the complete set of
        /// encodings.
        /// </summary>
        SpcfEncoding(string encoding) {
            mEncoding = encoding;
        }

        /// <summary>
        /// This method returns the windows code page encoding
        /// (code page 1252)
        /// </summary>
        public static readonly SpcfEncoding WindowsLatin1 = new SpcfEncoding("WindowsLatin1");
    }
}
