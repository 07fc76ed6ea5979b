using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Util;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Util
{
	/// <summary>
	/// This class is an implementation of SpcfDecimal based on the BigDecimal component
	/// that was chosen for porting the CP to Windows.
	/// This class follows the mapping protocol described in SpcfDecimal.
	/// In addition, there are unusual constructors in this class which accept a platform
	/// specific class that serves as an implementation of said (this) class.
	/// Also, there's a method in this class which is unique to this class: <code>ToSpecific</code>.
	/// This method converts the value in this class instance to a .NET decimal value.
	/// </summary>
	[Serializable]
	class SpcfDecimalImpl : SpcfDecimal
	{
		#region Constructors

		public SpcfDecimalImpl()
		{
		}

		/// <summary>
		/// Constructs a SpcfDecimalImpl instance from the given arithmetic value contained in a
		/// platform specific value (BigDecimal).
		/// </summary>
		/// <param name="decimalVar">a BigDecimal instance to be contained by this object</param>
		private SpcfDecimalImpl(BigDecimal decimalVar)
		{
			mType = SpcfDecimalType;
			mDecimal = decimalVar;
		}

		/// <summary>
		/// Constructs a SpcfDecimalImpl instance from the given decimal value.
		/// </summary>
		/// <param name="decimalVar">a decimal value to be contained by this object</param>
		public SpcfDecimalImpl(decimal decimalVar)
		{
			mType = SpcfDecimalType;
			mDecimal = new BigDecimal(decimalVar);
			if (mDecimal.scale() > 8)
			{
				mDecimal = mDecimal.setScale(8, BigDecimal.ROUND_HALF_UP);
			}
		}

		/// <summary>
		/// Constructs a SpcfDecimalImpl instance for a special double value
		/// </summary>
		/// <param name="type">the value should be either PositiveInfinityType,
		/// NegativeInfinityType or NaNType</param>
		private SpcfDecimalImpl(int type)
		{
			mType = type;
		}

		/// <summary>
		/// Constructs a SpcfDecimalImpl instance from the given double value.
		/// </summary>
		/// <param name="decimalVar">a double value to be contained by this object</param>
		public SpcfDecimalImpl(double decimalVar)
		{
			mType = SpcfDecimalType;
			mDecimal = new BigDecimal(decimalVar);
			if (mDecimal.scale() > 8)
			{
				mDecimal = mDecimal.setScale(8, BigDecimal.ROUND_HALF_UP);
			}
		}

		public SpcfDecimalImpl(long decimalVar)
		{
			mType = SpcfDecimalType;
			mDecimal = new BigDecimal(decimalVar);
		}

		public SpcfDecimalImpl(string decimalString)
		{
			Init(decimalString);
		}

		/// <summary>
		/// Returns the byte representation of this instance.
		/// </summary>
		/// <returns>the bytes that represent the value of this instance</returns>
		public override byte[] ToBytes()
		{
			byte[] result = null;
			sbyte[] sBytes = ToSBytes();
			if (sBytes != null)
			{
				result = new byte[sBytes.Length];
				for (int i = 0; i < sBytes.Length; i++)
				{
					result[i] = (byte) (sBytes[i]);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Builds the compact form: a header byte holding sign (bit 5), special flag (bit 4) and
		/// scale (bits 3-0), then the digits as a little-endian long with high zero bytes dropped,
		/// plus an optional tenth byte for trailing digits.
		/// </summary>
		private sbyte[] ToSBytes()
		{
			//
			// Get meta infos
			//

			sbyte headerByte = 0;
			headerByte |= (sbyte) (0);

			// The sign bit is set from Sign, which is also -1 for negative infinity, so the
			// special-value header reuses it to tell the two infinities apart.
			if (Sign < 0)
			{
				sbyte negativeSignBit = 1;
				headerByte |= (sbyte) (negativeSignBit << 5);
			}

			if (mType == SpcfDecimalType)
			{
				sbyte scale = (sbyte) mDecimal.scale();

				//
				// Collapse scale and sign into the first byte
				//

				headerByte += scale;
				// Zero of any sign or scale is written as the header byte alone, which is why Init
				// treats a one-byte input as zero.
				if (mDecimal.compareTo(ZeroDecimal) == 0)
				{
					sbyte[] headerBytes = new sbyte[1];
					headerBytes[0] = headerByte;
					return headerBytes;
				}

				//
				// Populate an array with the digits of the BigDecimal.
				//

				sbyte[] mantissa = mDecimal.getMantissa();
				int length = mantissa.Length;
				long lengthBasedMantissa = 0;

				//
				// The leading 18 or 19 digits may exceed long.MaxValue; in that case the excess
				// over long.MaxValue is stored negated.
				//
				if (length >= 18)
				{
					//
					// Copy the leading digits over to a separate BigDecimal
					//

					int validLong1Length = (length == 18) ? 18 : 19;
					sbyte[] validLong1Mantissa = new sbyte[validLong1Length];
					for ( int i = 0; i < validLong1Length; i++)
					{
						validLong1Mantissa[i] = mantissa[i];
					}
					BigDecimal validLong1 = new BigDecimal(0, (sbyte) 1, validLong1Mantissa);
					BigDecimal windowsMaxDecimal = new BigDecimal(long.MaxValue);
					// Nineteen digits can exceed long.MaxValue, so the excess is stored negated.
					// Init recognises the negative long and adds long.MaxValue back.
					if (validLong1.compareTo(windowsMaxDecimal) > 0)
					{
						validLong1 = validLong1.subtract(windowsMaxDecimal);
						lengthBasedMantissa = -MantissaAsLong(validLong1);						
					}
					else
					{
						lengthBasedMantissa = MantissaAsLong(validLong1);
					}
				}
				else
				{
					lengthBasedMantissa = MantissaAsLong(mDecimal);
				}

				sbyte[] lengthBasedMantissaBytes = new sbyte[8];
				for (int i = 0; i < 8; i++)
				{
					// Stores the long in little-endian order: the lowest byte goes first, and each
					// shift moves the next byte down.
					lengthBasedMantissaBytes[i] = (sbyte) (lengthBasedMantissa & 0xFF);
					lengthBasedMantissa >>= 8;
				}

				if (length <= 19)
				{
					//
					// Strip the high zero bytes to reduce the number of bytes required.
					//
					int i = lengthBasedMantissaBytes.Length;
					// Stripping stops at the highest non-zero byte, so a positive long under 256
					// takes one byte. A negated excess keeps all eight bytes because its top byte
					// is 0xFF.
					while (i > 0 && lengthBasedMantissaBytes[i - 1] == 0)
					{
						i--;
					}
					sbyte[] shortenedBytes = new sbyte[i + 1];
					shortenedBytes[0] = headerByte;
					for (int j = 1; j <= i; j++)
					{
						shortenedBytes[j] = lengthBasedMantissaBytes[j - 1];
					}
					return shortenedBytes;
				}
				else
				{
					//
					// Copy over the required bytes
					//
					sbyte[] dataBytes = new sbyte[10];
					dataBytes[0] = headerByte;
					for (int i = 1; i < 9; i++)
					{
						dataBytes[i] = lengthBasedMantissaBytes[i - 1];
					}
					if (length <= 20)
					{
						dataBytes[9] = mantissa[19];
					}
					else
					{
						// Two trailing digits are packed as a two-digit decimal number, for
						// example 4 and 7 become 47. On reading, Init appends the byte's decimal
						// text to the leading digits. A leading zero would read as one digit, so
						// 0 and 7 become 107 and Init reads the byte less 100 as two digits.
						dataBytes[9] = (sbyte) (mantissa[19] * 10 + mantissa[20] + (mantissa[19] == 0 ? 100 : 0));
					}

					return dataBytes;
				}
			}
			else
			{
				//
				// Special value header
				//

				sbyte specialMask = 1;
				// Special values have bit 4 set and no scale. Bit 0 is 1 for infinity and 0 for
				// NaN.
				headerByte |= (sbyte) (specialMask << 4);

				sbyte valueMask = (sbyte) ((mType == NaNType) ? 0 : 1);
				headerByte |= valueMask;
				sbyte[] headerBytes = new sbyte[1];
				headerBytes[0] = headerByte;
				return headerBytes;
			}
		}

		/// <summary>
		/// Folds the digit array into a long, for example digits 1,2,3 become 123. Callers pass at
		/// most 19 digits that fit in a long.
		/// </summary>
		private static long MantissaAsLong(BigDecimal decimalVar)
		{
			long lengthBasedMantissa = 0;
			sbyte[] mantissa = decimalVar.getMantissa();
			for (int i = 0; i < mantissa.Length; i++)
			{
				if (i != 0)
				{
					lengthBasedMantissa *= 10;
				}
				lengthBasedMantissa += mantissa[i];
			}
			return lengthBasedMantissa;
		}

		/// <summary>
		/// Constructs a SpcfDecimalImpl from its byte representation as produced by ToBytes.
		/// <br>Byte 0 is the header: bits 7 and 6 must be 0, bit 5 is the sign (1 for negative)
		/// and bit 4 marks a special value.</br>
		/// <br>For a special value, bit 0 selects infinity (1) or NaN (0); the sign bit selects
		/// positive or negative infinity.</br>
		/// <br>Otherwise bits 3 through 0 hold the scale, which may not be greater than 8.
		/// A single header byte denotes zero. Bytes 1 through 8 hold the digits as a
		/// little-endian long; a negative long holds the excess over long.MaxValue.
		/// An optional byte 9 holds further trailing digits.</br>
		/// <br>At most 10 bytes are accepted.</br>
		/// </summary>
		/// <param name="bytes">bytes is an array of byte that stores the byte representation of a SpcfDecimalImpl
		/// object.</param>
		public SpcfDecimalImpl(byte[] bytes)
		{
			SpcfParamValidator.CheckIsNotNull(bytes, "bytes");
			sbyte[] sBytes = new sbyte[bytes.Length];
			for (int i = 0; i < bytes.Length; i++)
			{
				sBytes[i] = (sbyte) bytes[i];
			}	
			Init(sBytes);
		}

		/// <summary>
		/// bytes is an array of byte that stores the byte representation of a SpcfDecimalImpl
		/// object.
		/// </summary>
		private void Init(sbyte[] bytes)
		{
			mType = SpcfDecimalType;

			SpcfParamValidator.CheckIsNotNull(bytes, "bytes");
			int byteSize = bytes.Length;
			// Rejects empty input, input longer than the 10 bytes ToSBytes can produce, and any
			// header with bit 7 or 6 set.
			if (byteSize == 0 || byteSize > 10 || ((bytes[0] & 0xC0) != 0))
			{
				throw new SpcfIllegalArgumentException();
			}

			sbyte sign = (sbyte) (((bytes[0] & 0x20) >> 5));
			sbyte specialValueBit = (sbyte) (((bytes[0] & 0x10) >> 4));
			if (specialValueBit != 0)
			{
				// Bit 0 of the header is either 0 or 1, so the final else branch cannot be
				// reached.
				if ((bytes[0] & 0x01) == 0)
				{
					mType = NaNType;
					SignalError(mType);
				}
				else if ((bytes[0] & 0x01) == 1)
				{
					mType = (sign == 1) ? NegativeInfinityType : PositiveInfinityType;
					SignalError(mType);
				}
				else
				{
					throw new SpcfIllegalArgumentException();
				}
			}
			else
			{
				int scale = bytes[0] & 0xF;
				if (scale > 8)
				{
					throw new SpcfIllegalArgumentException();
				}
				if (byteSize == 1)
				{
					//
					// Special case the zero bytes
					//
					sbyte[] zeroMantissa = new sbyte[] {0x00};
					mDecimal = new BigDecimal(-scale, 0x00, zeroMantissa);
				}
				else
				{
					// convert bytes to an integer

					long integerPart = 0;
					int byteVal = 0;
					// Only bytes 1 through 8 form the long, even when a ninth data byte is
					// present.
					int number1Size = byteSize - 1;
					if (number1Size > 8)
					{
						number1Size = 8;
					}
					for (int i = 0; i < number1Size; i++)
					{
						// Reads the bytes from the highest index down, so the last byte read ends
						// up in the lowest bits, which undoes the little-endian write.
						byteVal = bytes[number1Size - i] & 0xFF;
						integerPart |= (byteVal);
						if (i != number1Size - 1)
						{
							integerPart <<= 8;
						}
					}
					// A negative long is turned into its absolute value first and then has
					// long.MaxValue added back to give the original leading digits.
					string integerPartString = System.Convert.ToString(System.Math.Abs(integerPart));
					if (integerPart < 0)
					{
						// A negative value holds the excess over long.MaxValue
						integerPartString = new BigDecimal(integerPartString).add(new BigDecimal(long.MaxValue)).ToString();
					}
					if (byteSize > 9)
					{
						integerPartString += (bytes[9] >= 100) ? (bytes[9] - 100).ToString("00") : bytes[9].ToString();
					}
					sbyte[] mantissa = new sbyte[integerPartString.Length];
					for (int i = 0; i < mantissa.Length; i++)
					{
						// Converts each decimal digit character to its numeric value by
						// subtracting the code of '0'.
						mantissa[i] = (sbyte) (integerPartString[i] - 48);
					}

					// mDecimal is based on above, sign, and scale
					mDecimal = new BigDecimal(-scale, (sign == 0) ? ((sbyte) 1) : ((sbyte) -1), mantissa);
				}
			}
		}

		/// <summary>
		/// Constructs a SpcfDecimalImpl instance from the given parts.
		/// As its current implementation, this constructor does the following:
		/// <br>1.   If integerPart is too large, construct a SpcfDecimalImpl instance for NaN when
		/// integerPart denotes NaN, or for infinity of the given sign otherwise.</br>
		/// <br>2.   Otherwise,</br>
		/// <br>(a) If scale is invalid, throw an SpcfIllegalArgumentException object.</br>
		/// <br>(b) If the resulting value is too large, construct a SpcfDecimalImpl
		/// instance for infinity.</br>
		/// <br>(c) Otherwise, construct a SpcfDecimalImpl instance with the given integerPart, fractionalPart,
		/// and scale.</br>
		/// <br>Note that a value of 0 for integerPart and fractionalPart is a valid input, hence not to be treated as
		/// a sign of invalidity of the inputs.</br>
		/// <br>Note that the fractionalPart is handled as a non-negative integer.</br>
		/// </summary>
		/// <param name="sign">-1 for negative sign.
		/// 1 for positive sign.
		/// 0 for zero or NaN.</param>
		/// <param name="integerPart">shall be a non-negative integer, could represent a very big number.</param>
		/// <param name="fractionalPart">shall be a non-negative integer</param>
		/// <param name="scale">the number of digits to the right of the decimal point</param>
		public SpcfDecimalImpl(int sign, long integerPart, int fractionalPart, int scale) 
		{
			mType = SpcfDecimalType;

			long absoluteIntegerPart = System.Math.Abs(integerPart);
			// Any magnitude above MaxInt (13 nines) is read as an encoded special value, and
			// NanIntegerPart marks NaN.
			if (absoluteIntegerPart > MaxInt)
			{
				// Treat as invalid value
				if (integerPart == NanIntegerPart)
				{
					mType = NaNType;
					SignalError(mType);
				}
				else if (sign == 0)
				{
					throw new SpcfIllegalArgumentException();
				}
				else
				{
					mType = (sign > 0) ? PositiveInfinityType : NegativeInfinityType;
					SignalError(mType);						
				}
			}
			else
			{
				// Check validity of scale
				if (scale < 0 || scale > 8)
				{
					throw new SpcfIllegalArgumentException();
				}
				
				// Convert to BigDecimal

				// Just making sure we don't mess up the prefix in case of a negative fractionalPart
				fractionalPart = System.Math.Abs(fractionalPart);

				// Prefix zeros to fractionalPart
				string stringVal = ((sign < 0) ? "-" : "") + System.Convert.ToString(absoluteIntegerPart);
				string fractionalString = System.Convert.ToString(fractionalPart);
				// Left-pads the fraction to the scale, for example fractionalPart 5 with scale 3
				// becomes ".005". A fraction with more digits than the scale is rounded half up by
				// setScale.
				while (fractionalString.Length < scale)
				{
					fractionalString = "0" + fractionalString;
				}
				stringVal = stringVal + "." + fractionalString;
				mDecimal = new BigDecimal(stringVal).setScale(scale, BigDecimal.ROUND_HALF_UP);

				// Special value check
				if (IsOverflow(mDecimal))
				{
					mType = mDecimal.signum() < 0 ? NegativeInfinityType : PositiveInfinityType;
					mDecimal = null;
				}
				else if (sign == 0 && mDecimal.compareTo(ZeroDecimal) != 0)
				{
					throw new SpcfIllegalArgumentException();
				}
			}
		}

		#endregion
	
		#region Public methods

		private static void SignalError(int type)
		{
			if (SpcfDecimal.sSignal != null)
			{
				SpcfDecimal.sSignal.Signal(type);
			}
		}

		public override SpcfDecimal SetScale(int scale) 
		{
		        // Scales are limited to 0 through 8 everywhere in this class. Special values and
		        // an unchanged scale return this instance.
		        if (scale < 0 || scale > 8)
		        {
		            throw new SpcfIllegalArgumentException();
		        }
		        if (mType == SpcfDecimalType && scale != mDecimal.scale()) 
		        {
		            BigDecimal bigDecimal = mDecimal.setScale(scale, BigDecimal.ROUND_HALF_UP);
		            if (IsOverflow(bigDecimal))
		            {
		                return (bigDecimal.signum() > 0) ? PositiveInfinity : NegativeInfinity;
		            }		            
		            else
		            {
		                return new SpcfDecimalImpl(bigDecimal);
		            }
		        }
		        return this;
		}

		/// <summary>
		/// Maps SpcfRoundingType to BigDecimal rounding types.
		/// </summary>
		/// <param name="roundingType">SpcfRoundingType to be mapped</param>
		/// <returns>BigDecimal rounding type, or BigDecimal.ROUND_HALF_UP if roundingType is invalid</returns>
		private static int RoundToBigDecimalType(SpcfRoundingType roundingType) 
		{
		    if (roundingType == SpcfRoundingType.HalfUp) 
		    {
		        return BigDecimal.ROUND_HALF_UP;
		    } 
		    if (roundingType == SpcfRoundingType.HalfEven) 
		    {
		        return BigDecimal.ROUND_HALF_EVEN;
		    } 
		    if (roundingType == SpcfRoundingType.HalfDown) 
		    {
		        return BigDecimal.ROUND_HALF_DOWN;
		    } 
		    if (roundingType == SpcfRoundingType.Down) 
		    {
		        return BigDecimal.ROUND_DOWN;
		    } 
		    if (roundingType == SpcfRoundingType.Up) 
		    {
		        return BigDecimal.ROUND_UP;
		    } 
		    if (roundingType == SpcfRoundingType.Floor) 
		    {
		        return BigDecimal.ROUND_FLOOR;
		    } 
		    if (roundingType == SpcfRoundingType.Ceiling) 
		    {
		        return BigDecimal.ROUND_CEILING;
		    } 

		    // should never come here, but return HalfUp anyway
		    return BigDecimal.ROUND_HALF_UP;
		}

		public override SpcfDecimal SetScale(int scale, SpcfRoundingType roundingType) 
		{
		        SpcfParamValidator.CheckIsNotNull(roundingType, "roundingType");
		        if (scale < 0 || scale > 8)
		        {
		            throw new SpcfIllegalArgumentException();
		        }
		        if (mType == SpcfDecimalType && scale != mDecimal.scale()) 
		        {
		            BigDecimal bigDecimal = mDecimal.setScale(scale, RoundToBigDecimalType(roundingType));
		            if (IsOverflow(bigDecimal))
		            {
		                return (bigDecimal.signum() > 0) ? PositiveInfinity : NegativeInfinity;
		            }		            
		            else
		            {
		                return new SpcfDecimalImpl(bigDecimal);
		            }
			}
			return this;
		}

		public override int Sign
		{
			get 
			{
				if (mType == SpcfDecimalType) 
				{
				    return mDecimal.signum();
				} 
				else 
				{
				    switch (mType) 
				    {
				        case PositiveInfinityType:
				            return 1;
				        case NegativeInfinityType:
				            return -1;
				        default:
				            return 0;
				    }
				}
			}
		}

		public override SpcfDecimal Negate() 
		{
		        if (mType == SpcfDecimalType) 
		        {
		            if (mDecimal.signum() != 0) 
		            {
		                return new SpcfDecimalImpl(mDecimal.negate());
		            }
		        } 
		        else 
		        {
		            switch (mType) 
		            {
		                case PositiveInfinityType:
		                    return NegativeInfinity;
		                case NegativeInfinityType:
		                    return PositiveInfinity;
		            }
		        }
		        return this;
		}

		public override int Scale
		{
			get 
			{
			        if (mType == SpcfDecimalType)
				{
					return mDecimal.scale();
				}
			        return -1;
			}
		}

		public override int FractionalPart
		{
			get 
			{
			        if (mType == SpcfDecimalType)
				{
					sbyte[] mantissa = mDecimal.getMantissa();
					int scale = mDecimal.scale();
					if (mantissa == null || scale == 0) 
					{
						return 0;
					}
					int result = 0;
					int bound = System.Math.Min(scale, mantissa.Length);
					for (int i = 0; i < bound; i++) 
					{
						// Adds up the last 'scale' digits from the right, for example 12.345 gives
						// 345. Eight places fit within FractionalPowers10.
						result  += mantissa[mantissa.Length - 1 - i] * FractionalPowers10[i];
					}
					return result;
				}
			        return -1;
			}
		}

		public override long IntegerPart
		{
			get 
			{
			        if (mType == SpcfDecimalType)
				{
					sbyte[] mantissa = mDecimal.getMantissa();
					int scale = mDecimal.scale();
					// A scale greater than the number of digits, such as 0.05, means there is no
					// integer digit.
					if (mantissa == null || scale > mantissa.Length) 
					{
						return 0;
					}
					long result = 0;
					int bound = mantissa.Length - scale;
					for (int i = 0; i < bound; i++) 
					{
						// IsOverflow keeps at most 13 integer digits, which matches the 13 entries
						// of IntegerPowers10.
						result += mantissa[bound - 1 - i] * IntegerPowers10[i];
					}
					if (Sign < 0)
					{
						result = - result;
					}
					return result;
				}
				switch (mType)
				{
				case PositiveInfinityType:
					return PositiveInfinityIntegerPart;
				case NegativeInfinityType:
					return NegativeInfinityIntegerPart;
				default:
					return NanIntegerPart;
				}
			}
		}

		/// <summary>
		/// A value overflows when it has more than 13 integer digits, the same limit as MaxInt. The
		/// signalled code 1 or -1 matches the infinity type constants.
		/// </summary>
		private static bool IsOverflow(BigDecimal bigDecimal) 
		{
	        if (bigDecimal.getMantissa().Length - bigDecimal.scale() > 13) 
	        {
	            SignalError(bigDecimal.signum() > 0 ? 1 : -1);
	            return true;
	        }
	        return false;
		}

		public override SpcfDecimal Add(SpcfDecimal val) 
		{
			SpcfParamValidator.CheckIsNotNull(val, "val");
		        SpcfDecimalImpl bigVal = (SpcfDecimalImpl) val.ToImpl();
		        if (mType == SpcfDecimalType && bigVal.mType == SpcfDecimalType)
		        {
		            BigDecimal bigDecimal = mDecimal.add(bigVal.mDecimal);
		            if (IsOverflow(bigDecimal))
		            {
		                return (bigDecimal.signum() > 0) ? PositiveInfinity : NegativeInfinity;
		            }		            
		            else
		            {
		                return new SpcfDecimalImpl(bigDecimal);
		            }
		        } 
		        else if ((mType == NaNType || bigVal.mType == NaNType) 
		            || ((((mType == PositiveInfinityType) && (bigVal.mType == NegativeInfinityType)))
		            || (((mType == NegativeInfinityType) && (bigVal.mType == PositiveInfinityType)))))
		        {
		            SignalError(NaNType);
		            return SpcfDecimalImpl.NaN;
		        } 
		        else 
		        {
		            if ((mType == PositiveInfinityType) || (bigVal.mType == PositiveInfinityType)) 
		            {
		                SignalError(PositiveInfinityType);
		                return PositiveInfinity;
		            }
			        SignalError(NegativeInfinityType);
		            return NegativeInfinity;
		        }
		}

		public override SpcfDecimal Subtract(SpcfDecimal val) 
		{
		        SpcfParamValidator.CheckIsNotNull(val, "val");
		        SpcfDecimalImpl bigVal = (SpcfDecimalImpl) val.ToImpl();
		        if (mType == SpcfDecimalType && bigVal.mType == SpcfDecimalType)
		        {
		            BigDecimal bigDecimal = mDecimal.subtract(bigVal.mDecimal);
		            if (IsOverflow(bigDecimal))
		            {
		                return (bigDecimal.signum() > 0) ? PositiveInfinity : NegativeInfinity;
		            }		            
		            else
		            {
		                return new SpcfDecimalImpl(bigDecimal);
		            }
		        } 
		        else if (mType == NaNType || bigVal.mType == NaNType 
		            || (mType == PositiveInfinityType && bigVal.mType == PositiveInfinityType) 
		            || (mType == NegativeInfinityType && bigVal.mType == NegativeInfinityType))
		        {
		            SignalError(NaNType);
		            return SpcfDecimalImpl.NaN;
		        } 
		        else 
		        {
		            if ((mType == PositiveInfinityType) || (bigVal.mType == NegativeInfinityType)) 
		            {
		                SignalError(PositiveInfinityType);
		                return PositiveInfinity;
		            }
		            SignalError(NegativeInfinityType);
		            return NegativeInfinity;
		        }
		}

		public override SpcfDecimal Multiply(SpcfDecimal val) 
		{
		        SpcfParamValidator.CheckIsNotNull(val, "val");
			// The default scale is the sum of both scales capped at 8. For a special value Scale
			// is -1, and Abs keeps the result from going negative.
			return Multiply(val, SpcfMath.Abs(SpcfMath.Min(8, Scale + val.Scale)), SpcfRoundingType.HalfUp);
		}

		public override SpcfDecimal Multiply(SpcfDecimal val, int scale, SpcfRoundingType roundingType) 
		{
		        SpcfParamValidator.CheckIsNotNull(val, "val");
		        SpcfParamValidator.CheckIsNotNull(roundingType, "roundingType");
		        if (scale < 0 || scale > 8)
		        {
		            throw new SpcfIllegalArgumentException();
		        }
		        SpcfDecimalImpl bigVal = (SpcfDecimalImpl) val.ToImpl();
		        if (mType == SpcfDecimalType && bigVal.mType == SpcfDecimalType)
		        {
		            BigDecimal bigDecimal = mDecimal.multiply(bigVal.mDecimal).setScale(scale, RoundToBigDecimalType(roundingType));
		            // Overflow is checked after rounding to the target scale, so a product that
		            // rounding carries past thirteen integer digits becomes infinity.
		            if (IsOverflow(bigDecimal))
		            {
		                return (bigDecimal.signum() > 0) ? PositiveInfinity : NegativeInfinity;
		            }		            
		            else
		            {
		                return new SpcfDecimalImpl(bigDecimal);
		            }
		        } 
		        else if ((mType == NaNType || bigVal.mType == NaNType) || ((((mType == PositiveInfinityType) || (mType == NegativeInfinityType))
					&& bigVal.CompareTo(Zero) == 0) || (((bigVal.mType == PositiveInfinityType) || (bigVal.mType == NegativeInfinityType)) 
					&& this.CompareTo(Zero) == 0))) 
		        {
		            SignalError(NaNType);
		            return SpcfDecimalImpl.NaN;
		        } 
		        else 
		        {
		            if (Sign * val.Sign < 0)
		            {
		                SignalError(NegativeInfinityType);
		                return NegativeInfinity;
		            }
			        SignalError(PositiveInfinityType);
		            return PositiveInfinity;
		        }
		}

		public override SpcfDecimal Divide(SpcfDecimal val) 
		{
		        SpcfParamValidator.CheckIsNotNull(val, "val");
			// Division without a given scale uses this value's own scale, so 1 / 3 gives 0. A
			// special value has scale -1, but it never reaches the BigDecimal division.
			return DividePrivate(val, Scale, SpcfRoundingType.HalfUp);
		}

		public override SpcfDecimal Divide(SpcfDecimal val, int scale, SpcfRoundingType roundingType)
		{
		        SpcfParamValidator.CheckIsNotNull(val, "val");
		        SpcfParamValidator.CheckIsNotNull(roundingType, "roundingType");
		        if (scale < 0 || scale > 8)
		        {
		            throw new SpcfIllegalArgumentException();
		        }
			return DividePrivate(val, scale, roundingType);
		}

		/// <summary>
		/// Behaves as SpcfDecimal.Divide, performs the work.
		/// Assumes that all parameters other than "this" are valid.
		/// </summary>
		/// <param name="val">SpcfDecimal that must not be null</param>
		/// <param name="scale">desired scale for the result</param>
		/// <param name="roundingType">SpcfRoundingType, desired rounding type for the result</param>
		/// <returns>result of the division</returns>
		private SpcfDecimal DividePrivate(SpcfDecimal val, int scale, SpcfRoundingType roundingType)
		{
		        SpcfDecimalImpl local = (SpcfDecimalImpl) val.ToImpl();
		        if (mType == SpcfDecimalType && local.mType == SpcfDecimalType) 
		        {
		            if (local.CompareTo(Zero) == 0) 
		            {
		                if (CompareTo(Zero) == 0) 
		                {
		                    SignalError(NaNType);
		                    return SpcfDecimalImpl.NaN;
		                } 
		                if (Sign > 0) 
		                {
		                    SignalError(PositiveInfinityType);
		                    return PositiveInfinity;
		                } 
		                SignalError(NegativeInfinityType);
		                return NegativeInfinity;
		            }
		            else
		            {
				    BigDecimal bigDecimal = mDecimal.divide(local.mDecimal, scale, RoundToBigDecimalType(roundingType));
				    if (IsOverflow(bigDecimal))
				    {
					return (bigDecimal.signum() > 0) ? PositiveInfinity : NegativeInfinity;
				    }		            
				    else
				    {
					return new SpcfDecimalImpl(bigDecimal);
				    }
		            }
		        } 
		        else if (mType == NaNType || local.mType == NaNType 
		            || (mType == PositiveInfinityType || mType == NegativeInfinityType) 
		            && (local.mType == PositiveInfinityType || local.mType == NegativeInfinityType) ) 
		        {
		            SignalError(NaNType);
		            return SpcfDecimalImpl.NaN;
		        } 
		        else 
		        {
		            if (((mType == PositiveInfinityType) || (mType == NegativeInfinityType)) && Sign * val.Sign < 0)
		            {				
		                SignalError(NegativeInfinityType);
		                return NegativeInfinity;
			    }
			    if (((mType == PositiveInfinityType) || (mType == NegativeInfinityType)) && Sign * val.Sign > 0)
			    {
				SignalError(PositiveInfinityType);
		                return PositiveInfinity;            	           
			    }
			    else if ((mType == PositiveInfinityType) || (mType == NegativeInfinityType))
			    {
				SignalError(Sign > 0 ? PositiveInfinityType : NegativeInfinityType);
				return (Sign > 0) ? PositiveInfinity : NegativeInfinity;
			    }
			    else
			    {
				// A finite number divided by an infinity gives zero at the requested scale. This
				// is the only special-operand path that raises no signal.
				return Zero.SetScale(scale, roundingType);
			    }
		        }
		}

		public override SpcfDecimal Remainder(SpcfDecimal val) 
		{
		        SpcfParamValidator.CheckIsNotNull(val, "val");
		        SpcfDecimalImpl bigVal = (SpcfDecimalImpl) val.ToImpl();
		        if (mType == SpcfDecimalType && bigVal.mType == SpcfDecimalType) 
		        {
		            if (bigVal.CompareTo(Zero) == 0) 
		            {
		                SignalError(NaNType);
		                return SpcfDecimalImpl.NaN;
		            }
		            else
		            {
		                BigDecimal remainder = mDecimal.remainder(bigVal.mDecimal);
		                // A zero remainder is rescaled to the dividend's scale so that, for
		                // example, 6.00 % 3 reads 0.00.
		                if (remainder.compareTo(ZeroDecimal) == 0)
		                {
		                    remainder = remainder.setScale(Scale, BigDecimal.ROUND_HALF_UP);
		                }
				return new SpcfDecimalImpl(remainder);
		            }
		        } 
		        else if (bigVal.mType == NaNType || (!IsNumber())) 
		        {
		            SignalError(NaNType);
		            return SpcfDecimalImpl.NaN;
		        } 
		        else 
		        {
		            if (!IsNumber())
		            {
		                SignalError(mType);
				return this;
		            }
			    return this;
			}
		}

		public override string ToString() 
		{
			switch(mType)
			{
			case SpcfDecimalType:
				return mDecimal.ToString();
			case PositiveInfinityType:
				return PositiveInfinityString;
			case NegativeInfinityType:
				return NegativeInfinityString;
			default:
				return NanString;
			}
		}

		public override int CompareTo(SpcfDecimal val) 
		{
			SpcfParamValidator.CheckIsNotNull(val, "val");
		        SpcfDecimalImpl bigVal = (SpcfDecimalImpl) val.ToImpl();
		        if (mType == SpcfDecimalType && bigVal.mType == SpcfDecimalType)
		            return mDecimal.compareTo(bigVal.mDecimal);
		        // When either side is special, values are compared through IntegerPart, which maps
		        // infinities and NaN to fixed sentinel long values. NaN therefore takes part in
		        // the ordering.
		        long integerPart = IntegerPart;
		        long valIntegerPart = val.IntegerPart;
		        if (integerPart == valIntegerPart) 
		        {
		            return 0;
		        }
		        return (integerPart > valIntegerPart) ? 1 : -1;
		}

		public override int CompareTo(object val) 
		{
		        try
		        {
				return CompareTo((SpcfDecimal) val);
		        }
		        catch (InvalidCastException e)
		        {
		            throw new SpcfClassCastException(e);
		        }
		}

		public override bool Equals(object x) 
		{
		        if (x == null || !(x is SpcfDecimal)) 
		        {
				return false;
		        }
		        SpcfDecimal val = (SpcfDecimal) x;
		        SpcfDecimalImpl bigVal = (SpcfDecimalImpl) val.ToImpl();
		        if (mType == SpcfDecimalType && bigVal.mType == SpcfDecimalType) 
		        {
		            return mDecimal.Equals(bigVal.mDecimal);
		        }
		        // As in CompareTo, special values are equal when their IntegerPart sentinels are
		        // equal, so NaN equals NaN.
		        long integerPart = IntegerPart;
		        long valIntegerPart = bigVal.IntegerPart;
		        if (integerPart == valIntegerPart)
		            return true;
		        return false;
		}

		public override int GetHashCode() 
		{
		        if (mType == SpcfDecimalType) 
		        {
		            return mDecimal.GetHashCode();
		        } 
		        // Special values hash to their type code, which matches equality by type.
		        return mType;
		}

		public override SpcfDecimal Abs() 
		{
		        if (mType == SpcfDecimalType) 
		        {
		            if (mDecimal.signum() < 0)
		            {
		                return new SpcfDecimalImpl(mDecimal.abs());
		            }
		        } 
		        else 
		        {
		            switch (mType) 
		            {
		                case NegativeInfinityType:
		                    return PositiveInfinity;
		            }
		        }
		        return this;
		}

		public override SpcfDecimal MidPoint(long intervalSize) 
		{
		        if (!IsNumber())		
		        {
		            if (!IsNAN())
		            {
		                return this;
		            }
		            else
		            {
		                return NaN;
		            }
		        }
		        
		        if (intervalSize == 0)
		        {
		            return this;
		        }
			// The interval is built from text, giving scale 0 and skipping the 8-place rounding of
			// the numeric constructors.
			SpcfDecimal decimalInterval = new SpcfDecimalImpl(new BigDecimal(intervalSize.ToString()));
		        SpcfDecimal numberDecimal = Abs();
		        // Works on the magnitude and puts the sign back at the end, so the midpoint is
		        // symmetric about zero. For 17 with interval 10: floor(17/10)*10 = 10, plus
		        // ceil(10/2) = 5, gives 15.
		        SpcfDecimal numberRoundedDown = numberDecimal.Divide(decimalInterval, 0, SpcfRoundingType.Floor);
		        numberRoundedDown = numberRoundedDown.Multiply(decimalInterval);
		        		        
		        SpcfDecimal midPoint = decimalInterval.Divide(Two, Scale, Intuit.Jalrato.Foundations.Portability.Util.SpcfDecimal.SpcfRoundingType.Ceiling).Add(numberRoundedDown);
		        if (Sign < 0)
		        {
		            midPoint = midPoint.Negate();
		        }
		        return midPoint;
		}

		public override bool IsNAN()
		{
		        return (mType == NaNType);
		}

		public override bool IsPositiveInfinity()
		{
		        return (mType == PositiveInfinityType);
		}

		public override bool IsNegativeInfinity()
		{
		        return (mType == NegativeInfinityType);
		}

		public override bool IsNumber()
		{
		        return (mType == SpcfDecimalType);
		}

		/// <summary>
		/// Converts this object to the specific decimal class in .net.
		/// </summary>
		/// <returns>a decimal value</returns>
		public decimal ToSpecific()
		{
		        // Only valid for ordinary numbers, since mDecimal is null for infinities and NaN.
		        return mDecimal.ToDecimal();
		}
		#endregion
	
		#region SpcfArithmetics implementation

		public override Object ToImpl()
		{
			return this;
		}

		protected override long DoGetPlatformSpecificNegativeInfinityIntegerPart()
		{
		        // This is the platform's sentinel integer part for negative infinity, returned by
		        // IntegerPart and used in comparisons.
		        const long negativeInfinityIntegerPartInWindows = -0x10000000000000L;
			return negativeInfinityIntegerPartInWindows;
		}
		#endregion

		#region Fields

		private static readonly SpcfDecimal PositiveInfinity = new SpcfDecimalImpl(PositiveInfinityType);

		private static readonly SpcfDecimal NegativeInfinity = new SpcfDecimalImpl(NegativeInfinityType);

		/// <summary>Represents NaN.</summary>
		private static readonly SpcfDecimal NaN = new SpcfDecimalImpl(NaNType);

		/// <summary>Internally used to avoid allocating a new variable whenever comparison with 0 is needed.</summary>
		private static readonly SpcfDecimal Zero = new SpcfDecimalImpl("0");

		/// <summary>Internally used to avoid allocating a new variable whenever comparison with 2 is needed.</summary>
		private static readonly SpcfDecimal Two = new SpcfDecimalImpl("2");

		private static readonly BigDecimal ZeroDecimal = new BigDecimal("0");

		protected BigDecimal mDecimal;

		protected internal int mType = SpcfDecimalType;

		private static readonly int[] FractionalPowers10 = new int[] 
			{
				1, 10, 100, 1000, 10000, 100000, 1000000, 10000000
			};

		private static readonly long[] IntegerPowers10 = new long[] 
			{
				1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000, 10000000000, 100000000000, 1000000000000
			};

		/// <summary>
		/// This is thirteen nines, the largest integer part allowed. IsOverflow uses the same
		/// thirteen-digit limit.
		/// </summary>
		protected internal new const long MaxInt = 9999999999999L;
            internal new const sbyte ByteSerializationVersion = 0;
		// mType's value(one of the combination below)
		private const int SpcfDecimalType = 2;
		private const int PositiveInfinityType = 1;
		private const int NegativeInfinityType = -1;
		private const int NaNType = 0;
	    
		#endregion

		#region Serialization

		public string Serialized
		{
			get 
			{
				return ToString();
			}
			set
			{
				// Deserialising from text goes through the same parsing, rounding and overflow
				// rules as the string constructor.
				Init(value);
			}
		}

		private void Init(string decimalString)
		{
			mType = SpcfDecimalType;

			SpcfParamValidator.CheckIsNotNull(decimalString, "decimalString");

			// Exponent notation is refused, so only plain decimal text or the special strings are
			// accepted.
			if (decimalString.IndexOf('E') >= 0 || decimalString.IndexOf('e') >= 0)
			{
				throw new SpcfIllegalArgumentException("E is not allowed");
			}

			try
			{
				mDecimal = new BigDecimal(decimalString);
			} 
			catch (System.FormatException wrapped) 
			{		            
				// The special strings are only tried after BigDecimal parsing fails, so they must
				// be text that BigDecimal cannot parse.
				if (decimalString.Equals(PositiveInfinityString)) 
				{
					mType = PositiveInfinityType;
				} 
				else if (decimalString.Equals(NegativeInfinityString)) 
				{
					mType = NegativeInfinityType;
				} 
				else if (decimalString.Equals(NanString)) 
				{
					mType = NaNType;
				} 
				else 
				{
					throw new SpcfIllegalArgumentException(wrapped);
				}
				SignalError(mType);
				return;
			}

			// Rounding to 8 places comes before the overflow check, so the digit count that is
			// checked matches what will be stored.
			if (mDecimal.scale() > 8) 
			{
				mDecimal = mDecimal.setScale(8, BigDecimal.ROUND_HALF_UP);
			}
			if (IsOverflow(mDecimal)) 
			{
				mType = mDecimal.signum() < 0 ? NegativeInfinityType : PositiveInfinityType;
				mDecimal = null;
			}
		}
		#endregion
	}
}
