/*
 * Provides static math functions that forward to abstract protected counterparts on one shared
 * implementation, which SpcfFactory supplies when the type is initialized. E and Pi are read from
 * that same implementation once, in the static constructor. Any handling of NaN, infinities or
 * overflow therefore comes from the implementation. The RandomInt overloads are the only members
 * that check arguments before delegating.
 */
using System;

namespace Intuit.Jalrato.Foundations.Portability.Util
{
    internal abstract class SpcfMath
    {
        /// <summary>
        /// Assigned once in the static constructor and used by every forwarding method.
        /// </summary>
        protected static SpcfMath sMath;

        /// <summary>
        /// Readonly, so it can only be set in the static constructor, where it is taken from
        /// DoGetE.
        /// </summary>
        public static readonly double E;

        public static readonly double Pi;

        protected abstract double DoGetE();

        protected abstract double DoGetPI();

        protected abstract double GetAbs(double a);

        protected abstract float GetAbs(float a);

        protected abstract int GetAbs(int a);

        protected abstract long GetAbs(long a);

        protected abstract double GetAcos(double a);

        protected abstract double GetAsin(double a);

        protected abstract double GetAtan(double a);

        protected abstract double GetAtan2(double y, double x);

        protected abstract double GetCeil(double a);

        protected abstract double GetCos(double a);

        protected abstract double GetExp(double a);

        protected abstract double GetFloor(double a);

        protected abstract double DoGetIEEERemainder(double f1, double f2);

        protected abstract long DoDoubleToLongBits(double d);

        protected abstract double DoLongBitsToDouble(long l);

        protected abstract string DoToStringUnrounded(double a);

        protected abstract double GetLog(double a);

        protected abstract double GetMax(double a, double b);

        protected abstract float GetMax(float a, float b);

        protected abstract int GetMax(int a, int b);

        protected abstract long GetMax(long a, long b);

        protected abstract double GetMin(double a, double b);

        protected abstract float GetMin(float a, float b);

        protected abstract int GetMin(int a, int b);

        protected abstract long GetMin(long a, long b);

        protected abstract double GetPow(double a, double b);

        protected abstract long GetRound(double a);

        protected abstract double GetSin(double a);

        protected abstract double GetSqrt(double a);

        protected abstract double GetTan(double a);

        /// <summary>
        /// Receives bounds already checked by RandomInt, so 0 &lt;= lbound &lt;= ubound holds here.
        /// </summary>
        protected abstract int GetRandomInt(int lbound, int ubound);

        /// <summary>
        /// Runs before the first use of any static member, so sMath is set before any forwarding
        /// call. E and Pi must be read after sMath is assigned. If CreateMath throws, every later
        /// use of the type fails with TypeInitializationException.
        /// </summary>
        static SpcfMath()
        {
            sMath = SpcfFactory.Instance.CreateMath();

            E = sMath.DoGetE();
            Pi = sMath.DoGetPI();
        }

        /// <summary>
        /// Each forwarder adds no logic of its own and returns whatever the implementation
        /// produces.
        /// </summary>
        public static double Abs(double a)
        {
            return sMath.GetAbs(a);
        }

        public static float Abs(float a)
        {
            return sMath.GetAbs(a);
        }

        public static int Abs(int a)
        {
            return sMath.GetAbs(a);
        }

        public static Int64 Abs(Int64 a)
        {
            return sMath.GetAbs(a);
        }

        public static double Acos(double a)
        {
            return sMath.GetAcos(a);
        }

        public static double Asin(double a)
        {
            return sMath.GetAsin(a);
        }

        public static double Atan(double a)
        {
            return sMath.GetAtan(a);
        }

        public static double Atan2(double y, double x)
        {
            return sMath.GetAtan2(y, x);
        }

        public static double Ceil(double a)
        {
            return sMath.GetCeil(a);
        }

        public static double Cos(double a)
        {
            return sMath.GetCos(a);
        }

        public static double Exp(double a)
        {
            return sMath.GetExp(a);
        }

        public static double Floor(double a)
        {
            return sMath.GetFloor(a);
        }

        public static double GetIEEERemainder(double f1, double f2)
        {
            return sMath.DoGetIEEERemainder(f1, f2);
        }

        public static long DoubleToLongBits(double d)
        {
            return sMath.DoDoubleToLongBits(d);
        }

        public static double LongBitsToDouble(long l)
        {
            return sMath.DoLongBitsToDouble(l);
        }

        public static string ToStringUnrounded(double d)
        {
            return sMath.DoToStringUnrounded(d);
        }

        public static double Log(double a)
        {
            return sMath.GetLog(a);
        }

        public static double Max(double a, double b)
        {
            return sMath.GetMax(a, b);
        }

        public static float Max(float a, float b)
        {
            return sMath.GetMax(a, b);
        }

        public static int Max(int a, int b)
        {
            return sMath.GetMax(a, b);
        }

        public static Int64 Max(Int64 a, Int64 b)
        {
            return sMath.GetMax(a, b);
        }

        public static double Min(double a, double b)
        {
            return sMath.GetMin(a, b);
        }

        public static float Min(float a, float b)
        {
            return sMath.GetMin(a, b);
        }

        public static int Min(int a, int b)
        {
            return sMath.GetMin(a, b);
        }

        public static Int64 Min(Int64 a, Int64 b)
        {
            return sMath.GetMin(a, b);
        }

        public static double Pow(double a, double b)
        {
            return sMath.GetPow(a, b);
        }

        /// <summary>
        /// Returns long, not double, so the rounded result comes back as an integer type.
        /// </summary>
        public static long Round(double a)
        {
            return sMath.GetRound(a);
        }

        public static double Sin(double a)
        {
            return sMath.GetSin(a);
        }

        public static double Sqrt(double a)
        {
            return sMath.GetSqrt(a);
        }

        public static double Tan(double a)
        {
            return sMath.GetTan(a);
        }

        public static int RandomInt(int lbound, int ubound)
        {
            // The lower bound is checked first: RandomInt(-1, 5) throws with "SpcfMath.randomInt()
            // -1 < 0" before the ordering check runs.
            if (lbound < 0)
            {
                throw new SpcfIllegalArgumentException("SpcfMath.randomInt() " + lbound + " < 0");
            }

            // Equal bounds pass, so RandomInt(3, 3) reaches the implementation, while RandomInt(5,
            // 2) throws.
            if (lbound > ubound)
            {
                throw new SpcfIllegalArgumentException("SpcfMath.randomInt() " + lbound + " > " + ubound);
            }

            return sMath.GetRandomInt(lbound, ubound);
        }

        public static int RandomInt(int ubound)
        {
            // With lbound fixed at 0, a negative ubound fails the ordering check: RandomInt(-2)
            // throws "... 0 > -2".
            return RandomInt(0, ubound);
        }
    }
}
