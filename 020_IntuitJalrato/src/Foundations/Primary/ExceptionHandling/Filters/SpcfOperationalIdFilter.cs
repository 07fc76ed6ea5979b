using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters
{
	/// <summary> <b>PURPOSE:             </b> To Create a filter based on an JALRATO Exception's OperationalId
	/// <br>                     
	/// <br><b>NIS:                 </b> [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>                     
	/// <br><b>DEPENDENCIES:       </b>SpcfExceptionFilter
	/// </summary>
	internal class SpcfOperationalIdFilter : SpcfExceptionFilter 
	{
		/// <summary>
		/// Stores the target OperationalIds for which this filter should filter.
		/// </summary>
		private SpcfArrayList < String > mTargetedValues = SpcfFactory.Instance.CreateArrayList<String>();


		/// <summary>
		/// Protected default constructor to ensure that the class cannot be instantiated publicly.
		/// </summary>
		protected SpcfOperationalIdFilter() 
		{
		}

		/// <summary>
		/// Gets a [mutable] <b>SpcfOperationalIdFilter</b> instance.
		/// </summary>
		/// <returns>
		/// mutable <b>SpcfOperationalIdFilter</b> instance.
		/// </returns>
		public static SpcfOperationalIdFilter CreateInstance()
		{
			return new SpcfOperationalIdFilter();
		}

		/// <summary>
		/// This routine will determine if the SpcfException being passed in is matched by the filter.
		/// </summary>
		/// <param name="ex">the Exception against which to test the filter</param>
		/// <returns><code>true</code> if the Exception is matched, <code>false</code>otherwise</returns>
		protected override bool DoIsMatch(Exception ex) 
		{
			SpcfParamValidator.CheckIsNotNull(ex, "ex");

			// Only framework exceptions carry an OperationalId; plain exceptions never match.
			if (ex is ISpcfException) 
			{
				ISpcfException spex = (ISpcfException) ex;
				return HasOperationalId(spex.OperationalId);
			}
			return false;
		}

		/// <summary>
		/// This routine will add an operational id to the list of operational ids this filter uses for matching.
		/// </summary>
		/// <param name="val">The value to add to the list of filterable operational ids.</param>
		public virtual void AddOperationalId(String val) 
		{
			// Nulls are refused here so that Equals below is never called on a null element.
			SpcfParamValidator.CheckIsNotNull(val, "val");
			mTargetedValues.Add(val);
		}

		/// <summary>
		/// This routine will determine if this filter has the given operational id among its filterable values.
		/// </summary>
		/// <param name="val">The value to search for in the filter.</param>
		/// <returns><code>true</code> if the value is included in this filter, <code>false</code> otherwise.</returns>
		public virtual bool HasOperationalId( String val ) 
		{
			// Comparison is ordinal and case sensitive; a null argument finds nothing, and an
			// empty list matches nothing.
			bool found = false;
			ISpcfIterator<String> iter = mTargetedValues.Iterator;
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
