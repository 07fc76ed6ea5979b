using System;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.PortabilitySpecific;

namespace Intuit.Jalrato.Foundations.Portability.Util {
	/******************************************************************************/

	/// <summary> This file will help in reducing redundant code blocks this is very static
	/// and will contain only the code we are doing more than once.
	/// *
	/// When functions are called, all parameters should be checked such that
	/// they are within a valid range. ALL INPUTS SHOULD BE CHECKED FOR VALIDITY.
	/// </summary>
	internal sealed class J2CHelper {
		/// <summary> This function Will help us to ensure that a certain reference is not null.
		/// 
		/// 
		/// </summary>
		/// <param name="arg">         The argument.
		/// 
		/// </param>
		/// <typeparam name="E">       The exception to throw if argument is null.
		/// </typeparam>
		/// <returns>   The reference is not null
		/// 
		/// </returns>
		public static T AssertNotNull<T, E>(T arg) where E : Exception, new() {
			// When T is a value type, arg == null only holds for an empty nullable, so ordinary
			// values never throw. E needs a parameterless constructor, so the thrown exception
			// carries only its default message.
			if (arg == null) {
				throw new E();
			}
			return arg;
		}
	}
}
