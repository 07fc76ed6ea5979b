/*
 * Lists the error kinds that the portability exceptions report, as shared instances with ids 1 to
 * 39, one per kind. An exception subclass picks its kind by overriding SpcfPortabilityError;
 * SpcfSecurityException, for example, returns Security. That tie between thrown type and kind is
 * what callers and message lookup rely on. The private constructor keeps the set closed to the
 * values declared here.
 */
namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// The error ids of the portability module's exceptions. Each id is also the key of the
    /// exception's default message in SpcfPortabilityExceptionStrings.
    /// </summary>
    internal class SpcfPortabilityErrorEnum : SpcfIdentifierEnum
    {
        /// <summary>
        /// Private, so no kind can exist beyond the listed fields; the id goes straight to the base
        /// type.
        /// </summary>
        private SpcfPortabilityErrorEnum(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Ids run from 1 upward with no gaps and no repeats. A new kind takes the next free
        /// number, 40. Reusing an id would give two kinds the same message key.
        /// </summary>
        public static readonly SpcfPortabilityErrorEnum NotInitialized = new SpcfPortabilityErrorEnum(1);
        /// <summary>
        /// NullPointer and ArgumentNull are separate kinds with separate ids, 2 and 8, and so
        /// separate messages.
        /// </summary>
        public static readonly SpcfPortabilityErrorEnum NullPointer = new SpcfPortabilityErrorEnum(2);
        public static readonly SpcfPortabilityErrorEnum IllegalArgument = new SpcfPortabilityErrorEnum(3);
        public static readonly SpcfPortabilityErrorEnum IllegalState = new SpcfPortabilityErrorEnum(4);
        /// <summary>
        /// IndexOutOfBounds and ArgumentOutOfRange, 5 and 9, are likewise distinct kinds.
        /// </summary>
        public static readonly SpcfPortabilityErrorEnum IndexOutOfBounds = new SpcfPortabilityErrorEnum(5);
        public static readonly SpcfPortabilityErrorEnum InvalidOperation = new SpcfPortabilityErrorEnum(6);
        public static readonly SpcfPortabilityErrorEnum InvalidFactoryState = new SpcfPortabilityErrorEnum(7);
        public static readonly SpcfPortabilityErrorEnum ArgumentNull = new SpcfPortabilityErrorEnum(8);
        public static readonly SpcfPortabilityErrorEnum ArgumentOutOfRange = new SpcfPortabilityErrorEnum(9);
        public static readonly SpcfPortabilityErrorEnum ClassCast = new SpcfPortabilityErrorEnum(10);
        public static readonly SpcfPortabilityErrorEnum NumberFormat = new SpcfPortabilityErrorEnum(11);
        public static readonly SpcfPortabilityErrorEnum Format = new SpcfPortabilityErrorEnum(12);
        /// <summary>
        /// From here the kinds cover unsupported operations, encodings, iteration, and the file and
        /// I/O failures up to MissingResource at 24.
        /// </summary>
        public static readonly SpcfPortabilityErrorEnum UnsupportedOperation = new SpcfPortabilityErrorEnum(13);
        public static readonly SpcfPortabilityErrorEnum UnsupportedEncoding = new SpcfPortabilityErrorEnum(14);
        public static readonly SpcfPortabilityErrorEnum ConcurrentModification = new SpcfPortabilityErrorEnum(15);
        public static readonly SpcfPortabilityErrorEnum NoSuchElement = new SpcfPortabilityErrorEnum(16);
        public static readonly SpcfPortabilityErrorEnum Eof = new SpcfPortabilityErrorEnum(17);
        public static readonly SpcfPortabilityErrorEnum FileAlreadyExists = new SpcfPortabilityErrorEnum(18);
        public static readonly SpcfPortabilityErrorEnum FileLock = new SpcfPortabilityErrorEnum(19);
        public static readonly SpcfPortabilityErrorEnum FileNotFound = new SpcfPortabilityErrorEnum(20);
        public static readonly SpcfPortabilityErrorEnum Io = new SpcfPortabilityErrorEnum(21);
        public static readonly SpcfPortabilityErrorEnum Zip = new SpcfPortabilityErrorEnum(22);
        public static readonly SpcfPortabilityErrorEnum MalformedUrl = new SpcfPortabilityErrorEnum(23);
        public static readonly SpcfPortabilityErrorEnum MissingResource = new SpcfPortabilityErrorEnum(24);
        /// <summary>
        /// Ids 25 to 34 cover failures to find, create or invoke types and their members.
        /// </summary>
        public static readonly SpcfPortabilityErrorEnum AssemblyNotFound = new SpcfPortabilityErrorEnum(25);
        public static readonly SpcfPortabilityErrorEnum ClassNotFound = new SpcfPortabilityErrorEnum(26);
        public static readonly SpcfPortabilityErrorEnum ClassCreateInstance = new SpcfPortabilityErrorEnum(27);
        public static readonly SpcfPortabilityErrorEnum ClassMethodInvoke = new SpcfPortabilityErrorEnum(28);
        public static readonly SpcfPortabilityErrorEnum NoSuchField = new SpcfPortabilityErrorEnum(29);
        public static readonly SpcfPortabilityErrorEnum NoSuchMethod = new SpcfPortabilityErrorEnum(30);
        public static readonly SpcfPortabilityErrorEnum IllegalAccess = new SpcfPortabilityErrorEnum(31);
        public static readonly SpcfPortabilityErrorEnum Instantiation = new SpcfPortabilityErrorEnum(32);
        public static readonly SpcfPortabilityErrorEnum InvalidTypeString = new SpcfPortabilityErrorEnum(33);
        public static readonly SpcfPortabilityErrorEnum InvocationTarget = new SpcfPortabilityErrorEnum(34);
        public static readonly SpcfPortabilityErrorEnum InvalidRegex = new SpcfPortabilityErrorEnum(35);
        /// <summary>
        /// The two thread kinds, 36 and 37, sit just before the last two entries.
        /// </summary>
        public static readonly SpcfPortabilityErrorEnum ThreadInterruptedError = new SpcfPortabilityErrorEnum(36);
        public static readonly SpcfPortabilityErrorEnum ThreadStateError = new SpcfPortabilityErrorEnum(37);
        /// <summary>
        /// This value is an enum member despite its exception-style name; it is used by id like the
        /// others.
        /// </summary>
        public static readonly SpcfPortabilityErrorEnum SpcfSecurityLoggingConfigurationException = new SpcfPortabilityErrorEnum(38);
        /// <summary>
        /// Security, id 39, is the kind that SpcfSecurityException reports through its
        /// SpcfPortabilityError override.
        /// </summary>
        public static readonly SpcfPortabilityErrorEnum Security = new SpcfPortabilityErrorEnum(39);
    }
}
