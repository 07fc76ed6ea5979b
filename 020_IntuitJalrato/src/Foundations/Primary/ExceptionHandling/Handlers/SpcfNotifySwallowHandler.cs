using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	///     <b>PURPOSE:</b>
	///     To Create an exception handler based on sending
	/// a notification, but swallowing the exception.
	/// <br>
	/// <br>
	///     <b>NIS: </b>
	///     [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>
	/// <br>
	///     <b>DEPENDENCIES:</b>
	///     SpcfExceptionHandler
	/// </summary>
	internal class SpcfNotifySwallowHandler : SpcfExceptionHandler 
	{
		/// <summary>
		/// This routine will return an instance of a SpcfNotifySwallowHandler
		/// </summary>
		/// <returns>An instance of the SpcfNotifySwallowHandler</returns>
		public static SpcfNotifySwallowHandler CreateInstance() 
		{
			return new SpcfNotifySwallowHandler();
		}

		/// <summary>
		/// Its only behaviour is the fixed NotifySwallow action, which makes PerformAction return
		/// false.
		/// </summary>
		protected SpcfNotifySwallowHandler() : base(SpcfPostHandlingAction.NotifySwallow) 
		{
		}

		protected override SpcfExceptionRecommendation DoHandleException(Exception exception) 
		{
			// The exception is returned unchanged, and only the action marks it for
			// notify-and-swallow.
			SpcfParamValidator.CheckIsNotNull(exception, "exception");

			return SpcfExceptionRecommendation.CreateInstance(exception, PostHandlingAction);
		}
	}
}
