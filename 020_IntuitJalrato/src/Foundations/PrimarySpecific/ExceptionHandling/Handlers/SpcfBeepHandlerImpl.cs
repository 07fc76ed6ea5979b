/*
 * Exception handler that checks its argument is not null, sounds an 800 Hz console tone for
 * Duration milliseconds, then recommends the configured PostHandlingAction for the same, unchanged
 * exception.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Handlers
{
	/// <summary>Sounds the console beep for Duration milliseconds.</summary>
	internal class SpcfBeepHandlerImpl : SpcfBeepHandler
	{
		protected override SpcfExceptionRecommendation DoHandleException(Exception exception)
		{
			SpcfParamValidator.CheckIsNotNull(exception, "exception");
			Console.Beep(800, Duration);
			return SpcfExceptionRecommendation.CreateInstance(exception, PostHandlingAction);
		}
	}
}
