/*
 * Declares the abstract decimal type of the portability layer. The static CreateInstance overloads
 * hand construction to SpcfFactory.Instance, and all arithmetic, comparison, scaling and
 * conversion members are left to the platform implementation the factory returns. The shared
 * static state is the special-value constants, the negative-infinity integer part fetched from the
 * platform, and one error callback registered through SetSignalError. The nested SpcfRoundingType
 * supplies the rounding modes taken by SetScale, Multiply and Divide.
 */
using System;

using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.PortabilitySpecific;

namespace Intuit.Jalrato.Foundations.Portability.Util {
	/******************************************************************************/

	/// <summary> Platform-independent decimal number created through the
	/// platform-specific factory.
	/// </summary>
	[Serializable]
	internal abstract class SpcfDecimal:IComparable {
		private const long serialVersionUID = 3161650585897546850L;
		public const string PositiveInfinityString = "Infinity";
		public const string NegativeInfinityString = "-Infinity";
		public const string NanString = "NAN";
		/// <summary>
		/// These are fixed integer-part values declared beside the infinity and NaN strings. Their
		/// negative-infinity counterpart is not a constant and is obtained from the platform on the
		/// next line.
		/// </summary>
		public const Int64 PositiveInfinityIntegerPart = 9218868437227405312L;
		/// <summary>
		/// This runs during type initialization. It builds a zero decimal through the factory and
		/// asks it for the platform value, so SpcfFactory.Instance must already work the first time
		/// SpcfDecimal is touched. An exception here surfaces as a TypeInitializationException.
		/// </summary>
		public readonly static Int64 NegativeInfinityIntegerPart = Intuit.Jalrato.Foundations.Portability.Util.SpcfDecimal.CreateInstance(0L).DoGetPlatformSpecificNegativeInfinityIntegerPart();
		public const Int64 NanIntegerPart = 9221120237041090560L;
		/// <summary>
		/// These limits for integer digits and scale are declared for implementations and callers.
		/// The abstract class itself never checks them.
		/// </summary>
		public const int MaxIntDigits = 13;
		public const int MaxScale = 8;
		/// <summary>
		/// A single process-wide callback. SetSignalError replaces it outright, stores null as
		/// given and always returns true.
		/// </summary>
		protected static SpcfDecimal.ISpcfSignalError sSignal;
		
		public abstract SpcfDecimal SetScale(int scale);
		
		public abstract SpcfDecimal SetScale(int scale, SpcfRoundingType roundingType);

		public SpcfDecimal() {
		}

		public static bool SetSignalError(SpcfDecimal.ISpcfSignalError signal) {
			sSignal = signal;
			return true;
		}

		public abstract SpcfDecimal Negate();
		public abstract SpcfDecimal Add(SpcfDecimal val);
		public abstract SpcfDecimal Subtract(SpcfDecimal val);
		public abstract SpcfDecimal Multiply(SpcfDecimal val);
		/// <summary>
		/// These overloads take an explicit result scale and SpcfRoundingType, in the same way as
		/// the two-argument SetScale.
		/// </summary>
		public abstract SpcfDecimal Multiply(SpcfDecimal val, int scale, SpcfDecimal.SpcfRoundingType roundingType);
		public abstract SpcfDecimal Divide(SpcfDecimal val);
		public abstract SpcfDecimal Divide(SpcfDecimal val, int scale, SpcfDecimal.SpcfRoundingType roundingType);
		public abstract SpcfDecimal Remainder(SpcfDecimal val);

		public static SpcfDecimal CreateInstance(string decimalString) {
			return SpcfFactory.Instance.CreateDecimal(decimalString);
		}
		
		public static SpcfDecimal CreateInstance(byte[] bytes) {
			return SpcfFactory.Instance.CreateDecimal(bytes);
		}

		public static SpcfDecimal CreateInstance(double decimalVar) {
			return SpcfFactory.Instance.CreateDecimal(decimalVar);
		}

		public static SpcfDecimal CreateInstance(Int64 decimalVar) {
			return SpcfFactory.Instance.CreateDecimal(decimalVar);
		}

		/// <summary>
		/// Takes the same four components that the Sign, IntegerPart, FractionalPart and Scale
		/// properties expose.
		/// </summary>
		public static SpcfDecimal CreateInstance(int sign, Int64 integerPart, int fractionalPart, int scale) {
			return SpcfFactory.Instance.CreateDecimal(sign, integerPart, fractionalPart, scale);
		}

		public abstract override string ToString();
		
		public abstract int CompareTo(SpcfDecimal val);
		/// <summary>
		/// The typed overload serves SpcfDecimal arguments. The object overload satisfies
		/// IComparable.
		/// </summary>
		public abstract int CompareTo(object val);

		public abstract override bool Equals(object val);

		/// <summary> Produces a useful hash code for the object.
		/// 
		/// This is used by collections that use hash tables. As a
		/// general contract two objects that compare equal calling
		/// the method SpcfDecimal.Equals () must return identical
		/// hash codes.
		/// </summary>
		/// <returns> an integer value that is the computed from the
		/// internal representation of the object.</returns>
		public abstract override int GetHashCode();

		public abstract byte[] ToBytes();
		
		public abstract int Sign { get; }
		public abstract int Scale { get; }
		public abstract int FractionalPart { get; }
		public abstract Int64 IntegerPart { get; }
		public abstract SpcfDecimal Abs();
		public abstract bool IsPositiveInfinity();
		public abstract bool IsNegativeInfinity();
		/// <summary>
		/// Returns whether or not the given object is NaN.
		/// </summary>
		public abstract bool IsNAN();

        public abstract bool IsNumber();

		public abstract SpcfDecimal MidPoint(Int64 intervalSize);
		public abstract object ToImpl();
		protected abstract System.Int64 DoGetPlatformSpecificNegativeInfinityIntegerPart();
		
		[Serializable]
		public class SpcfRoundingType {
			private const long serialVersionUID = 3218171342263505831L;
			/// <summary>
			/// Each mode is a separate instance with no fields, so a mode is known only by object
			/// identity. The public constructor can create more instances, and those match none of
			/// these seven.
			/// </summary>
			public static readonly SpcfRoundingType HalfUp = new SpcfRoundingType();
			public static readonly SpcfRoundingType HalfEven = new SpcfRoundingType();
			public static readonly SpcfRoundingType HalfDown = new SpcfRoundingType();

			public static readonly SpcfRoundingType Up = new SpcfRoundingType();
			public static readonly SpcfRoundingType Down = new SpcfRoundingType();
			public static readonly SpcfRoundingType Floor = new SpcfRoundingType();
			public static readonly SpcfRoundingType Ceiling = new SpcfRoundingType();
			public SpcfRoundingType() { }
		}
		
		/// <summary> Calling back to user code when arithmetic error is found</summary>
		public interface ISpcfSignalError {
			void Signal(int type);
		}
	}
}
