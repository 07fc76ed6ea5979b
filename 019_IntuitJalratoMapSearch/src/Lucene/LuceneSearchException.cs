namespace Intuit.Jalrato.Map.Search.Lucene {
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using Intuit.Jalrato.Map.Core.ExceptionHandling;

    /// <summary>
    /// Search exception type raised by the Lucene-based code; the thrower arguments are accepted
    /// but not stored.
    /// </summary>
    internal class LuceneSearchException: SearchException {

		public LuceneSearchException(string message): base(message) {
		}

		public LuceneSearchException(object thrower, string message): base(message) {
		}

		public LuceneSearchException(string message, Exception innerException): 
			base(message, innerException) {
		}

		public LuceneSearchException(object thrower, string message, Exception innerException): 
			base(message, innerException) {
		}

		/// <summary>
		/// Used for de-serialization
		/// </summary>
		public LuceneSearchException(SerializationInfo info, StreamingContext context):
			base(info, context) {
		}

		/// <summary>
		/// Wraps non-MapException and throws a MapException.
		/// </summary>
		public new static void WrapNonMapException(object thrower, string message,
			Exception innerException) {
			// The given thrower is not passed on; LuceneSearchException is the type the wrapped
			// exception becomes.
			MapArchitectureException.WrapNonMapException(message, innerException,
				typeof(LuceneSearchException));
		}

		/// <summary>
		/// Checks the object for null reference and if null, throws this exception.
		/// If not null, does nothing.
		/// </summary>
		internal static void CheckNullArg(object o, object arg, string argName) {
			// Only null fails; empty strings and other values pass.
			if (arg == null) {
				throw new LuceneSearchException(String.Format(LuceneImplExceptionMessage.INVALID_ARG_VALUE,
						argName));
			}
		}

		/// <summary>
		/// Checks the float argument for exclusive mininum and inclusive maximum, and if out of range,
		/// throws this exception.
		/// If within range, does nothing.
		/// </summary>
		internal static void CheckArgRange(object o, float arg, float exclusiveMin, 
			float inclusiveMax, string argName) {
			// The range is (exclusiveMin, inclusiveMax]; for example, with 0 and 1, the value 0
			// fails and 1 passes. NaN fails neither comparison, so it passes.
			if (arg <= exclusiveMin || arg > inclusiveMax) {
				throw new LuceneSearchException(String.Format(LuceneImplExceptionMessage.INVALID_ARG_VALUE,
					argName));
			}
		}

		/// <summary>
		/// Checks the integer argument for exclusive mininum and inclusive maximum, and if out of range,
		/// throws this exception.
		/// If within range, does nothing.
		/// </summary>
		internal static void CheckArgRange(object o, int arg, int exclusiveMin, 
			int inclusiveMax, string argName) {
			// The range is (exclusiveMin, inclusiveMax]; for example, with 0 and 10, 1 through 10
			// pass and 0 fails.
			if (arg <= exclusiveMin || arg > inclusiveMax) {
				throw new LuceneSearchException(String.Format(LuceneImplExceptionMessage.INVALID_ARG_VALUE,
					argName));
			}
		}

		/// <summary>
		/// Check if the given path represents an existing file
		/// </summary>
		internal static void CheckValidFilePath(object o, string filePath, string argName) {
			// A directory path fails too, because File.Exists is true only for files.
			if (filePath == null || !File.Exists(filePath)) {
				throw new LuceneSearchException(String.Format(LuceneImplExceptionMessage.INVALID_ARG_VALUE,
					argName));
			}
		}

		/// <summary>
		/// Throws this exception.
		/// </summary>
		internal static void InternalError(object o, string details) {
			// Always throws; the caller's code after this call is never reached.
			throw new LuceneSearchException(String.Format(
				LuceneImplExceptionMessage.INTERNAL_ERROR, details));
		}

		/// <summary>
		/// If given condition is true, throws an exception. Otherwise, does nothing.
		/// </summary>
		internal static void InternalError(object o, bool condition, string details) {
			// Reversed sense from an assert: a true condition throws.
			if (condition) {
				throw new LuceneSearchException(String.Format(
					LuceneImplExceptionMessage.INTERNAL_ERROR, details));
			}
		}
	}
}
