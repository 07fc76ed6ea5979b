using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Core.ExceptionHandling
{
    /// <summary>
    /// This exception class is meant for exceptions in MapArchitecture.
    /// </summary>
    [Serializable]
    public class MapArchitectureException : ApplicationException
    {
        #region Constants

        private const int _ARCH_ID = 200;
        private   const int _OPER_ID      = 0;

        #endregion

        #region Properties

        /// <summary>
        /// This is a constant always equal to 200 (Map Architecture)
        /// </summary>

        public int ArchitectureId
        {
            // Not virtual, so every subclass reports the same architecture code of 200.
            get { return _ARCH_ID; }
        }

        /// <summary>
        /// This is supposed to be overriden.
        /// </summary>

        public virtual int ModuleId
        {
            // The base class reports 0; subclasses override this to give their own module code.
            get { return 0; }
        }

        /// <summary>
        /// This is supposed to be overriden.
        /// </summary>
        public virtual int ErrorId
        {
            get { return 0; }
        }

        #endregion

        /// <summary>
        /// General Map exception constructor.
        /// </summary>
        public MapArchitectureException () 
        {
        }

        /// <summary>
        /// General Map exception constructor.
        /// </summary>
        /// <param name="message">Readable summary of the exception</param>
        public MapArchitectureException (string message) : base(message) 
        {
        }

        /// <summary>
        /// General Map exception constructor.
        /// </summary>
        /// <param name="message">Readable summary of the exception</param>
        /// <param name="innerException">The exception that caused the current exception</param>
        public MapArchitectureException (string message, Exception innerException) : base(message, innerException) 
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public MapArchitectureException(SerializationInfo info, StreamingContext context) : base (info, context)
        {
        }

        /// <summary>
        /// This is a hold over from when we did data services directly in map architecture.
        /// </summary>
        public int OperationalId
        {
            get
            {
                // Always 0 for every instance, since nothing sets or overrides it.
                return _OPER_ID;
            }
        }

        /// <summary>
        /// This call will convert a generic exception into the more specific exception.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public static void WrapNonMapException(string message, System.Exception innerException)
        {
            // Uses the base framework type when the caller names no more specific kind.
            WrapNonMapException(message, innerException, typeof(MapArchitectureException));
        }

        /// <summary>
        /// This call will convert a generic exception into a specific one of the given desired type.
        /// If it is already a map exception then it will just return.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        /// <param name="desiredType"></param>
        public static void WrapNonMapException(string message, System.Exception innerException, Type desiredType)
        {
            // A framework exception, including any subclass, passes through and the method returns
            // normally; every other exception ends in a throw, so callers must not expect a return
            // in that case.
            if (innerException is MapArchitectureException)
            {
                return;
            }
            else
            {
                Type[] paramType = { typeof(System.String), typeof(System.Exception) };
                // The search includes non-public constructors, so desiredType needs an instance
                // constructor taking exactly (string, Exception), at any access level.
                System.Reflection.ConstructorInfo ci = desiredType.GetConstructor(
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.Instance, null, paramType, null);
                object[] paramValue = { message, innerException };
                MapArchitectureException mae =  ci.Invoke(paramValue) as MapArchitectureException;
                    
                // The caught exception travels along as InnerException, so its own stack trace and
                // message stay reachable from the wrapper.
                throw mae;
            }
        }
    }
}
