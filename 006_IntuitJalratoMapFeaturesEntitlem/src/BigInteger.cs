/*
 * Wraps a System.Numerics.BigInteger and adds what callers need on top of it: reading unsigned
 * big-endian bytes, parsing and printing digits in any radix from 2 to 36 through the Digits
 * table, a remainder operator, and the low 32 bits as an int. Instances are immutable, and the
 * remainder operator builds a new one.
 */
using System;
using System.Globalization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common
{
    /// <summary>
    /// Unsigned arbitrary-size integer for hash reductions, resource ids and phone codes:
    /// built from big-endian bytes, from text in a radix (2 to 36) or from a number.
    /// </summary>
    [Serializable]
    public sealed class BigInteger
    {
        private const string Digits = "0123456789abcdefghijklmnopqrstuvwxyz";
        private readonly System.Numerics.BigInteger mValue;

        private BigInteger(System.Numerics.BigInteger value)
        {
            mValue = value;
        }

        public BigInteger(long value) : this(new System.Numerics.BigInteger(value))
        {
        }

        /// <summary>
        /// Big-endian bytes, read as an unsigned number.
        /// </summary>
        public BigInteger(byte[] bytes)
        {
            // The extra top byte stays 0, so System.Numerics.BigInteger, which reads little-endian
            // two's complement, never sees a sign bit. For example, bytes {0xFF} become {0xFF,
            // 0x00}, which is 255 rather than -1.
            byte[] littleEndian = new byte[bytes.Length + 1];
            for (int i = 0; i < bytes.Length; i++)
            {
                littleEndian[i] = bytes[bytes.Length - 1 - i];
            }
            mValue = new System.Numerics.BigInteger(littleEndian);
        }

        public BigInteger(string value, int radix)
        {
            CheckRadix(radix);
            System.Numerics.BigInteger result = System.Numerics.BigInteger.Zero;
            // Surrounding spaces are ignored and letters are case-insensitive, so an empty or
            // all-space string gives zero. Tracing "1F" in radix 16: 0*16+1 = 1, then 1*16+15 =
            // 31.
            foreach (char c in value.Trim().ToLowerInvariant())
            {
                int digit = Digits.IndexOf(c);
                if (digit < 0 || digit >= radix)
                {
                    throw new FormatException("Invalid digit '" + c + "' for radix " + radix);
                }
                result = result * radix + digit;
            }
            mValue = result;
        }

        public static BigInteger operator %(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.mValue % b.mValue);
        }

        public int IntValue()
        {
            // Keeps only the low 32 bits and reinterprets them as signed: 2^32+5 gives 5, and
            // 0xFFFFFFFF gives -1.
            return (int)(uint)(mValue & uint.MaxValue);
        }

        public string ToString(int radix)
        {
            CheckRadix(radix);
            if (mValue.IsZero)
            {
                return "0";
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            System.Numerics.BigInteger rest = mValue;
            while (!rest.IsZero)
            {
                // Digits come out least significant first, so each one is inserted at the front.
                // For 255 in radix 16: 255 % 16 gives 'f' with 15 left, then 15 % 16 gives 'f'
                // with 0 left, so the result is "ff".
                builder.Insert(0, Digits[(int)(rest % radix)]);
                rest /= radix;
            }
            return builder.ToString();
        }

        public override string ToString()
        {
            return mValue.ToString(CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            BigInteger other = obj as BigInteger;
            return other != null && other.mValue == mValue;
        }

        public override int GetHashCode()
        {
            return mValue.GetHashCode();
        }

        private static void CheckRadix(int radix)
        {
            if (radix < 2 || radix > Digits.Length)
            {
                throw new ArgumentOutOfRangeException("radix");
            }
        }
    }
}
