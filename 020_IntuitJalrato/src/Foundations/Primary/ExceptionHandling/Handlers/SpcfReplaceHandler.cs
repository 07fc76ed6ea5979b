using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	/// <b>PURPOSE:             </b> To Create a exception handler base class for replacing
	/// an exception with another.
	/// <br>
	/// <br><b>NIS:                 </b>
	/// [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>
	/// <br><b>DEPENDENCIES:       </b>SpcfExceptionHandler
	/// </summary>
	internal class SpcfReplaceHandler : SpcfExceptionHandler 
	{
		private SpcfClass mReplaceType;
		private String mReplaceMessage;

		protected SpcfReplaceHandler() 
		{
		}

		/// <summary>
		/// This routine will return an instance of a SpcfReplaceHandler
		/// </summary>
		/// <returns>An instance of the SpcfReplaceHandler</returns>
		public static SpcfReplaceHandler CreateInstance() 
		{
			return new SpcfReplaceHandler();
		}

		protected override SpcfExceptionRecommendation DoHandleException(Exception exception) 
		{
			try 
			{
				SpcfParamValidator.CheckIsNotNull(exception, "exception");

				// ReplaceType must have a public constructor that takes a single string, and
				// ReplaceMessage may be null.
				Exception ex = (Exception) ReplaceType.CreateInstanceOfEncapsulatedClass(new Object[] { ReplaceMessage }, new Type[] { typeof(String) });

				// The original exception is dropped, and the recommendation carries only the new
				// one.
				return SpcfExceptionRecommendation.CreateInstance(ex, SpcfPostHandlingAction.ThrowNewException);
			} 
			catch (Exception ex) 
			{
				// A missing ReplaceType or constructor, or any construction error, is rethrown
				// wrapped in SpcfReplaceFailedException.
				throw new SpcfReplaceFailedException(ex);
			}
		}

		/// 
		/// <property> 
		///    <summary>
		/// Returns the type of exception to replace.
		///   </summary>
		///
		///   <get>
		/// Returns the type of exception to replace
		///   </get>
		///
		///   <set>
		/// Set the type of exception to replace to the given value.
		///   </set>
		/// </property>

		public virtual SpcfClass ReplaceType 
		{ 
			get 
			{ 
				return mReplaceType; 
			} 
			set 
			{
				SpcfParamValidator.CheckIsNotNull(value, "val");
				// Only types derived from Exception are accepted, so the cast in DoHandleException
				// holds.
				SpcfClass ex = SpcfFactory.Instance.CreateClassFromInstance(new Exception());
				if (!ex.IsAssignableFrom(value)) 
				{
					throw new SpcfArgumentOutOfRangeException("val", value.FullName);
				}

				mReplaceType = value; 
			} 
		}

		/// 
		/// <property> 
		///    <summary>
		/// Returns the message with which the substituted exception should be created.
		///   </summary>
		///
		///   <get>
		/// Returns the message with which the substituted exception should be created.
		///   </get>
		///
		///   <set>
		/// Set the new replacement message.
		///   </set>
		/// </property>

		public virtual String ReplaceMessage 
		{ 
			get 
			{ 
				return mReplaceMessage; 
			} 
			set 
			{ 
				mReplaceMessage = value; 
			} 
		}
	}
}
