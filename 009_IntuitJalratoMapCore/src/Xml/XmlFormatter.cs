/*
 * Builds XML text by hand as strings. Tag names are reduced to letters, digits and underscores,
 * and values are entity-escaped. A value holding characters XML cannot carry is replaced by a hex
 * dump of its UTF-8 bytes, which ConvertFromHex turns back into bytes. Create combines these steps
 * into one element.
 */
using System;
using System.Text;
using System.Globalization;

namespace Intuit.Jalrato.Map.Core.Xml
{
    public abstract class XmlFormatter
    {
        /// <summary>
        /// For example, Create("Disk Space", "a&lt;b") returns
        /// "&lt;Disk_Space&gt;a&amp;lt;b&lt;/Disk_Space&gt;".
        /// </summary>
        public static string Create(string tag, string value)
        {
            string result = CreateStartTag(tag);
            result += CreateValue(value);
            result += CreateEndTag(tag);
            return result;
        }

        public static string CreateStartTag(string value)
        {
            string stag = "<" + CreateTag(value) + ">";
            return stag;
        }

        public static string CreateEndTag(string value)
        {
            string etag = "</" + CreateTag(value) + ">";
            return etag;
        }

        public static string CreateTag(string value)
        {
            // Make sure that a tag is legal
            // Replace spaces with underscores
            value = value.Replace(" ", "_");
            // Each disallowed character is replaced everywhere at once and the length never
            // changes, so the index stays valid. "OS Edition (x)" becomes "OS_Edition__x_".
            for (int i = 0; i < value.Length; i++)
            {
                // Replace non-letter, non-digit and non-underscore characters
                if (!Char.IsLetterOrDigit(value[i]) && value[i] != '_')
                {
                    value = value.Replace(value[i], '_');
                }
            }

            // Fix some characters that XML doesnt like
            value = CreateValue(value);

            return value;
        }

        public static string CreateValue(string value)
        {
            // Fix & first, otherwise we will be overwriting newly-created "&" characters
            // E.g. 
            // before
            // &lt;value containing <
            // after
            // &amp;lt; value containing &lt;
            value = value.Replace("&", "&amp;");

            value = value.Replace("<", "&lt;");
            value = value.Replace(">", "&gt;");
            value = value.Replace("\"", "&quot;");
            value = value.Replace("'", "&apos;");
            // Currently using UTF8 as default - if other languages are to be supported 
            // this will need updating
            if (!CheckUnicodeString(value))
            {
                byte[] vbytes = Encoding.UTF8.GetBytes(value.ToCharArray());
                return XmlFormatter.ConvertToHex(vbytes);
            }
            return value; 
        }

        internal static bool CheckUnicodeString(string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                // Only U+FFFE and U+FFFF are above this bound; surrogate halves fall below it and
                // pass.
                if (value[i] > '\uFFFD')
                    return false;
                // non-whitespace control characters
                if (value[i] < '\u0020' && value[i] != '\t' && value[i] != '\n' && value[i] != '\r')
                    return false;
            }
            return true;
        }

        public static string ConvertToHex(byte[] data)
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in data)
            {
                // Writes two uppercase hex digits per byte, each followed by a space, including
                // after the last byte.
                hex.Append(string.Format(CultureInfo.InvariantCulture, "{0:X2} ", b));
            }
            return hex.ToString();
        }

        public static byte[] ConvertFromHex(string hex)
        {
            string[] bytes = hex.Split(" ".ToCharArray());
            // The trailing space from ConvertToHex leaves an empty last piece, so there is one
            // byte fewer than pieces: "41 01 " splits into three parts and gives two bytes. Input
            // must end with that space, or its final pair is not parsed.
            byte[] bbytes = new byte[bytes.Length - 1];
            for (int i = 0; i < bytes.Length - 1; i++)
            {
                bbytes[i] = Byte.Parse(bytes[i], NumberStyles.AllowHexSpecifier);
            }
            return bbytes;
        }
    }
}
