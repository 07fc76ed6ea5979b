/*
 * Implements exact decimal arithmetic on System.Numerics.BigInteger, and no operation changes an
 * existing value. add, subtract, remainder and compareTo first bring both operands to the larger
 * scale with Rescaled. multiply simply adds the scales. setScale and divide reduce to an integer
 * quotient that the private Divide rounds by mode.
 */
using System;
using System.Globalization;
using System.Numerics;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Util
{
    /// <summary>
    /// An arbitrary-precision decimal: an unscaled integer and a scale, worth
    /// unscaled * 10^-scale. Two values are Equal only with the same scale (2.0 is not 2.00);
    /// compareTo compares the values. The rounding modes carry the usual numbers 0 to 7.
    /// </summary>
    [Serializable]
    internal sealed class BigDecimal
    {
        /// <summary>
        /// These eight values are the only ones Divide accepts; any other int passed as a rounding
        /// mode throws ArgumentException there.
        /// </summary>
        public const int ROUND_UP = 0;
        public const int ROUND_DOWN = 1;
        public const int ROUND_CEILING = 2;
        public const int ROUND_FLOOR = 3;
        public const int ROUND_HALF_UP = 4;
        public const int ROUND_HALF_DOWN = 5;
        public const int ROUND_HALF_EVEN = 6;
        public const int ROUND_UNNECESSARY = 7;

        /// <summary>
        /// The scale may be negative: parsing "1E3" stores unscaled 1 with scale -3.
        /// </summary>
        private readonly BigInteger mUnscaled;
        private readonly int mScale;

        private BigDecimal(BigInteger unscaled, int scale)
        {
            mUnscaled = unscaled;
            mScale = scale;
        }

        public BigDecimal(long val)
            : this(new BigInteger(val), 0)
        {
        }

        /// <summary>
        /// The decimal's invariant text keeps its trailing zeros, so 1.50m becomes unscaled 150
        /// with scale 2.
        /// </summary>
        public BigDecimal(decimal val)
            : this(val.ToString(CultureInfo.InvariantCulture))
        {
        }

        /// <summary>The exact value of the double (its binary expansion).</summary>
        public BigDecimal(double val)
        {
            // NaN and the infinities have no decimal value.
            if (double.IsNaN(val) || double.IsInfinity(val))
            {
                throw new FormatException("Infinite or NaN");
            }
            // This splits the IEEE 754 bits into an 11-bit biased exponent and a 52-bit fraction;
            // the sign is read later from bits < 0.
            long bits = BitConverter.DoubleToInt64Bits(val);
            int exponent = (int)((bits >> 52) & 0x7FF);
            long mantissa = bits & 0xFFFFFFFFFFFFFL;
            // A zero exponent field marks zero or a subnormal, which has no hidden leading 1 and
            // uses exponent 1. Otherwise the hidden 53rd bit is restored.
            if (exponent == 0)
            {
                exponent = 1;
            }
            else
            {
                mantissa |= 1L << 52;
            }
            // 1075 is the bias 1023 plus the 52 fraction bits, leaving value = mantissa *
            // 2^exponent. For 0.5, that is mantissa 2^52 with exponent -53, and the else branch
            // gives 2^52 * 5^53 at scale 53.
            exponent -= 1075;
            BigInteger m = new BigInteger(bits < 0 ? -mantissa : mantissa);
            if (exponent >= 0)
            {
                // A non-negative exponent means a whole number, so the scale stays 0.
                mUnscaled = m * BigInteger.Pow(2, exponent);
                mScale = 0;
            }
            else
            {
                // m / 2^e == m * 5^e / 10^e
                mUnscaled = m * BigInteger.Pow(5, -exponent);
                // The scale can reach 1074 for the smallest subnormals.
                mScale = -exponent;
            }
        }

        /// <summary>Parses [+-]digits[.digits][E[+-]digits].</summary>
        public BigDecimal(String val)
        {
            if (val == null)
            {
                throw new ArgumentNullException("val");
            }
            String s = val.Trim();
            int exp = 0;
            // Text after the first e or E is the exponent, and it is subtracted from the scale.
            // "1.5E3" gives digits 15 with scale 1 - 3 = -2, which is 1500.
            int e = s.IndexOfAny(new[] { 'e', 'E' });
            if (e >= 0)
            {
                // A malformed or oversized exponent makes int.Parse throw FormatException or
                // OverflowException.
                exp = int.Parse(s.Substring(e + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
                s = s.Substring(0, e);
            }
            // Only the first point is removed, and the digits after it set the scale: "-0.050"
            // becomes "-0050" with scale 3.
            int dot = s.IndexOf('.');
            int scale = 0;
            if (dot >= 0)
            {
                scale = s.Length - dot - 1;
                s = s.Remove(dot, 1);
            }
            // A lone sign, a bare point or empty text has no digits, so it is refused here with
            // the original text in the message.
            if (s.Length == 0 || s == "+" || s == "-")
            {
                throw new FormatException("Not a decimal number: " + val);
            }
            // Only a leading sign is allowed; spaces inside the number, a second point or group
            // separators make the parse throw.
            mUnscaled = BigInteger.Parse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
            mScale = scale - exp;
        }

        /// <summary>sign * digits * 10^exponent, the digits given most significant first.</summary>
        public BigDecimal(int exponent, sbyte sign, sbyte[] mantissa)
        {
            // The digits are folded in order: {1,2,5} gives (1*10+2)*10+5 = 125, and with exponent
            // -2 the value is 1.25.
            BigInteger m = BigInteger.Zero;
            foreach (sbyte d in mantissa)
            {
                m = m * 10 + d;
            }
            mUnscaled = sign < 0 ? -m : m;
            mScale = -exponent;
        }

        public int scale()
        {
            return mScale;
        }

        public int signum()
        {
            return mUnscaled.Sign;
        }

        /// <summary>The decimal digits of the unscaled value's magnitude, most significant first.</summary>
        public sbyte[] getMantissa()
        {
            // This gives the magnitude only; together with signum and scale it reverses the sbyte
            // constructor. Zero yields {0}.
            String digits = BigInteger.Abs(mUnscaled).ToString(CultureInfo.InvariantCulture);
            sbyte[] result = new sbyte[digits.Length];
            for (int i = 0; i < digits.Length; i++)
            {
                result[i] = (sbyte)(digits[i] - '0');
            }
            return result;
        }

        public BigDecimal setScale(int newScale, int roundingMode)
        {
            // Raising the scale is exact: 1.5 (15, scale 1) at scale 3 is 1500. Lowering it rounds
            // instead: 1.25 to scale 1 with ROUND_HALF_EVEN gives 125/10 = 12 remainder 5, a tie
            // with an even quotient, so 1.2.
            if (newScale >= mScale)
            {
                return new BigDecimal(mUnscaled * BigInteger.Pow(10, newScale - mScale), newScale);
            }
            return new BigDecimal(Divide(mUnscaled, BigInteger.Pow(10, mScale - newScale), roundingMode), newScale);
        }

        public BigDecimal add(BigDecimal val)
        {
            // For example, 1.5 + 0.25 rescales 15 to 150 at scale 2, giving 175, which is 1.75.
            int s = Math.Max(mScale, val.mScale);
            return new BigDecimal(Rescaled(s) + val.Rescaled(s), s);
        }

        public BigDecimal subtract(BigDecimal val)
        {
            int s = Math.Max(mScale, val.mScale);
            return new BigDecimal(Rescaled(s) - val.Rescaled(s), s);
        }

        public BigDecimal multiply(BigDecimal val)
        {
            // No rescaling is needed: 1.5 * 0.25 is 15 * 25 = 375 at scale 1 + 2 = 3, which is
            // 0.375.
            return new BigDecimal(mUnscaled * val.mUnscaled, mScale + val.mScale);
        }

        /// <summary>this / val, rounded to the given scale.</summary>
        public BigDecimal divide(BigDecimal val, int scale, int roundingMode)
        {
            if (val.mUnscaled.IsZero)
            {
                throw new DivideByZeroException();
            }
            // this / val = (u1 / u2) * 10^(s2 - s1); scaled up by 10^scale.
            int shift = scale + val.mScale - mScale;
            // For 1 / 3 at scale 2, shift is 2, so 100 / 3 = 33 remainder 1. ROUND_HALF_UP keeps
            // 33, giving 0.33.
            BigInteger num = mUnscaled;
            BigInteger den = val.mUnscaled;
            // A negative shift scales the denominator instead. That keeps num/den exact, since
            // BigInteger has no fractional powers.
            if (shift >= 0)
            {
                num *= BigInteger.Pow(10, shift);
            }
            else
            {
                den *= BigInteger.Pow(10, -shift);
            }
            return new BigDecimal(Divide(num, den, roundingMode), scale);
        }

        /// <summary>this - trunc(this / val) * val, with the sign of this.</summary>
        public BigDecimal remainder(BigDecimal val)
        {
            if (val.mUnscaled.IsZero)
            {
                throw new DivideByZeroException();
            }
            int s = Math.Max(mScale, val.mScale);
            // BigInteger.Remainder takes the dividend's sign: 7.5 rem 2 at scale 1 is 75 rem 20 =
            // 15, which is 1.5, and -7.5 gives -1.5.
            return new BigDecimal(BigInteger.Remainder(Rescaled(s), val.Rescaled(s)), s);
        }

        public BigDecimal negate()
        {
            return new BigDecimal(-mUnscaled, mScale);
        }

        public BigDecimal abs()
        {
            // A non-negative value is returned as the same instance.
            return mUnscaled.Sign < 0 ? negate() : this;
        }

        public int compareTo(BigDecimal val)
        {
            int s = Math.Max(mScale, val.mScale);
            // Scale is ignored here, so 2.0 and 2.00 compare as 0 even though Equals is false.
            return Rescaled(s).CompareTo(val.Rescaled(s));
        }

        public decimal ToDecimal()
        {
            // This goes through the plain-notation text; values outside decimal's range make
            // decimal.Parse throw OverflowException.
            return decimal.Parse(ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public override bool Equals(object o)
        {
            BigDecimal d = o as BigDecimal;
            return d != null && mScale == d.mScale && mUnscaled == d.mUnscaled;
        }

        public override int GetHashCode()
        {
            // Scale is part of the hash, matching Equals, which treats 2.0 and 2.00 as different.
            return 31 * mUnscaled.GetHashCode() + mScale;
        }

        /// <summary>Plain notation: the digits with the point placed by the scale.</summary>
        public override String ToString()
        {
            if (mScale <= 0)
            {
                // With scale 0 or below, the digits are multiplied out: 15 at scale -2 prints
                // 1500.
                return (mUnscaled * BigInteger.Pow(10, -mScale)).ToString(CultureInfo.InvariantCulture);
            }
            // Padding keeps a zero before the point: unscaled -5 at scale 3 pads "5" to "0005",
            // splits to "0.005", then adds the sign.
            String digits = BigInteger.Abs(mUnscaled).ToString(CultureInfo.InvariantCulture).PadLeft(mScale + 1, '0');
            String text = digits.Substring(0, digits.Length - mScale) + "." + digits.Substring(digits.Length - mScale);
            return mUnscaled.Sign < 0 ? "-" + text : text;
        }

        private BigInteger Rescaled(int newScale)
        {
            // Callers pass the larger of the two scales, so the power of ten is never negative.
            return mUnscaled * BigInteger.Pow(10, newScale - mScale);
        }

        /// <summary>num / den rounded to an integer by the rounding mode.</summary>
        private static BigInteger Divide(BigInteger num, BigInteger den, int roundingMode)
        {
            BigInteger r;
            // DivRem truncates toward zero, so q is never too far from zero and r carries num's
            // sign.
            BigInteger q = BigInteger.DivRem(num, den, out r);
            if (r.IsZero)
            {
                return q;
            }
            // sign is the sign of the true quotient; rounding away adds it to q, moving q one step
            // further from zero.
            int sign = num.Sign * den.Sign;
            // This compares 2|r| with |den|: below 0 is under half, 0 is an exact half and above 0
            // is over half.
            int half = (BigInteger.Abs(r) * 2).CompareTo(BigInteger.Abs(den));
            bool away;
            switch (roundingMode)
            {
                case ROUND_UP: away = true; break;
                case ROUND_DOWN: away = false; break;
                case ROUND_CEILING: away = sign > 0; break;
                case ROUND_FLOOR: away = sign < 0; break;
                case ROUND_HALF_UP: away = half >= 0; break;
                case ROUND_HALF_DOWN: away = half > 0; break;
                // For -2.5 to a whole number, q is -2 and half is 0. HALF_EVEN keeps -2 because it
                // is even, HALF_UP gives -3, CEILING keeps -2 and FLOOR gives -3.
                case ROUND_HALF_EVEN: away = half > 0 || (half == 0 && !q.IsEven); break;
                // This throws only when a remainder is left, since exact quotients returned
                // earlier.
                case ROUND_UNNECESSARY: throw new ArithmeticException("Rounding necessary");
                default: throw new ArgumentException("Invalid rounding mode: " + roundingMode);
            }
            return away ? q + sign : q;
        }
    }
}
