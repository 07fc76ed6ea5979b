namespace Intuit.Jalrato.Map.Core.Xml
{
	using System;
	using System.Text;
	using System.Globalization;

	/// <summary>
	/// This class contains helper methods for building escaped XML tags and 
	/// values and for converting between bytes and hex strings.
	/// </summary>
	internal abstract class XmlFormatter
	{
		/// <summary>
		/// Creates an XML document based on the tag and value provide.
		/// </summary>
		/// <param name="tag">The element tag.</param>
		/// <param name="value">The value of the element.</param>
		/// <returns>A valid xml string based on the tag and value</returns>
		public static string Create(string tag, string value)
		{
			// Each part is escaped on its own, so a tag and a value can each fall back to hex
			// output independently.
			return CreateStartTag(tag) + CreateValue(value) + CreateEndTag(tag);
		}


		/// <summary>
		/// Creates an XML element based on the tag value provide.
		/// </summary>
		/// <param name="value">The element tag.</param>
		/// <returns>A valid xml string is produced</returns>
		public static string CreateStartTag(string value)
		{
			return "<" + CreateTag(value) + ">";
		}


		/// <summary>
		/// Creates an XML element based on the tag value provide.
		/// </summary>
		/// <param name="value">The element tag.</param>
		/// <returns>A valid xml string is produced</returns>
		public static string CreateEndTag(string value)
		{
			return "</" + CreateTag(value) + ">";
		}


		/// <summary>
		/// Creates an XML tag with the specified value.
		/// </summary>
		/// <param name="value">The tag value.</param>
		/// <returns>A valid tag value string.</returns>
		public static string CreateTag(string value)
		{
			// Spaces become underscores first, then every other character that is not a letter,
			// digit or underscore; "my tag!" becomes "my_tag_".
			value = value.Replace(" ", "_");

			for (int i=0; i<value.Length; i++)
			{
				if(!Char.IsLetterOrDigit(value[i]) && value[i]!='_')
				{
					// Replace swaps every copy of that character at once, and the length never
					// changes, so the index stays valid.
					value = value.Replace(value[i],'_');
				}//if
			}

			// After the loop only letters, digits and underscores remain, so this escaping changes
			// nothing unless a character fails the Unicode check.
			value = CreateValue(value);

			return value;
		}

		
		/// <summary>
		/// Escapes the value in value so that it's contents are no longer
		/// processed as and XML documents.
		/// </summary>
		/// <param name="value">The value to escape</param>
		/// <returns>An escaped value.</returns>
		public static string CreateValue(string value)
		{
			// First, escape all of the lt, gt, quotes, etc
			value = value.Replace("&", "&amp;");
			// Ampersands must be escaped before this, or the entities added here would be escaped
			// a second time.
			value = value.Replace("<", "&lt;");
			value = value.Replace(">", "&gt;");
			value = value.Replace("\"", "&quot;");
			value = value.Replace("'", "&apos;");

			// If the value is not valid UTF-8 because
			// it has very large/small code points, then
			// convert to UTF-8 and print in hex.
			if (!CheckUnicodeString(value))
			{
				// Once hex is returned, the escaped entities are encoded too, so the hex holds
				// "&amp;" rather than "&".
				byte[] data = Encoding.UTF8.GetBytes(value.ToCharArray());
				return ConvertToHex(data);
			}

			return value;
		}


		internal static bool CheckUnicodeString(string value)
		{
			for (int i=0; i<value.Length; i++)
			{
				// Surrogate halves (D800 to DFFF) fall below this limit and are accepted; only
				// FFFE and FFFF fail here.
				if (value[i] > '\uFFFD')
				{
					return false;
				}//if
				// Control characters other than tab, newline and carriage return push the whole
				// value into hex form.
				if (value[i] < '\u0020' &&
					value[i] != '\t' &&
					value[i] != '\n' &&
					value[i] != '\r')
				{
					return false;
				}//if
			}

			return true;
		}


		/// <summary>
		/// Converts a byte[] to a string of hex values
		/// </summary>
		/// <param name="data">The bytes to convert.</param>
		/// <returns>The hex values, each followed by a space.</returns>
		public static string ConvertToHex(byte[] data)
		{
			StringBuilder sb = new StringBuilder();

			foreach(byte b in data)
			{
				// Each byte becomes two uppercase digits and a space, so bytes 0x0A and 0xFF give
				// "0A FF ".
				sb.Append(String.Format(CultureInfo.InvariantCulture, "{0:X2} ", b));
			}

			return sb.ToString();
		}



		/// <summary>
		/// Converts a string of hex values into a byte[]
		/// </summary>
		/// <param name="hex">The space separated hex values.</param>
		/// <returns>The parsed bytes.</returns>
		public static byte[] ConvertFromHex(string hex)
		{
			string[] components = hex.Split(" ".ToCharArray());
			// The trailing space from ConvertToHex leaves an empty last component, which is
			// dropped here; an empty string yields an empty array.
			byte[] retVal = new byte[components.Length - 1];

			for (int j = 0; j < components.Length - 1; j++)
			{
				retVal[j] = byte.Parse(components[j], 
					NumberStyles.AllowHexSpecifier);
			}

			return retVal;
		}

	}// internal abstract class XmlFormatter

}// namespace Intuit.Spc.Map.Core.Xml
