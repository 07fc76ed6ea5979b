/*
 * Implements the portable string builder by wrapping a System.Text.StringBuilder held in
 * mStringBuilder. Index errors that .NET reports as ArgumentOutOfRangeException or
 * IndexOutOfRangeException are rethrown as SpcfIndexOutOfBoundsException. Mutators return this so
 * calls can be chained. Changes to the whole text, such as case conversion and regex replacement,
 * are computed on a string copy and written back through the protected Replace(string).
 * Comparison, equality and hashing all work on ToString(), so they agree with each other.
 */
using System;
using System.Text;
using Intuit.Jalrato.Foundations.Portability;
using TextEncoding = Intuit.Jalrato.Foundations.Portability.Text.SpcfEncoding;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text;
using LocaleInfo = Intuit.Jalrato.Foundations.Portability.Text.SpcfLocaleInfo;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific
{
	internal class SpcfStringBuilderImpl : SpcfStringBuilder
	{
		#region Public Methods
		/// <summary>
		/// Provides access to platform specif string builder. Intended to be used by specific classes 
		/// for performance reaons.
		/// </summary>
		/// <returns>Specific StringBuilder</returns>
		public StringBuilder ToSpecific()
		{
			// Returns the live wrapped builder, not a copy, so edits made through it show up in
			// this object.
			return mStringBuilder;
		}
		#endregion Public Methods

		#region Constructors
		public SpcfStringBuilderImpl() 
		{
			mStringBuilder = new StringBuilder();
		}

		/// <summary>
		/// Adopts the caller's builder as is, so the caller and this wrapper share one buffer.
		/// </summary>
		public SpcfStringBuilderImpl(StringBuilder aString)
		{
			CheckIsNotNull(aString, "aString");
			mStringBuilder = aString;
		}

		public SpcfStringBuilderImpl(string aString)
		{
			CheckIsNotNull(aString, "aString");
			mStringBuilder = new StringBuilder(aString);
		}
		
		/// <summary>
		/// Copies the other builder's current text; later edits to either object do not affect the
		/// other.
		/// </summary>
		public SpcfStringBuilderImpl(SpcfStringBuilder str)
		{
			CheckIsNotNull(str, "str");
			mStringBuilder = new StringBuilder(str.ToString());
		}

		public SpcfStringBuilderImpl(char[] buffer)
		{
			CheckIsNotNull(buffer, "buffer");
			// Capacity is presized to the array length before the characters are appended.
			mStringBuilder = new StringBuilder(buffer.Length);
			mStringBuilder.Append(buffer);
		}

		public SpcfStringBuilderImpl(int capacity)
		{
			// A negative capacity is turned away here with the portable exception.
			if(capacity < 0)
			{
				throw new SpcfIllegalArgumentException();
			}
			mStringBuilder = new StringBuilder(capacity);
		}

		/// <summary>
		/// Decodes length bytes starting at offset in buffer into the initial text.
		/// </summary>
		public SpcfStringBuilderImpl(byte[] buffer, int offset, int length, 
			TextEncoding encoding)
		{
			CheckIsNotNull(buffer, "buffer");
			Encoding aEncoding = null;
			if(encoding != null)
			{
				// The portable encoding is mapped to a .NET Encoding, and a null encoding falls
				// back to System.Text.Encoding.Default.
				aEncoding = SpcfEncodingUtility.GetEncoding(encoding.Encoding);
			}
			else
			{
				// fall to default it encoding was not provided
				aEncoding = System.Text.Encoding.Default;
			}
			try
			{
				// A range outside buffer, such as 4 bytes with offset 2 and length 3, makes
				// GetChars throw ArgumentOutOfRangeException, which is rethrown below.
				char[] chars = aEncoding.GetChars(buffer, offset, length);
				string str = new string(chars);
				mStringBuilder = new StringBuilder(str);
			}
			catch(System.ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
		}
		#endregion Constructors

		#region Inherietd Methods
		/// <summary>
		/// Orders builders by ordinal comparison of their text. Any other type throws
		/// SpcfClassCastException.
		/// </summary>
		public override int CompareTo(object o)
		{
			CheckIsNotNull(o, "o");

			int result;
			if (o is SpcfStringBuilder)
			{
				// performance reasons, mimic Java implementation
				string lhs = ToString();
				string rhs = ((SpcfStringBuilder)o).ToString();

				// Ordinal comparison orders by UTF-16 code units, so "B" (66) sorts before "a"
				// (97).
				result = string.CompareOrdinal(lhs, rhs);
			}
			else
			{
				throw new SpcfClassCastException();
			}
			return result;
		}

		public override int CompareToString(string str)
		{
			CheckIsNotNull(str, "str");
			string s = ToString();
			return string.CompareOrdinal(s, str);
		}

		/// <summary>
		/// Two builders are equal when their texts match exactly. Null and any other type, a plain
		/// string included, are never equal.
		/// </summary>
		public override bool Equals(object o)
		{
			bool isEqual;
			if (o == null)
			{
				isEqual = false;
			}
			else
			{
				if (o is SpcfStringBuilder)
				{
					string lhs = ToString();
					string rhs = ((SpcfStringBuilder)o).ToString();
					isEqual = lhs.Equals(rhs);
				}
				else
				{
					isEqual = false;
				}
			}
			return isEqual;
		}

		public override int GetHashCode()
		{
			// Hashes the same text that Equals compares, so equal builders get equal hashes.
			return mStringBuilder.ToString().GetHashCode();
		}

		public override string ToString()
		{
			return mStringBuilder.ToString();
		}

		#region Length
		public override int Length
		{
			get
			{
				return mStringBuilder.Length;
			}
			set
			{
				try
				{
					// Raising Length pads with '\0' and lowering it truncates. A negative value
					// throws in StringBuilder, and that is rethrown as the portable exception.
					mStringBuilder.Length = value;
				}
				catch(ArgumentOutOfRangeException e)
				{
					throw new SpcfIndexOutOfBoundsException(e);
				}
			}
		}
		#endregion Length

		#region Bytes
		public override byte[] Bytes
		{
			get
			{
				// A typed null local makes the call pick the SpcfEncoding overload of GetBytes.
				TextEncoding encoding = null;
				return SpcfStringUtil.GetBytes(ToString(), encoding);
			}
		}
		#endregion Bytes

		#region Char Methods
		public override char CharAt(int index)
		{
			try
			{
				// The StringBuilder indexer getter reports a bad index with
				// IndexOutOfRangeException, while the setter below uses
				// ArgumentOutOfRangeException, so each method catches its own type.
				return mStringBuilder[index];
			}
			catch(IndexOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
		}

		public override SpcfStringBuilder SetCharAt(int index, char ch)
		{
			try
			{
				mStringBuilder[index] = ch;
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}
		#endregion Char Methods

		#region Case Methods
		public override SpcfStringBuilder SetToUpperCase()
		{
			// A typed null selects the LocaleInfo overload, whose null branch converts with the
			// current culture.
			LocaleInfo locale = null;
			return SetToUpperCase(locale);			
		}

		/// <summary>
		/// Builds the uppercase copy first and then overwrites the contents, so "abc" becomes
		/// "ABC". With a locale, the mapped CultureInfo is used instead of the current culture.
		/// </summary>
		public override SpcfStringBuilder SetToUpperCase(LocaleInfo locale)
		{
			string resultString = null;
			if(locale == null)
			{
				resultString = mStringBuilder.ToString().ToUpper();
			}
			else
			{
				System.Globalization.CultureInfo cultureInfo = 
					SpcfLocaleInfoUtility.GetCultureInfo(locale);
				resultString = mStringBuilder.ToString().ToUpper(cultureInfo);
			}
			return Replace(resultString);			
		}

		public override SpcfStringBuilder SetToLowerCase()
		{
			LocaleInfo locale = null;
			return SetToLowerCase(locale);
		}

		/// <summary>
		/// Works like SetToUpperCase(LocaleInfo), but converts to lowercase.
		/// </summary>
		public override SpcfStringBuilder SetToLowerCase(LocaleInfo locale)
		{
			string resultString = null;
			if(locale == null)
			{
				resultString = mStringBuilder.ToString().ToLower();
			}
			else
			{
				System.Globalization.CultureInfo cultureInfo = 
					SpcfLocaleInfoUtility.GetCultureInfo(locale);
				resultString = mStringBuilder.ToString().ToLower(cultureInfo);
			}
			return Replace(resultString);
		}
		#endregion Case Methods

		#region ReplaceAll
		public override SpcfStringBuilder ReplaceAll(string regex, 
			string replacement)
		{
			// Passing false means regex is treated as a pattern, not as literal text; the
			// rewritten text replaces the whole contents.
			return Replace(SpcfStringUtil.GetReplaceAll(ToString(),
				regex, replacement, false));
		}
			
		public override SpcfStringBuilder ReplaceAll(string regex, 
			string replacement, bool escapeMetaCharacters)
		{
			return Replace(SpcfStringUtil.GetReplaceAll(ToString(),
				regex, replacement, escapeMetaCharacters));
		}
		#endregion ReplaceAll

		#region ReplaceFirst
		public override SpcfStringBuilder ReplaceFirst(string regex, string replacement)
		{
			// Like ReplaceAll, but SpcfStringUtil.GetReplaceFirst receives the text, so only the
			// first match is rewritten.
			return Replace(SpcfStringUtil.GetReplaceFirst(ToString(),
				regex, replacement, false));
		}

		public override SpcfStringBuilder ReplaceFirst(string regex, 
			string replacement, bool escapeMetaCharacters)
		{
			return Replace(SpcfStringUtil.GetReplaceFirst(ToString(),
				regex, replacement, escapeMetaCharacters));
		}
		#endregion ReplaceFirst

		#region Append Methods
		public override SpcfStringBuilder Append(bool b)
		{
			// Writes lowercase "true" or "false" rather than .NET's "True" or "False".
			mStringBuilder.Append(b == true ? "true" : "false");
			return this;
		}

		public override SpcfStringBuilder Append(char c)
		{
			mStringBuilder.Append(c);
			return this;
		}

		public override SpcfStringBuilder Append(int i)
		{
			mStringBuilder.Append(i);
			return this;
		}

		public override SpcfStringBuilder Append(long l)
		{
			mStringBuilder.Append(l);
			return this;
		}

		public override SpcfStringBuilder Append(float f)
		{
			mStringBuilder.Append(f);
			return this;
		}

		public override SpcfStringBuilder Append(double d)
		{
			mStringBuilder.Append(d);
			return this;
		}

		public override SpcfStringBuilder Append(object o)
		{
			mStringBuilder.Append(o);
			return this;
		}

		public override SpcfStringBuilder Append(string f)
		{
			mStringBuilder.Append(f);
			return this;
		}

        #region SpcfStringBuilder
		public override SpcfStringBuilder Append(SpcfStringBuilder sb)
		{
			// A null builder appends the four characters "null" instead of throwing.
			if(sb == null)
			{
				mStringBuilder.Append("null");
			}
			else
			{
				mStringBuilder.Append(sb.ToString());
			}
			return this;
		}
		#endregion SpcfStringBuilder

		public override SpcfStringBuilder Append(char[] str)
		{
			CheckIsNotNull(str, "str");
			mStringBuilder.Append(str);
			return this;
		}

		public override SpcfStringBuilder Append(char[] str, int offset, int len)
		{
			CheckIsNotNull(str, "str");
			try
			{
				// Bad offset or len values, such as offset 2 and len 2 on a 3-element array, make
				// the string constructor throw. That is rethrown as the portable exception, and
				// nothing is appended.
				string aString = new string(str, offset, len);
				mStringBuilder.Append(aString);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}
		#endregion Append Methods

		#region Insert Methods
		/// <summary>
		/// offset must lie in 0..Length; inserting at Length appends. Booleans are inserted in
		/// lowercase, as in Append(bool).
		/// </summary>
		public override SpcfStringBuilder Insert(int offset, bool b)
		{
			try
			{
				mStringBuilder.Insert(offset, b == true ? "true" : "false");
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		public override SpcfStringBuilder Insert(int offset, char c)
		{
			try
			{
				mStringBuilder.Insert(offset, c);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		public override SpcfStringBuilder Insert(int offset, int i)
		{
			try
			{
				mStringBuilder.Insert(offset, i);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		public override SpcfStringBuilder Insert(int offset, long l)
		{
			try
			{
				mStringBuilder.Insert(offset, l);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		public override SpcfStringBuilder Insert(int offset, float f)
		{
			try
			{
				mStringBuilder.Insert(offset, f);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		public override SpcfStringBuilder Insert(int offset, double d)
		{
			try
			{
				mStringBuilder.Insert(offset, d);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		public override SpcfStringBuilder Insert(int offset, object o)
		{
			try
			{
				mStringBuilder.Insert(offset, o);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		public override SpcfStringBuilder Insert(int offset, string f)
		{
			try
			{
				mStringBuilder.Insert(offset, f);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		public override SpcfStringBuilder Insert(int offset, SpcfStringBuilder sb)
		{
			try
			{
				if(sb == null)
				{
					// A null builder is inserted as the text "null", as in Append.
					mStringBuilder.Insert(offset, "null");
				}
				else
				{
					mStringBuilder.Insert(offset, sb.ToString());
				}
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		public override SpcfStringBuilder Insert(int offset, char[] str)
		{
			CheckIsNotNull(str, "str");

			try
			{
				mStringBuilder.Insert(offset, str);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		/// <summary>
		/// index positions the text in this builder, while offset and len select a slice of str. A
		/// bad range in either one is reported as SpcfIndexOutOfBoundsException.
		/// </summary>
		public override SpcfStringBuilder Insert(int index, char[] str, int offset,
			int len)
		{
			CheckIsNotNull(str, "str");

			string aString;
			try
			{
				aString = new string(str, offset, len);
				mStringBuilder.Insert(index, aString);
			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}
		#endregion Insert

		#region Delete
		//count refers to char, not bytes
		public override SpcfStringBuilder DeleteCharAt(int index)
		{
			try
			{
				// index must be below Length; on an empty builder any index fails.
				mStringBuilder.Remove(index, 1);

			}
			catch(ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
			return this;
		}

		/// <summary>
		/// end is exclusive and is clamped to Length. For example, "hello" with Delete(1, 10)
		/// clamps end to 5 and removes 4 characters, leaving "h". start equal to end removes
		/// nothing, but start at or past Length always throws, so an empty builder rejects every
		/// call.
		/// </summary>
		public override SpcfStringBuilder Delete(int start, int end)
		{
			if (start < 0 || start > end || start >= mStringBuilder.Length)
			{
				throw new SpcfIndexOutOfBoundsException();
			}

			if (end > mStringBuilder.Length)
			{
				end = mStringBuilder.Length;
			}
			mStringBuilder.Remove(start, end - start);
			return this;
		}
		#endregion Delete

		#region Replace Methods
		/// <summary>
		/// Removes [start, end) and inserts str at start. For example, "hello" with Replace(1, 3,
		/// "XY") deletes "el" to give "hlo", then inserts to give "hXYlo". The same range check
		/// runs before Delete, so bad input throws before any change.
		/// </summary>
		public override SpcfStringBuilder Replace(int start, int end, string str)
		{
			CheckIsNotNull(str, "str");

			if (start < 0 || start > end || start >= mStringBuilder.Length)
			{
				throw new SpcfIndexOutOfBoundsException();
			}
			Delete(start, end).Insert(start, str);
			return this;
		}

		/// <summary>
		/// Not using Replace, because string version may be slower on some platforms. C#
		/// is not implied because both old and new valaues are strings
		/// </summary>
		public override SpcfStringBuilder ReplaceAllStrings(string oldValue, 
			string newValue)
		{
			// StringBuilder.Replace rejects an empty oldValue, so it is checked first. The match
			// is literal, not a regex, and every non-overlapping occurrence is replaced.
			CheckIsNotNullOrEmptyString(oldValue, "oldValue");
			CheckIsNotNull(newValue, "newValue");
			mStringBuilder.Replace(oldValue, newValue);
			return this;
		}

		/// <summary>
		/// Not using Replace, because string version may be slower on some platforms. C#
		/// is not implied because both old and new valaues are strings
		/// </summary>
		public override SpcfStringBuilder ReplaceFirstString(string oldValue, 
			string newValue)
		{
			CheckIsNotNullOrEmptyString(oldValue, "oldValue");
			CheckIsNotNull(newValue, "newValue");
			// Only the first occurrence is found and replaced. For example, "aXbX" with
			// ReplaceFirstString("X", "YY") gives "aYYbX"; if there is no match, the text is left
			// unchanged.
			int position = mStringBuilder.ToString().IndexOf(oldValue);
			if (position != -1)
			{
				mStringBuilder.Remove(position, oldValue.Length);
				mStringBuilder.Insert(position, newValue);
			}
			return this;			
		}
		#endregion Replace Methods

		#region Capacity
		public override int Capacity
		{
			get
			{
				return mStringBuilder.Capacity;
			}
		}

		/// <summary>
		/// A negative value is rejected with the portable exception; otherwise capacity grows to at
		/// least minimumCapacity.
		/// </summary>
		public override void EnsureCapacity(int minimumCapacity)
		{
			if(minimumCapacity < 0)
			{
				throw new SpcfIllegalArgumentException();
			}
			mStringBuilder.EnsureCapacity(minimumCapacity);
		}
		#endregion Capacity
		#endregion Inherited Methods

		#region Protected Methods
		/// <summary>
		/// Empties the builder and appends str. Every whole-text transformation above ends here. A
		/// null str leaves the builder empty.
		/// </summary>
		protected SpcfStringBuilder Replace(string str)
		{
			mStringBuilder.Remove(0, mStringBuilder.Length);
			mStringBuilder.Append(str);
			return this;
		}
		#endregion Protected Methods
	
		#region Data Members
		/// <summary>
		/// Holds all of the text. The buffer may be shared with callers through the StringBuilder
		/// constructor or ToSpecific.
		/// </summary>
		protected StringBuilder mStringBuilder;
		#endregion Data Members
	}
}
