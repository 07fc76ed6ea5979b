using System;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Handlers
{
	/// <summary>A recommendation whose new exception is thrown as it is.</summary>
	internal class SpcfExceptionRecommendationImpl : SpcfExceptionRecommendation
	{
		public override void ThrowNewException()
		{
			throw HandledException;
		}
	}
}
