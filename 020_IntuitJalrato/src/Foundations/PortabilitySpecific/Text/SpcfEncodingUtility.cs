/*
 * Turns a portable encoding name into a .NET Encoding by testing it, in order, against the names
 * of the known SpcfEncoding values. The first match decides, and a name that matches none gives
 * null.
 */
using System;
using System.Text;
using Intuit.Jalrato.Foundations.Portability.Text;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Text
{
    internal class SpcfEncodingUtility
    {
        public static Encoding GetEncoding(string portableEncodingName)
        {
            Encoding csharpEncoding = null;

            // CompareTo is called on portableEncodingName itself, so that argument must not be
            // null.
            if (portableEncodingName.CompareTo(SpcfEncoding.Utf8.Encoding) == 0)
            {
                // The first false stops a byte order mark from being emitted. The second false
                // replaces invalid bytes rather than throwing.
                csharpEncoding = new UTF8Encoding(false, false);
            }
            else if (portableEncodingName.CompareTo(SpcfEncoding.Utf16BigEndianUnmarked.Encoding) == 0)
            {
                // The first argument picks big-endian byte order and the second picks whether a
                // byte order mark is emitted. The four UTF-16 branches cover every combination.
                csharpEncoding = new UnicodeEncoding(true, false);
            }
            else if (portableEncodingName.CompareTo(SpcfEncoding.Utf16BigEndianByteOrderMarked.Encoding) == 0)
            {
                csharpEncoding = new UnicodeEncoding(true, true);
            }
            else if (portableEncodingName.CompareTo(SpcfEncoding.Utf16LittleEndianUnmarked.Encoding) == 0)
            {
                csharpEncoding = new UnicodeEncoding(false, false);
            }
            else if (portableEncodingName.CompareTo(SpcfEncoding.Utf16LittleEndianByteOrderMarked.Encoding) == 0)
            {
                csharpEncoding = new UnicodeEncoding(false, true);
            }
            else if (portableEncodingName.CompareTo(SpcfEncoding.UsAscii.Encoding) == 0)
            {
                csharpEncoding = Encoding.ASCII;
            }
            else if (portableEncodingName.CompareTo(SpcfEncoding.WindowsLatin1.Encoding) == 0)
            {
                csharpEncoding = Encoding.GetEncoding(1252);
            }
            else if (portableEncodingName.CompareTo(SpcfEncoding.Latin1.Encoding) == 0)
            {
                csharpEncoding = Encoding.GetEncoding("ISO-8859-1");
            }

            // Null here means that no branch matched.
            return csharpEncoding;
        }
    }
}
