using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	///     <b>PURPOSE:</b>
	/// To Create an exception handler based on suppressing the exception.
	/// <br>
	/// <br>
	///     <b>NIS: </b>
	///     [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>
	/// <br>
	///     <b>DEPENDENCIES: </b>
	///     SpcfExceptionHandler
	/// </summary>
	internal class SpcfSuppressHandler : SpcfExceptionHandler 
	{
		/// <summary>
		/// This routine will return an instance of a SpcfSuppressHandler
		/// </summary>
		/// <returns>An instance of the SpcfSuppressHandler</returns>
		public static SpcfSuppressHandler CreateInstance() 
		{
			return new SpcfSuppressHandler();
		}

		/// <summary>
		/// Its only behaviour is the fixed Suppress action, which has the highest merge precedence.
		/// </summary>
		protected SpcfSuppressHandler() : base(SpcfPostHandlingAction.Suppress) 
		{
		}

		protected override SpcfExceptionRecommendation DoHandleException(Exception exception) 
		{
			// The exception is returned unchanged, and only the action marks it for suppression.
			SpcfParamValidator.CheckIsNotNull(exception, "exception");
			return SpcfExceptionRecommendation.CreateInstance(exception, PostHandlingAction);
		}
	}
}
