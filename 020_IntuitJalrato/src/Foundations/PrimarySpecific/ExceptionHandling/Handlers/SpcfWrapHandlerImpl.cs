using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Handlers
{
	/// <summary>
	/// Wraps the handled exception in a new WrapType exception, built through its
	/// (string message, Exception inner) constructor, and recommends throwing it.
	/// </summary>
	internal class SpcfWrapHandlerImpl : SpcfWrapHandler
	{
		protected override SpcfExceptionRecommendation DoHandleException(Exception exception)
		{
			try
			{
				SpcfParamValidator.CheckIsNotNull(exception, "exception");
				Exception ex = (Exception) WrapType.CreateInstanceOfEncapsulatedClass(new Object[] { WrapMessage, exception }, new Type[] { typeof(String), typeof(Exception) });
				return SpcfExceptionRecommendation.CreateInstance(ex, SpcfPostHandlingAction.ThrowNewException);
			}
			catch (Exception ex)
			{
				throw new SpcfWrapFailedException(ex);
			}
		}
	}
}
