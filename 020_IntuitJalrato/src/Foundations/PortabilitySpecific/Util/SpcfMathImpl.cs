using System;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Util
{
	/// <summary>
	/// *************************************************************************
	/// 
	/// Class: 			SpcfMathImpl
	/// 
	///  Description:  This class provides simple mathematical operations.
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
	/// *************************************************************************
	/// </summary>
	
	internal class SpcfMathImpl : Portability.Util.SpcfMath
	{
		#region Properties

		/// <summary>
		/// Bit pattern of negative zero, which is only the sign bit; used as a mask to tell -0.0
		/// from +0.0, since the two compare equal with ==.
		/// </summary>
		private static readonly long SignBit = BitConverter.DoubleToInt64Bits(-0.0);

		/// <summary>
		/// This field is used to get other random numbers.
		/// </summary>
		private static Random rand = null;

		#endregion

		#region Methods

		/// <summary>
		/// Returns the absolute value of a specified double.
		/// </summary>
		/// 
		/// <param name="a">The number whose absolute value is required.</param>
		/// 
		/// <returns>A double.</returns>
		protected override double GetAbs(double a)
		{
			return System.Math.Abs(a);
		}

		/// <summary>
		/// Returns the absolute value of a specified float.
		/// </summary>
		/// 
		/// <param name="a">The number whose absolute value is required.</param>
		/// 
		/// <returns>A float.</returns>
		protected override float GetAbs(float a)
		{
			return System.Math.Abs(a);
		}

		/// <summary>
		/// Returns the absolute value of a specified int.
		/// </summary>
		/// 
		/// <param name="a">The number whose absolute value is required.</param>
		/// 
		/// <returns>An int.</returns>
		protected override int GetAbs(int a)
		{
			int result;

			// Math.Abs throws OverflowException for int.MinValue because +2147483648 has no int
			// form; returning the input unchanged keeps Java's wrapping result instead.
			if (a == int.MinValue)
			{
				result = int.MinValue;
			}
			else
			{
				result = System.Math.Abs(a);
			}

			return result;
		}

		/// <summary>
		/// Returns the absolute value of a specified long.
		/// </summary>
		/// 
		/// <param name="a">The number whose absolute value is required.</param>
		/// 
		/// <returns>A long.</returns>
		protected override long GetAbs(long a)
		{
			long result;

			// Math.Abs throws OverflowException for long.MinValue; the input is returned
			// unchanged, as Java does, so the result can still be negative.
			if (a == long.MinValue)
			{
				result = long.MinValue;
			}
			else
			{
				result = System.Math.Abs(a);
			}

			return result;
		}

		/// <summary>
		/// Returns the angle whose cosine is the specified 64-bit floating
		/// point number.
		/// </summary>
		/// 
		/// <param name="a">A number representing a cosine.</param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetAcos(double a)
		{
			return System.Math.Acos(a);
		}

		/// <summary>
		/// Returns the angle whose sine is the specified 64-bit floating
		/// point number.
		/// </summary>
		/// 
		/// <param name="a">A number representing a sine.</param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetAsin(double a)
		{
			return System.Math.Asin(a);
		}

		/// <summary>
		/// Returns the angle whose tangent is the specified 64-bit floating
		/// point number.
		/// </summary>
		/// 
		/// <param name="a">The number to get the arctangent from.</param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetAtan(double a)
		{
			return System.Math.Atan(a);
		}

		/// <summary>
		/// Returns the angle whose tangent is the quotient of two specified
		/// 64-bit floating-point numbers.
		/// </summary>
		/// <remarks>
		/// According to the specification for java.lang.Math.atan2(),
		/// in certain cases, there are differing definations of values
		/// returned by y / x. In those cases this method is override
		/// from SpcfMath.
		/// </remarks>
		/// 
		/// <param name="y">
		/// The y coordinate of a point.
		/// </param>
		/// <param name="x">
		/// The x coordinate of a point.
		/// </param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetAtan2(double y, double x)
		{
			// Only the four cases where both arguments are infinite are set by hand; every other
			// pair, NaN included, goes to Math.Atan2.
			double result;

			//
			// atan2Doc #1
			//
			if (y == double.PositiveInfinity &&
				x == double.PositiveInfinity)
			{
				// Both infinities positive give PI / 4, about 0.7854 radians.
				result = System.Math.PI / 4.0;
			}

			//
			// atan2Doc #2
			//
			else if (y == double.PositiveInfinity &&
					 x == double.NegativeInfinity)
			{
				result = 3.0 * System.Math.PI / 4.0;
			}

			//
			// atan2Doc #3
			//
			else if (y == double.NegativeInfinity &&
					 x == double.PositiveInfinity)
			{
				result = -System.Math.PI / 4.0;
			}

			//
			// atan2Doc #4
			//
			else if (y == double.NegativeInfinity &&
					 x == double.NegativeInfinity)
			{
				result = -3.0 * System.Math.PI / 4.0;
			}

			//
			// Not one of the documented infinite atan2 cases above,
			// so use the standard computation.
			//
			else
			{
				result = System.Math.Atan2(y, x);
			}

			return result;
		}

		/// <summary>
		/// Returns the smallest (closest to negative infinity) 64-bit floating
		/// point number that is greater than or equal to the specified 64-bit
		/// floating-point number, and is equal to mathematical integer.
		/// </summary>
		/// 
		/// <param name="a">A 64-bit floating point number.</param>
		/// 
		/// <returns>The smallest (closest to negative infinity) 64-bit
		/// floating point number that is greater than or equal to the specified
		/// 64-bit floating-point number, and is equal to mathematical integer.
		/// </returns>
		protected override double GetCeil(double a)
		{
			return System.Math.Ceiling(a);
		}

		/// <summary>
		/// Returns the cosine of the specified angle, which is represented by a
		/// 64-bit floating-point number.
		/// </summary>
		/// 
		/// <param name="a">The angle, measured in radians.</param>
		/// 
		/// <returns>a 64-bit floating point number.</returns>
		protected override double GetCos(double a)
		{
			return System.Math.Cos(a);
		}

		/// <summary>
		/// Returns the constant value for Euler's number e.
		/// <b>Used internally by Math.GetE()</b>
		/// </summary>
		/// 
		/// <returns>The constant value for e.</returns>
		protected override double DoGetE()
		{
			return 2.718281828459045;
		}

		/// <summary>
		/// Returns Euler's number e raised to the power of a specified number.
		/// </summary>
		/// 
		/// <param name="a">A 64-bit floating point number.</param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetExp(double a)
		{
			return System.Math.Exp(a);
		}

		/// <summary>
		/// Returns the largest (closest to positive infinity) 64-bit floating
		/// point number that is less than or equal to the specified 64-bit
		/// floating-point number, and is equal to a mathematical integer.
		/// </summary>
		/// 
		/// <param name="a">A 64-bit floating point number.</param>
		/// 
		/// <returns>The largest (closest to positive infinity) 64-bit floating
		/// point number that is less than or equal to the specified
		/// 64-bit floating-point number, and is equal to a
		/// mathematical integer.</returns>
		protected override double GetFloor(double a)
		{
			return System.Math.Floor(a);
		}

		/// <summary>
		/// Computes the remainder operation on two arguments as prescribed by
		/// the IEEE 754 standard. The remainder value is mathematically equal
		/// to f1 - f2 x n, where n is the mathematical integer closest to the
		/// exact mathematical value of the quotient f1/f2, and if two
		/// mathematical integers are equally close to f1/f2, then n is the
		/// integer that is even. If the remainder is zero, its sign is the same
		/// as the sign of the first argument.
		/// </summary>
		/// <remarks>
		/// When f2 is infinite and f1 is finite, the result is f1, as the
		/// Java specification requires; all other cases use the standard
		/// computation.
		///
		/// Created Apr-14-2004
		/// </remarks>
		/// 
		/// <param name="f1">Dividend.</param>
		/// <param name="f2">Divisor.</param>
		/// 
		/// <returns>The computed IEEE remainder.</returns>
		protected override double DoGetIEEERemainder(double f1, double f2)
		{
			double result;

			// A finite dividend over an infinite divisor returns the dividend itself, e.g. (5.0,
			// +Infinity) gives 5.0. An infinite dividend still goes to IEEERemainder and gives
			// NaN.
			if ((f2 == double.PositiveInfinity ||
				f2 == double.NegativeInfinity) &&
				(f1 != double.PositiveInfinity &&
				f1 != double.NegativeInfinity))
			{
				result = f1;
			}
			else
			{
				result = System.Math.IEEERemainder(f1, f2);
			}

			return result;
		}

		/// <summary>
		/// Returns the 64-bit long integer bit representation of the specified
		/// IEEE 754 floating-point double precision number.
		/// <b>USED INTERNALLY BY Math.ToHexString()</b>
		/// </summary>
		/// <remarks>
		/// Modified Dec 13, 2004
		/// </remarks>
		/// 
		/// <param name="d">A 64-bit floating point number.</param>
		/// 
		/// <returns>The 64-bit long integer.</returns>
		protected override long DoDoubleToLongBits(double d)
		{
			return System.BitConverter.DoubleToInt64Bits(d);
		}

		/// <summary>
		/// Returns the IEEE 754 floating-point double precision number that is
		/// represented by a specified 64-bit long integer.
		/// </summary>
		/// <remarks>
		/// 
		/// Modified Dec 13, 2004
		/// </remarks>
		/// 
		/// <param name="l">A 64-bit long integer, the bit representation.</param>
		/// 
		/// <returns>The double value.</returns>
		protected override double DoLongBitsToDouble(long l)
		{
			return System.BitConverter.Int64BitsToDouble(l);
		}

		/// <summary>
		/// The "R" round-trip format prints enough digits that parsing the text gives back the same
		/// double, e.g. 0.1 prints as "0.1" and not a 17-digit form.
		/// </summary>
		protected override string DoToStringUnrounded(double val)
		{
			return val.ToString("R");
		}

		/// <summary>
		/// Returns the natural logarithm of a specified number; ex ln(x).
		/// </summary>
		/// 
		/// <param name="a">A 64-bit floating point number.</param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetLog(double a)
		{
			return System.Math.Log(a);
		}

		/// <summary>
		/// Returns the greater of the two specified 64-bit floating point
		/// numbers.
		/// 
		/// If one argument is positive zero and the other is negative zero, the
		/// result is positive zero.
		///
		/// </summary>
		/// 
		/// <param name="a">A 64-bit floating point number.</param>
		/// <param name="b">A 64-bit floating point number.</param>
		/// 
		/// <returns>The greater of a and b.</returns>
		protected override double GetMax(double a, double b)
		{
			double result;

			// Math.Max may not order the two signed zeros, so they are handled here and +0.0
			// always wins. Any other pair, NaN included, goes to Math.Max.
			if (IsNegativeZero(a) && IsPositiveZero(b))
			{
				result = b;
			}
			else if (IsPositiveZero(a) && IsNegativeZero(b))
			{
				result = a;
			}
			else
			{
				result = System.Math.Max(a, b);
			}

			return result;
		}

		/// <summary>
		/// Returns the greater of the two specified 32-bit floating point
		/// numbers.
		/// 
		/// If one argument is positive zero and the other is negative zero, the
		/// result is positive zero.
		///
		/// </summary>
		/// 
		/// <param name="a">A 32-bit floating point number.</param>
		/// <param name="b">A 32-bit floating point number.</param>
		/// 
		/// <returns>The greater of a and b.</returns>
		protected override float GetMax(float a, float b)
		{
			float result;

			// Same signed-zero rule as the double overload: +0.0f wins over -0.0f.
			if (IsNegativeZero(a) && IsPositiveZero(b))
			{
				result = b;
			}
			else if (IsPositiveZero(a) && IsNegativeZero(b))
			{
				result = a;
			}
			else
			{
				result = System.Math.Max(a, b);
			}

			return result;
		}

		/// <summary>
		/// Returns the greater of the two specified 32-bit signed integers.
		/// </summary>
		/// 
		/// <param name="a">A 32-bit signed integer.</param>
		/// <param name="b">A 32-bit signed integer.</param>
		/// 
		/// <returns>The greater of a and b.</returns>
		protected override int GetMax(int a, int b)
		{
			return System.Math.Max(a, b);
		}

		/// <summary>
		/// Returns the greater of the two specified 64-bit signed integers.
		/// </summary>
		/// 
		/// <param name="a">A 64-bit signed integer.</param>
		/// <param name="b">A 64-bit signed integer.</param>
		/// 
		/// <returns>The greater of a and b.</returns>
		protected override long GetMax(long a, long b)
		{
			return System.Math.Max(a, b);
		}

		/// <summary>
		/// Sign test by bits, because -0.0 == 0.0 is true and a comparison cannot see the sign.
		/// </summary>
		private static bool IsSignBitSet(double x)
		{
			long x_bits = BitConverter.DoubleToInt64Bits(x);
			return ((x_bits & SignBit) != 0);
		}

		private static bool IsSignBitSet(float x)
		{
			// The float is widened to double first. Widening keeps the sign, so the double SignBit
			// mask still applies.
			long x_bits = BitConverter.DoubleToInt64Bits(x);
			return ((x_bits & SignBit) != 0);
		}

		protected internal static bool IsNegativeZero(double x)
		{
			// True only for -0.0. Negative nonzero values fail the == 0.0 test.
			return (x == 0.0 && IsSignBitSet(x));
		}

		protected internal static bool IsNegativeZero(float x)
		{
			return (x == 0.0f && IsSignBitSet(x));
		}

		protected internal static bool IsPositiveZero(double x)
		{
			return (x == 0.0 && !IsSignBitSet(x));
		}

		protected internal static bool IsPositiveZero(float x)
		{
			return (x == 0.0f && !IsSignBitSet(x));
		}

		/// <summary>
		/// Returns the smaller of two 64-bit floating point numbers.
		/// </summary>
		/// 
		/// <param name="a">A 64-bit floating point number.</param>
		/// <param name="b">A 64-bit floating point number.</param>
		/// 
		/// <returns>The smaller of a and b.
		/// </returns>
		protected override double GetMin(double a, double b)
		{
			double result;

			// Mirror of GetMax: -0.0 counts as smaller than +0.0, so it is returned when the two
			// zeros meet.
			if (IsNegativeZero(a) && IsPositiveZero(b))
			{
				result = a;
			}
			else if (IsPositiveZero(a) && IsNegativeZero(b))
			{
				result = b;
			}
			else
			{
				result = System.Math.Min(a, b);
			}

			return result;
		}

		/// <summary>
		/// Returns the smaller of two 32-bit floating point numbers.
		/// </summary>
		/// 
		/// <param name="a">A 32-bit floating point number.</param>
		/// <param name="b">A 32-bit floating point number.</param>
		/// 
		/// <returns>The smaller of a and b.
		/// </returns>
		protected override float GetMin(float a, float b)
		{
			float result;

			// Same signed-zero rule as the double overload: -0.0f wins over +0.0f.
			if (IsNegativeZero(a) && IsPositiveZero(b))
			{
				result = a;
			}
			else if (IsPositiveZero(a) && IsNegativeZero(b))
			{
				result = b;
			}
			else
			{
				result = System.Math.Min(a, b);
			}

			return result;
		}

		/// <summary>
		/// Returns the smaller of two 32-bit signed integers.
		/// </summary>
		/// 
		/// <param name="a">A 32-bit signed integer.</param>
		/// <param name="b">A 32-bit signed integer.</param>
		/// 
		/// <returns>The smaller of a and b.</returns>
		protected override int GetMin(int a, int b)
		{
			return System.Math.Min(a, b);
		}

		/// <summary>
		/// Returns the smaller of two 64-bit signed integers.
		/// </summary>
		/// 
		/// <param name="a">A 64-bit signed integer.</param>
		/// <param name="b">A 64-bit signed integer.</param>
		/// 
		/// <returns>The smaller of a and b. </returns>
		protected override long GetMin(long a, long b)
		{
			return System.Math.Min(a, b);
		}

		/// <summary>
		/// Returns the constant value for PI.
		/// </summary>
		/// 
		/// <returns>The constant value for PI.</returns>
		protected override double DoGetPI()
		{
			return System.Math.PI;
		}

		/// <summary>
		/// Returns a specified number raised to the specified power.
		/// </summary>
		/// 
		/// <param name="a">A 64-bit floating point number to be raised to a
		/// power.</param>
		/// <param name="b">
		/// A 64-bit floating point number that specifies a power.
		/// </param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetPow(double a, double b)
		{
			double result;

			// A base of exactly 1 with an infinite exponent returns NaN, as Java does. Any other
			// exponent falls through to Math.Pow, so 1^5 is 1.
			if (a == 1.0) {
				if (Double.IsNegativeInfinity(b) ||
					Double.IsPositiveInfinity(b)) {
					result = Double.NaN;
					return result;
				}
			}

			result = System.Math.Pow(a, b);

			return result;
		}

		/// <summary>
		/// Returns a integer value that is closest in value to the argument.
		/// Positive numbers are rounded upwards, however negative numbers
		/// are rounded downwards. For example round(5.6) would give 6 but
		/// round(-5.6) would give -6.
		/// </summary>
		/// <remarks>
		/// JDK API requires that Math.round(1E308) should return
		/// Long.MAX_VALUE, but C# rounds the input and then returns 1E308
		/// </remarks>
		/// 
		/// <param name="a">
		/// The input number that has to be rounded.
		/// </param>
		/// 
		/// <returns>A integer value that is closest to the input number.
		/// </returns>
		protected override long GetRound(double a)
		{
			long result;

			// NaN rounds to 0, as Java's round does; a plain (long) cast of NaN would not give a
			// set value.
			if (Double.IsNaN(a)) {
				result = +0;
			} else if ((Double.IsPositiveInfinity(a)) ||
					   (a >= ((double) long.MaxValue))) {
				result = long.MaxValue;
			} else {
				// Halves round up, as Java does, so 2.5 gives 3 and -2.5 gives -2. Values far
				// below long.MinValue are not clamped before the cast.
				result = (long) (System.Math.Floor(a) + ((a - System.Math.Floor(a) >= 0.5) ? 1.0 : 0.0));
			}

			return result;
		}

		/// <summary>
		/// Returns the sine of the specified angle, which is represented by a
		/// 64-bit floating-point number.
		/// </summary>
		/// 
		/// <param name="a">An angle, measured in radians.</param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetSin(double a)
		{
			return System.Math.Sin(a);
		}

		/// <summary>
		/// Returns the sqrt of the specified 64-bit floating point number.
		/// </summary>
		/// 
		/// <param name="a">The number to square root.</param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetSqrt(double a)
		{
			return System.Math.Sqrt(a);
		}

		/// <summary>
		/// Returns the tangent of the specified angle, which is represented by
		/// a 64-bit floating-point number.
		/// </summary>
		/// 
		/// <param name="a">An angle, measured in radians.</param>
		/// 
		/// <returns>A 64-bit floating point number.</returns>
		protected override double GetTan(double a)
		{
			return System.Math.Tan(a);
		}

		/// <summary>
		/// Like Random.Next, ubound is exclusive: (0, 10) gives 0 through 9. It throws if lbound
		/// &gt; ubound. The one generator is created lazily and shared, with no locking.
		/// </summary>
		protected override int GetRandomInt(int lbound, int ubound)
		{
			if (rand == null)
			{
				rand = new Random();
			}

			return rand.Next(lbound, ubound);
		}

		#endregion
	}
}
