using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters
{
	/// <summary><b>JalratoException:     </b> A Filter that filters on an JALRATO Exception's ModuleId
	/// <br>                     
	/// <br><b>NIS:                 </b> [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// </summary>
	internal class SpcfModuleIdFilter : SpcfExceptionFilter 
	{
		/// <summary>
		/// Stores the target ModuleIds for which this filter should filter.
		/// </summary>
		private SpcfArrayList < int > mTargetedValues = SpcfFactory.Instance.CreateArrayList<int>();

		/// <summary>
		/// Protected default constructor to ensure that the class cannot be instantiated publicly.
		/// </summary>
		protected SpcfModuleIdFilter() 
		{
		}

		/// <summary>
		/// Gets a [mutable] <b>SpcfModuleIdFilter</b> instance.
		/// </summary>
		/// <returns>
		/// mutable <b>SpcfModuleIdFilter</b> instance.
		/// </returns>
		public static SpcfModuleIdFilter CreateInstance()
		{
			return new SpcfModuleIdFilter();
		}

		/// <summary>
		/// This routine will determine if the SpcfException being passed in is matched by 
		/// the filter.
		/// </summary>
		/// <param name="ex">the Exception against which to test the filter</param>
		/// <returns>
		/// <code>true</code> if the Exception is matched, <code>false</code> otherwise
		/// </returns>
		protected override bool DoIsMatch(Exception ex) 
		{
			SpcfParamValidator.CheckIsNotNull(ex, "ex");

			// Only framework exceptions carry a ModuleId; plain exceptions never match.
			if (ex is ISpcfException) 
			{
				ISpcfException spex = (ISpcfException) ex;
				return HasModuleId(spex.ModuleId);
			}
			return false;
		}

		/// <summary>
		/// This routine will add a module id to the list of module ids this filter uses for matching.
		/// </summary>
		/// <param name="val">The module Id to add to the list of filterable module ids.</param>
		public virtual void AddModuleId(int val) 
		{
			// Duplicates are kept and do no harm; they only lengthen the linear search.
			mTargetedValues.Add(val);
		}

		/// <summary>
		/// This routine will determine if this filter has the given module id among its filterable values.
		/// </summary>
		/// <param name="val">The module Id to search for in the filter.</param>
		/// <returns><code>true</code> if the value is included in this filter, <code>false</code> otherwise.</returns>
		public virtual bool HasModuleId(int val) 
		{
			// Linear scan; a filter with no ids added matches nothing.
			bool found = false;
			ISpcfIterator<int> iter = mTargetedValues.Iterator;
			while (iter.HasNext()) 
			{
				if (iter.Next().Equals(val)) 
				{
					found = true;
					break;
				}
			}
			return found;
		}
	}
}
