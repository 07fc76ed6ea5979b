/*
 * Validates arguments and throws the portability layer's own exceptions when a check fails. The
 * array, type and enumeration checks come in pairs. The second overload of each pair takes an
 * application, architecture and module id and passes them to every nested check and to the
 * exception it throws. Each check first rules out null through the inherited CheckIsNotNull and
 * only then looks at the value, so later steps can dereference it.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific
{
	/// <summary>
	/// Base abstract class that implements seccomon validation
	/// </summary>
	internal abstract class SpcfParamValidatorImpl : SpcfParamValidator
	{
		#region Public Methods		
		/// <summary>
		/// Checks, in order, that the argument is not null, is some array and has at least one
		/// element. A failure reports the name with " Length" appended and the value "0".
		/// </summary>
		public static void CheckIsNotNullOrEmptyArray(object array, string variableName)
		{
			CheckIsNotNull(array, variableName);
			// Every array type derives from System.Array, so int[] and string[] both pass here,
			// and the cast below cannot fail.
			CheckIsOfType(array, variableName, typeof(Array));
			Array a;
			a = (Array)array;
			if (a.Length == 0)
			{
				throw new SpcfArgumentOutOfRangeException(variableName + " Length", "0");
			}

		}

		/// <summary>
		/// Same checks as the overload above, but each failure carries the three ids.
		/// </summary>
		public static void CheckIsNotNullOrEmptyArray(object array, string variableName, 
			int applicationId, int architectureId, int moduleId)
		{
			CheckIsNotNull(array, variableName, applicationId, architectureId, moduleId);
			CheckIsOfType(array, variableName, typeof(Array), applicationId, architectureId, moduleId);
			Array a;
			a = (Array)array;
			if (a.Length == 0)
			{
				throw new SpcfArgumentOutOfRangeException(variableName + " Length", "0", applicationId, architectureId, moduleId);
			}
		}

		public static void CheckIsOfType(object variable, string variableName, Type expectedType)
		{
			CheckIsNotNull(variable, variableName);
			CheckIsNotNull(expectedType, "expectedType");

			// The check uses IsAssignableFrom on the runtime type, so subclasses and implementing
			// types pass as well. For example, expectedType Array accepts an int[] value.
			if (!(expectedType.IsAssignableFrom(variable.GetType())))
			{
				throw new SpcfArgumentOutOfRangeException(variableName + " Type", "" + variable.GetType());
			}
		}

		public static void CheckIsOfType(object variable, string variableName, Type expectedType,
			int applicationId, int architectureId, int moduleId)
		{
			CheckIsNotNull(variable, variableName, applicationId, architectureId, moduleId);
			CheckIsNotNull(expectedType, "expectedType", applicationId, architectureId, moduleId);

			if (!(expectedType.IsAssignableFrom(variable.GetType())))
			{
				throw new SpcfArgumentOutOfRangeException(variableName + " Type", "" + variable.GetType(), applicationId, architectureId, moduleId);
			}
		}

		public static void CheckIsInEnumeration(object variable, string variableName, Type enumType)
		{
			CheckIsNotNull(variable, variableName);
			CheckIsNotNull(enumType, "enumType");

			// Enum.IsDefined accepts only declared members, so a combination of flag values that
			// has no member of its own fails this check.
			if (!(Enum.IsDefined(enumType, variable)))
			{
				throw new SpcfArgumentOutOfRangeException(variableName, "" + variable);
			}
		}

		public static void CheckIsInEnumeration(object variable, string variableName, Type enumType,
			int applicationId, int architectureId, int moduleId)
		{
			CheckIsNotNull(variable, variableName, applicationId, architectureId, moduleId);
			CheckIsNotNull(enumType, "enumType", applicationId, architectureId, moduleId);

			if (!(Enum.IsDefined(enumType, variable)))
			{
				throw new SpcfArgumentOutOfRangeException(variableName, "" + variable, applicationId, architectureId, moduleId);
			}
		}
		#endregion Public Methods

		#region Protected Methods
		/// <summary>
		/// Protected so that only derived classes can create an instance.
		/// </summary>
		protected SpcfParamValidatorImpl()
		{
		}
		#endregion Protected Methods
	}
}
