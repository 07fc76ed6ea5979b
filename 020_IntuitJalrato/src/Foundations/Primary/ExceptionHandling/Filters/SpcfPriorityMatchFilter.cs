using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters
{
	/// <summary><b>PURPOSE:             </b> To Create a filter based on an JALRATO Exception's priority
	/// <br>                     
	/// <br><b>NIS:                 </b> [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>                     
	/// <br><b>DEPENDENCIES:       </b>SpcfExceptionFilter, SpcfPriority
	/// </summary>
	internal class SpcfPriorityMatchFilter : SpcfExceptionFilter
	{
		private SpcfPriority mPriority;


		protected SpcfPriorityMatchFilter() 
		{
		}

		public static SpcfPriorityMatchFilter CreateInstance()
		{
			return new SpcfPriorityMatchFilter();
		}

		/// <summary>
		/// This routine will determine if the SpcfException being passed in is matched by the filter.
		/// </summary>
		/// <param name="ex">the Exception against which to test the filter</param>
		/// <returns><code>true</code> if the Exception is matched, <code>false</code> otherwise</returns>
		protected override bool DoIsMatch(Exception ex) 
		{
			SpcfParamValidator.CheckIsNotNull(ex, "ex");

			// An unset priority matches nothing, instead of matching exceptions whose priority is
			// null.
			if (mPriority == null) 
			{
				return false;
			}
			if (!(ex is ISpcfException ))
			{
				return false;
			}			

			ISpcfException spex = (ISpcfException) ex;
			// Compared by reference, so this relies on priorities being shared instances such as
			// SpcfPriority.Error.
			return (spex.Priority == mPriority);
		}

		/// 
		/// <property> 
		///     <summary>
		/// Returns the priority that this filter matches.
		///   </summary>
		///
		///   <get>
		/// Returns the priority that this filter matches.
		///   </get>
		///
		///   <set>
		/// Sets the priority of this filter to the new value.
		///   </set>
		/// </property>

		public virtual SpcfPriority Priority 
		{ 
			get 
			{ 
				return mPriority; 
			} 
			set 
			{ 
				SpcfParamValidator.CheckIsNotNull(value, "val");
				mPriority = value; 
			} 
		}
	}
}
