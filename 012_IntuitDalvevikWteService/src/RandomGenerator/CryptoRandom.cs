/*
 * Replaces the pseudo-random sequence of System.Random with bytes from the platform cryptographic
 * generator. NextBytes fills caller buffers directly, and NextDouble turns four random bytes into
 * a fraction. Every integer overload funnels through Next(minValue, maxValue), which scales that
 * fraction.
 */
using System;
using System.Security.Cryptography;

namespace Intuit.Dalvevik.Wte.Service.RandomGenerator
{
    public class CryptoRandom : Random
    {
        private static RandomNumberGenerator _r;
        private readonly byte[] _uint32Buffer = new byte[4];

        public CryptoRandom()
        {
            _r = RandomNumberGenerator.Create();
        }

        public override void NextBytes(byte[] buffer)
        {
            if (buffer == null) throw new ArgumentNullException("buffer");
            _r.GetBytes(buffer);
        }

        public override double NextDouble()
        {
            _r.GetBytes(_uint32Buffer);
            uint rand = BitConverter.ToUInt32(_uint32Buffer, 0);
            // Dividing by 2^32 rather than uint.MaxValue keeps the result in [0, 1); the largest
            // draw, 4294967295, gives about 0.99999999977.
            return rand / (1.0 + uint.MaxValue);
        }

        public override int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue) throw new ArgumentOutOfRangeException("minValue");

            if (minValue == maxValue) return minValue;
            // Long arithmetic keeps the width from overflowing: Next(int.MinValue, int.MaxValue)
            // gives diff 4294967295. With Next(5, 10) and a fraction of 0.5, floor(2.5) + 5
            // returns 7, so the upper bound is exclusive.
            long diff = (long)maxValue - minValue;

            return (int) ((long) Math.Floor(NextDouble()*diff) + minValue);
        }

        public override int Next()
        {
            return Next(0, Int32.MaxValue);
        }

        public override int Next(int maxValue)
        {
            if (maxValue < 0) throw new ArgumentOutOfRangeException("maxValue");

            return Next(0, maxValue);
        }
    }
}
