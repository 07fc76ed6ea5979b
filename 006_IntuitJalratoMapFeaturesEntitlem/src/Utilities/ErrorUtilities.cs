namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    using System;

    /// <summary>
    /// Facility for validating and reporting on erronious conditions.
    /// </summary>
    public class ErrorUtilities
    {
        /// <summary>
        /// Prevents a default instance of the ErrorUtilities class from being created.
        /// </summary>
        private ErrorUtilities()
        {
        }

        /// <summary>
        /// This method will examine any number of parameter pairs and ensure the arguments do not contain null references.
        /// </summary>
        /// <param name="arguments">
        /// A name-value pairs between the parameter name and the actual parameter value.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if any to the argument name-value pairs contain a null reference as their value.
        /// </exception>
        public static void ValidateArgumentsNotNull(params object[] arguments)
        {
            // Arguments are (name, value) pairs, so the loop checks only odd positions. A trailing
            // name with no value is ignored, and a null name at an even slot throws
            // NullReferenceException when a value fails. Example: ("path", null) throws
            // ArgumentNullException for "path".
            for (int count = 1; count < arguments.Length; count += 2)
            {
                if (arguments[count] == null)
                {
                    throw new ArgumentNullException(arguments[count - 1].ToString(), arguments[count - 1].ToString() + " cannot be null");
                }
            }
        }

        /// <summary>
        /// This method will examine any number of parameter pairs and ensure the arguments are not empty.
        /// </summary>
        /// <param name="arguments">
        /// A name-value pairs between the parameter name and the actual parameter value.
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if any to the argument name-value pairs are empty.
        /// </exception>
        public static void ValidateArgumentsNotEmpty(params string[] arguments)
        {
            // Null values pass here. Only a zero-length string fails, so pair this with
            // ValidateArgumentsNotNull when both checks are needed.
            for (int count = 1; count < arguments.Length; count += 2)
            {
                if (arguments[count] != null)
                {
                    if (arguments[count].Length == 0)
                    {
                        throw new ArgumentOutOfRangeException(arguments[count - 1], arguments[count - 1].ToString() + " cannot be empty");
                    }
                }
            }
        }

        /// <summary>
        /// This method will examine any number of parameter pairs and ensure all the string parameters do not contain null references.
        /// </summary>
        /// <param name="arguments">
        /// A name-value pairs between the parameter name and the actual parameter value.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if any to the string arguments contain a null reference as their value.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if any to the string arguments are empty.
        /// </exception>
        public static void ValidateStringArguments(params string[] arguments)
        {
            // Null is checked before Length, so a null value raises ArgumentNullException instead
            // of NullReferenceException. "" raises ArgumentOutOfRangeException.
            for (int count = 1; count < arguments.Length; count += 2)
            {
                if (arguments[count] == null)
                {
                    throw new ArgumentNullException(arguments[count - 1], arguments[count - 1] + " cannot be null");
                }
                else if (arguments[count].Length == 0)
                {
                    throw new ArgumentOutOfRangeException(arguments[count - 1], arguments[count - 1] + " cannot be empty");
                }
            }
        }
    }
}
