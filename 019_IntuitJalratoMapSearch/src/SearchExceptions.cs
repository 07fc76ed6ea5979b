/*
 * Defines the search module's exception types: SearchException derives from
 * MapArchitectureException with a fixed ModuleId, and InvalidSearchConfigurationOrIndexException
 * narrows it. Static helpers let calling code check an argument or condition in one call and throw
 * a formatted exception when the check fails. A third helper hands foreign exceptions to the base
 * class's wrapping routine, with SearchException as the target type.
 */
using System;
using System.Runtime.Serialization;

using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Search
{
    [Serializable]
    public class SearchException : MapArchitectureException
    {
        public override int ModuleId
        {
            // Fixed value that the subclass inherits unchanged.
            get { return 6; }
        }

        internal SearchException(string message ) 
            : base(message)
        {
        }

        internal SearchException(object currentObj, string message) 
            : base(message)
        {
        }

        internal SearchException(string message, Exception innerException) 
            : base(message, innerException)
        {
        }

        internal SearchException(object currentObj, string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor, invoked by the runtime when a serialized exception is read
        /// back; state is restored by the base class.
        /// </summary>
        internal SearchException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        internal SearchException(object currentObj, SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }

        internal static void WrapNonMapException(object thrower, string message, Exception innerException)
        {
            // Passes SearchException as the type the base helper uses for wrapping.
            MapArchitectureException.WrapNonMapException(message, innerException, typeof(SearchException));
        }

        internal static void CheckNullArg(object o, object arg, string argName)
        {
            if (arg == null)
            {
                // For argName "dirPath" the message reads: 'dirPath' arg of value 'null' is not
                // valid.
                throw new SearchException(string.Format("'{0}' arg of value '{1}' is not valid", argName, "null"));
            }
        }

        internal static void Assert(object o, bool condition, string message, params object[] additionalInfo)
        {
            if (!condition)
            {
                // message is a composite format string filled from additionalInfo, e.g. ("Index
                // {0} not found", name); a placeholder with no matching value makes string.Format
                // throw FormatException instead.
                throw new SearchException(string.Format(message, additionalInfo));
            }
        }
    }

    [Serializable]
    public class InvalidSearchConfigurationOrIndexException : SearchException
    {
        internal InvalidSearchConfigurationOrIndexException(string message)
            : base(message)
        {
        }

        internal InvalidSearchConfigurationOrIndexException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        internal InvalidSearchConfigurationOrIndexException(object currentObj, string message)
            : base(currentObj, message)
        {
        }

        internal InvalidSearchConfigurationOrIndexException(object currentObj, string message, Exception innerException)
            : base(currentObj, message, innerException)
        {
        }

        /// <summary>
        /// Has the same signature as SearchException.Assert, so a call made through this class
        /// hides the base method and throws the more specific type.
        /// </summary>
        internal static void Assert(object o, bool condition, string message, params object[] additionalInfo)
        {
            if (!condition)
            {
                throw new InvalidSearchConfigurationOrIndexException(string.Format(message, additionalInfo));
            }
        }
    }
}
