/*
 * Splits an enablement response string into three parts. The first four base-36 characters are the
 * validation code. The fifth character is the compression factor. The rest is an optional bit
 * field. Each part is stored in decimal or binary form for the properties. The string must be at
 * least five characters long, or Substring throws.
 */
using System;
using System.Collections;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction
{
	public class EnablementResponseParser
	{

		private const int VALIDATION_CODE_LENGTH_BASE36 = 4;
		private const int VALIDATION_CODE_LENGTH_BASE10 = 6;
		private const int COMPRESSION_FACTOR_INDEX = 4;
		private const int BITFIELD_INDEX = 5;
		private BitArray mBitField_AsBitArray;
		private string mValidationCode = "";
		private string mCompressionFactor = "";
		private string mBitField_AsString = "";


		public EnablementResponseParser(string enablementResponse)
		{
			string validationCodeBase36 = enablementResponse.Substring(0,VALIDATION_CODE_LENGTH_BASE36);
			string validationCodeBase10 = Base36ToBase10(validationCodeBase36);
			// For example, the base-36 text "0010" is 36 in decimal and is padded to "000036".
			// PadLeft only pads and never shortens the string.
			mValidationCode = validationCodeBase10.PadLeft(VALIDATION_CODE_LENGTH_BASE10,'0');

			string compressionFactorBase36 = enablementResponse.Substring (COMPRESSION_FACTOR_INDEX,1);
			mCompressionFactor = Base36ToBase10 (compressionFactorBase36);

			string bitFieldBase36 = enablementResponse.Substring (BITFIELD_INDEX);
			// A missing bit field or the text "0" leaves BitField_AsBitArray null and
			// BitField_AsString empty. Otherwise base 36 is turned into binary text, for example
			// "5" becomes "101", and then into a BitArray. The string form is rebuilt from that
			// BitArray.
			if (bitFieldBase36.Length > 0 && (!bitFieldBase36.Equals ("0")))
			{
				string bitFieldBinary = Base36ToBase2(bitFieldBase36);
				mBitField_AsBitArray = BitArrayUtilities.FromBinaryString(bitFieldBinary);
				mBitField_AsString = BitArrayUtilities.ToBinaryString(mBitField_AsBitArray);
			}
		}

		#region Properties
		public string ValidationCode
		{
			get { return mValidationCode;}
		}

		public string CompressionFactor
		{
			get { return mCompressionFactor;}
		}

		public string BitField_AsString
		{
			get { return mBitField_AsString;}
		}
		public BitArray BitField_AsBitArray
		{
			get { return mBitField_AsBitArray;}
		}
		#endregion Properties

		public static string Base36ToBase10(string base36Value)
		{
			// Base36ToBase10 and Base36ToBase2 both parse the text as a base-36 BigInteger and
			// then print it in the target base.
			BigInteger bigValue = new BigInteger(base36Value,36);
			return bigValue.ToString(10);
		}
		public static string Base36ToBase2(string base36Value)
		{
			BigInteger bigValue = new BigInteger(base36Value,36);
			return bigValue.ToString(2);
		}
	}
}
