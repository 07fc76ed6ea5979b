/*
 * Root of the map architecture's exceptions: numeric identifiers classify each error, with
 * subclasses overriding ModuleId and ErrorId, and static helpers rethrow a foreign exception
 * wrapped in a chosen subclass.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Intuit.Jalrato.Map.Core.ExceptionHandling
{
    [Serializable]    
    public class MapArchitectureException : ApplicationException
    {
        // errors and warnings related to the architecture itself
        public int ArchitectureId { get { return 200; } }
        public virtual int ModuleId { get { return 0; } }
        public virtual int ErrorId { get { return 0; } } 
        public int OperationalId { get { return 0; } }
        
        public MapArchitectureException() { }
        public MapArchitectureException(string message) : base(message) { }
        public MapArchitectureException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Lets the serializable type be rebuilt on deserialization.
        /// </summary>
        public MapArchitectureException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public static void WrapNonMapException(string message, Exception innerException)
        {
            WrapNonMapException(message, innerException, typeof(MapArchitectureException));
        }

        /// <summary>
        /// Returns without throwing when innerException already belongs to this family, so the
        /// caller's catch decides what follows; otherwise desiredType must derive from
        /// MapArchitectureException and declare a (string, Exception) instance constructor, which
        /// reflection finds even if it is non-public.
        /// </summary>
        public static void WrapNonMapException(string message, Exception innerException, Type desiredType)
        {
            if (innerException is MapArchitectureException)
                return; // already wrapped

            var ctor = desiredType.GetConstructor(
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
                null,
                new[] { typeof(string), typeof(Exception) },
                null);

            throw ctor.Invoke(new object[] { message, innerException }) as MapArchitectureException;
        }
    }
}
