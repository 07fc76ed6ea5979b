using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters
{
	///
	/// A Filter that matches an JALRATOException based on a priority range
	///
	/// @since Jalrato Foundations 1.1
	///
	/// @see SpcfExceptionFilter
	///
	internal class SpcfPriorityRangeFilter : SpcfExceptionFilter 
	{
		/// <summary>
		/// The defaults span the whole range, so an unconfigured filter matches every framework
		/// exception that has a priority.
		/// </summary>
		private SpcfPriority mPriorityMax = SpcfPriority.MaxValue;
		private SpcfPriority mPriorityMin = SpcfPriority.MinValue;
		

		protected SpcfPriorityRangeFilter() 
		{
		}

		public static SpcfPriorityRangeFilter CreateInstance()
		{
			return new SpcfPriorityRangeFilter();
		}

		protected override bool DoIsMatch(Exception ex) 
		{
			SpcfParamValidator.CheckIsNotNull(ex, "ex");

			if (!(ex is ISpcfException ))
			{
				return false;
			}			

			ISpcfException spex = (ISpcfException) ex;
			// A null priority cannot be compared, so it is treated as out of range.
			if (spex.Priority == null) 
			{
				return false;
			}

			// Both bounds are inclusive; for example, with Min and Max both Warn only Warn
			// matches. If Min is above Max nothing matches.
			bool lowerBoundPassed = (spex.Priority.CompareTo(mPriorityMin) >= 0);
			bool upperBoundPassed = (spex.Priority.CompareTo(mPriorityMax) <= 0);
			return (lowerBoundPassed)?upperBoundPassed:false;
		}


		/// 
		/// <property> 
		///    <summary>
		/// Returns the priority max.
		///   </summary>
		///
		///   <get>
		/// Returns the priority max.
		///   </get>
		///
		///   <set>
		/// Set the priorityMax to the given priority.
		///   </set>
		/// </property>

		public virtual SpcfPriority PriorityMax 
		{ 
			get 
			{ 
				return mPriorityMax; 
			} 
			set 
			{ 
				SpcfParamValidator.CheckIsNotNull(value, "val");
				mPriorityMax = value; 
			} 
		}

		/// 
		/// <property> 
		///    <summary>
		/// Returns the priority min.
		///   </summary>
		///
		///   <get>
		/// Returns the priority min.
		///   </get>
		///
		///   <set>
		/// Sets the priority value to the one passed in.
		///   </set>
		/// </property>

		public virtual SpcfPriority PriorityMin 
		{ 
			get 
			{ 
				return mPriorityMin; 
			} 
			set 
			{
				SpcfParamValidator.CheckIsNotNull(value, "val");
				mPriorityMin = value; 
			} 
		}
	}
}
