using System;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{
	/// <summary>
	/// BigEndianBitConverter.cs  -	[ BigEndian BitConverter Class Impl ]
	/// 
	///  Description : This class provides capability to convert simple data types
	///  to an array of bytes.
	/// 
	///  USED IN FOLLOWING PLATFORMS:
	///  Server Utility				: No
	///  Unified Server Utility		: No
	///  Service Utility			: No
	///  Edge Utility				: No	
	///  Orbit Utility				: No
	///  Unified Edge Utility		: No
	///  Unified Orbit Utility		: No
	///  Unified Client Utility		: Yes
	/// 
	/// </summary>
	internal class SpcfBigEndianBitConverter : Portability.Io.SpcfBitConverter
	{
		#region Properties

		/// <summary>
		/// The byte order is fixed: every method below returns or expects the most significant byte
		/// first.
		/// </summary>
		public override Portability.Io.SpcfByteOrderEnum ByteOrder
		{
			get
			{
				return Portability.Io.SpcfByteOrderEnum.BigEndian;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the specified Boolean value as an array of bytes.
		/// </summary>
		/// 
		/// <param name="b">A Boolean.</param>
		/// 
		/// <returns>An array of bytes with length 1.</returns>
		public override byte[] FromBoolean(bool b)
		{
			// A bool is a single byte, so no reversal is needed.
			return BitConverter.GetBytes(b);
		}

		/// <summary>
		/// Returns the specified Unicode character value as an array of bytes.
		/// </summary>
		/// 
		/// <param name="c">A Unicode chracter.</param>
		/// 
		/// <returns>An array of bytes with length 2.</returns>
		public override byte[] FromChar(char c)
		{
			// BitConverter uses the machine's byte order, little-endian on Windows. Reversing
			// gives big-endian, e.g. 'A' (0x0041) becomes { 0x00, 0x41 }.
			byte[] result = BitConverter.GetBytes(c);
			Array.Reverse(result);
			return result;
		}

		/// <summary>
		/// Returns the specified double-precision floating point value as an
		/// array of bytes.
		/// </summary>
		/// 
		/// <param name="d">A double-precision floating point number.</param>
		/// 
		/// <returns>An array of bytes with length 8.</returns>
		public override byte[] FromDouble(double d)
		{
			byte[] result = BitConverter.GetBytes(d);
			Array.Reverse(result);
			return result;
		}

		/// <summary>
		/// Returns the specified single-precision floating point value as an
		/// array of bytes.
		/// </summary>
		/// 
		/// <param name="f">A single-precision floating point number.</param>
		/// 
		/// <returns>An array of bytes with length 4.</returns>
		public override byte[] FromFloat(float f)
		{
			byte[] result = BitConverter.GetBytes(f);
			Array.Reverse(result);
			return result;
		}

		/// <summary>
		/// Returns the specified 32-bit signed integer value as an array of
		/// bytes.
		/// </summary>
		/// 
		/// <param name="i">A 32-bit signed integer.</param>
		/// 
		/// <returns>An array of bytes with length 4.</returns>
		public override byte[] FromInt(int i)
		{
			// Reversing the native bytes gives big-endian, e.g. 1 becomes { 0, 0, 0, 1 } and not {
			// 1, 0, 0, 0 }.
			byte[] result = BitConverter.GetBytes(i);
			Array.Reverse(result);
			return result;
		}

		/// <summary>
		/// Returns the specified 64-bit signed integer value as an array of
		/// bytes.
		/// </summary>
		/// 
		/// <param name="l">A 64-bit signed integer.</param>
		/// 
		/// <returns>An array of bytes with length 8.</returns>
		public override byte[] FromLong(long l)
		{
			byte[] result = BitConverter.GetBytes(l);
			Array.Reverse(result);
			return result;
		}

		/// <summary>
		/// Returns the specified 16-bit signed integer value as an array of
		/// bytes.
		/// </summary>
		/// 
		/// <param name="s">A 16-bit signed integer.</param>
		/// 
		/// <returns>An array of bytes with length 2.</returns>
		public override byte[] FromShort(short s)
		{
			byte[] result = BitConverter.GetBytes(s);
			Array.Reverse(result);
			return result;
		}

		/// <summary>
		/// Converts an array of bytes into a Boolean.
		/// </summary>
		/// 
		/// <param name="buffer">An array of bytes with length 1.</param>
		/// 
		/// <returns>The Boolean.</returns>
		public override bool ToBoolean(byte[] buffer)
		{
			// Requires at least one byte from offset 0. Any nonzero first byte reads as true.
			Portability.SpcfParamValidator.CheckArrayParams(buffer, 0, 1);

			return BitConverter.ToBoolean(buffer, 0);
		}

		/// <summary>
		/// Converts an array of bytes into a Unicode character.
		/// </summary>
		/// <remarks>
		/// Modified Dec 13, 2004
		/// Java API states that it only uses the first 2 bytes in the array
		/// ignoring the rest. C#, however, tries to convert the entire array
		/// thus an exception occurs. The first 2 bytes are now copied into
		/// a new byte array and passed.
		/// </remarks>
		/// 
		/// <param name="buffer">An array of bytes with length 2.</param>
		/// 
		/// <returns>Unicode character.</returns>
		public override char ToChar(byte[] buffer)
		{
			Portability.SpcfParamValidator.CheckArrayParams(buffer, 0, 2);

			// Only the first two bytes are copied, so a longer buffer is accepted and its extra
			// bytes are ignored. The copy also leaves the caller's array unreversed.
			byte[] tmpArr = new byte[2];
			Array.Copy(buffer, 0, tmpArr, 0, 2);

			// Reversing restores native order before BitConverter reads it, e.g. { 0x00, 0x41 }
			// reads as 'A'.
			Array.Reverse(tmpArr);
			return BitConverter.ToChar(tmpArr, 0);
		}

		/// <summary>
		/// Converts an array of bytes into a double-precision floating point
		/// number.
		/// </summary>
		/// <remarks>
		/// Modified Dec 13, 2004
		/// Java API states that it only uses the first 8 bytes in the array
		/// ignoring the rest. C#, however, throws an exception. The first 8
		/// bytes are now copied into a new byte array and passed (if the
		/// buffer is larger than 8, that is).
		/// </remarks>
		/// 
		/// <param name="buffer">An array of bytes with length 8.</param>
		/// 
		/// <returns>A double-precision floating point number.</returns>
		public override double ToDouble(byte[] buffer)
		{
			Portability.SpcfParamValidator.CheckArrayParams(buffer, 0, 8);

			// Copying first keeps the caller's buffer unchanged and ignores bytes past index 7.
			byte[] tmpArr = new byte[8];
			Array.Copy(buffer, 0, tmpArr, 0, 8);

			Array.Reverse(tmpArr);
			return BitConverter.ToDouble(tmpArr, 0);
		}

		/// <summary>
		/// Converts an array of bytes into a single-precision floating point
		/// number.
		/// </summary>
		/// <remarks>
		/// Modified Dec 13, 2004
		/// Java API states that it only uses the first 4 bytes in the array
		/// ignoring the rest. C#, however, throws an exception. The first 4
		/// bytes are now copied into a new byte array and passed (if the
		/// buffer is larger than 4, that is).
		/// </remarks>
		/// 
		/// <param name="buffer">An array of bytes with length 4.</param>
		/// 
		/// <returns>A single-precision floating point number.</returns>
		public override float ToFloat(byte[] buffer)
		{
			Portability.SpcfParamValidator.CheckArrayParams(buffer, 0, 4);

			byte[] tmpArr = new byte[4];
			Array.Copy(buffer, 0, tmpArr, 0, 4);

			Array.Reverse(tmpArr);
			return BitConverter.ToSingle(tmpArr, 0);
		}

		/// <summary>
		/// Converts an array of bytes into a 32-bit signed integer.
		/// </summary>
		/// <remarks>
		/// Modified Dec 13, 2004
		/// Java API states that it only uses the first 4 bytes in the array
		/// ignoring the rest. C#, however, throws an exception. The first 4
		/// bytes are now copied into a new byte array and passed (if the
		/// buffer is larger than 4, that is).
		/// </remarks>
		/// 
		/// <param name="buffer">An array of bytes with length 4.</param>
		/// 
		/// <returns>A 32-bit signed integer.</returns>
		public override int ToInt(byte[] buffer)
		{
			Portability.SpcfParamValidator.CheckArrayParams(buffer, 0, 4);

			// Only the first four bytes are used, and the reversal works on a copy, e.g. { 0, 0,
			// 1, 0 } reads as 256.
			byte[] tmpArr = new byte[4];
			Array.Copy(buffer, 0, tmpArr, 0, 4);

			Array.Reverse(tmpArr);
			return BitConverter.ToInt32(tmpArr, 0);
		}

		/// <summary>
		/// Converts an array of bytes into a 64-bit signed integer.
		/// </summary>
		/// <remarks>
		/// Modified Dec 13, 2004
		/// Java API states that it only uses the first 8 bytes in the array
		/// ignoring the rest. C#, however, throws an exception. The first 8
		/// bytes are now copied into a new byte array and passed (if the
		/// buffer is larger than 8, that is).
		/// </remarks>
		/// 
		/// <param name="buffer">An array of bytes with length 8.</param>
		/// 
		/// <returns>A 64-bit signed integer.</returns>
		public override long ToLong(byte[] buffer)
		{
			Portability.SpcfParamValidator.CheckArrayParams(buffer, 0, 8);

			byte[] tmpArr = new byte[8];
			Array.Copy(buffer, 0, tmpArr, 0, 8);

			Array.Reverse(tmpArr);
			return BitConverter.ToInt64(tmpArr, 0);
		}

		/// <summary>
		/// Converts an array of bytes into a 16-bit signed integer.
		/// </summary>
		/// <remarks>
		/// Modified Dec 13, 2004
		/// Java API states that it only uses the first 2 bytes in the array
		/// ignoring the rest. C#, however, throws an exception. The first 2
		/// bytes are now copied into a new byte array and passed (if the
		/// buffer is larger than 2, that is).
		/// </remarks>
		/// 
		/// <param name="buffer">An array of bytes with length 2.</param>
		/// 
		/// <returns>A 16-bit signed integer.</returns>
		public override short ToShort(byte[] buffer)
		{
			Portability.SpcfParamValidator.CheckArrayParams(buffer, 0, 2);

			byte[] tmpArr = new byte[2];
			Array.Copy(buffer, 0, tmpArr, 0, 2);

			Array.Reverse(tmpArr);
			return BitConverter.ToInt16(tmpArr, 0);
		}

		#endregion
	}
}
