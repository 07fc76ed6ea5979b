using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	/// <b>PURPOSE:             </b> To Create an exception handler based on sending
	/// a notification, but rethrowing the exception.
	/// <br>                     
	/// <br><b>NIS:                 </b> [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>                     
	/// <br><b>DEPENDENCIES:       </b>SpcfExceptionHandler
	/// </summary>
	internal class SpcfNotifyRethrowHandler : SpcfExceptionHandler 
	{
		/// <summary>
		/// This routine will return an instance of a SpcfNotifyRethrowHandler
		/// </summary>
		/// <returns>An instance of the SpcfNotifyRethrowHandler</returns>
		public static SpcfNotifyRethrowHandler CreateInstance() 
		{
			return new SpcfNotifyRethrowHandler();
		}

		/// <summary>
		/// Its only behaviour is the fixed NotifyRethrow action, which makes PerformAction return
		/// true.
		/// </summary>
		protected SpcfNotifyRethrowHandler() : base(SpcfPostHandlingAction.NotifyRethrow) 
		{
		}

		protected override SpcfExceptionRecommendation DoHandleException(Exception exception) 
		{
			// The exception is returned unchanged, and only the action marks it for
			// notify-and-rethrow.
			SpcfParamValidator.CheckIsNotNull(exception, "exception");

			return SpcfExceptionRecommendation.CreateInstance(exception, PostHandlingAction);
		}
	}
}
