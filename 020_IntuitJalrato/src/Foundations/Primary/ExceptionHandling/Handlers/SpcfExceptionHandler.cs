using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	/// <b>PURPOSE:             </b> To Create an exception handler base class.
	/// <br>                     
	/// <br><b>NIS:                 </b> [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// </summary>
	internal abstract class SpcfExceptionHandler : ISpcfExceptionHandler 
	{
		/// <summary>
		/// A public field, so callers can also change the filters directly without the null check
		/// in AddFilter.
		/// </summary>
		public SpcfExceptionFilters mFilters = SpcfExceptionFilters.CreateInstance();

		private Exception originalException;

		private SpcfPostHandlingAction mPostHandlingAction = SpcfPostHandlingAction.NoRecommendation;

		protected SpcfExceptionHandler() 
		{
		}

		protected SpcfExceptionHandler(SpcfPostHandlingAction postHandlingAction) 
		{
			// Derived handlers fix their own action through this constructor; the default one
			// leaves NoRecommendation.
			SpcfParamValidator.CheckIsNotNull(postHandlingAction, "postHandlingAction");

			mPostHandlingAction = postHandlingAction;
		}

		/// <summary> Adds a filter to the set of filters
		/// currently associated with this handler.
		/// @param filter An SpcfExceptionFilter to use as an indicator to
		/// handle an SpcfException
		/// </summary>
		public virtual void AddFilter(ISpcfExceptionFilter filter) 
		{
			SpcfParamValidator.CheckIsNotNull(filter, "filter");

			mFilters.Add(filter);
		}

		/// <summary>
		/// This routine will determine if the Exception is to be handled based on the filters
		/// which are present.  If the filters determine that it should handle the Exception,
		/// then the handling routine will be performed.  If not, then a recommendation with no
		/// recommended action will be returned and the handling routine will not be performed.
		/// </summary>
		/// <param name="ex">The Exception to be handled according to this filter</param>
		/// <returns>
		/// the recommendation resulting from handling the exception
		/// </returns>
		public virtual SpcfExceptionRecommendation HandleException(Exception ex) 
		{
			SpcfParamValidator.CheckIsNotNull(ex, "ex");

			// Exceptions the filters reject still get a recommendation, NoRecommendation, so
			// callers never receive null.
			if (mFilters.ShouldHandle(ex)) 
			{
				return DoHandleException(ex);
			} 
			else 
			{
				return SpcfExceptionRecommendation.CreateInstance(ex, SpcfPostHandlingAction.NoRecommendation);
			}
		}

		/// <summary>
		/// Called only after the filters accept the exception.
		/// </summary>
		protected abstract SpcfExceptionRecommendation DoHandleException(Exception ex);

		public virtual ISpcfIterator<ISpcfExceptionFilter> Filters 
		{ 
			get 
			{ 
				return mFilters.Filters; 
			} 
		}

		/// 
		/// <property> 
		///    <summary>
		/// Gets the post handling action to take when this handler handles an exception.  This
		/// is the same as the post handling action in SpcfExceptionRecommendation.
		///   </summary>
		///
		///   <get>
		/// Returns the post handling action to take when this handler handles an exception.
		///   </get>
		///
		///   <set>
		/// Set the post handling action to take when this handler succeeds in handling an exception.
		///   </set>
		/// </property>

		public virtual SpcfPostHandlingAction PostHandlingAction 
		{ 
			get 
			{ 
				return mPostHandlingAction; 
			} 
			set 
			{ 
				SpcfParamValidator.CheckIsNotNull(value, "val");
				mPostHandlingAction = value; 
			} 
		}

		/// <summary>Sets the original exception.</summary>
		/// <remarks>The value must not be null.</remarks>
		/// <returns>
		/// Returns the original exception of this instance.
		/// </returns>
		public virtual Exception OriginalException 
		{ 
			// Only derived handlers can read this, and it stays null until a caller sets it.
			protected get 
			{ 
				return originalException; 
			}
			set 
			{
				SpcfParamValidator.CheckIsNotNull(value, "ex");
				originalException = value; 
			} 
		}
	}
}
