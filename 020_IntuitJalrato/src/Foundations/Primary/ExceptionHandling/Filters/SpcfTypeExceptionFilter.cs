using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters
{
	/// <summary><b>PURPOSE:             </b> To Create a filter based on the type of an exception.
	/// <br>                     
	/// <br><b>NIS:                 </b> [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>                     
	/// <br><b>DEPENDENCIES:       </b>SpcfExceptionFilter
	/// </summary>
	internal class SpcfTypeExceptionFilter : SpcfExceptionFilter 
	{


		private SpcfArrayList < SpcfClass > mTargetedTypes = SpcfFactory.Instance.CreateArrayList<SpcfClass>();

		protected SpcfTypeExceptionFilter() 
		{
		}

		public static SpcfTypeExceptionFilter CreateInstance()
		{
			return new SpcfTypeExceptionFilter();
		}

		/// <summary>
		/// This routine will determine if the SpcfException being passed in is matched by the filter.
		/// </summary>
		/// <param name="ex">the Exception against which to test the filter</param>
		/// <returns><code>true</code> if the Exception is matched, <code>false</code> otherwise</returns>
		protected override bool DoIsMatch(Exception ex) 
		{
			SpcfParamValidator.CheckIsNotNull(ex, "ex");

			// The runtime type of the exception is used, so a subclass matches a targeted base
			// type.
			SpcfClass currentClass = SpcfFactory.Instance.CreateClassFromInstance(ex);

			ISpcfIterator<SpcfClass> iter = mTargetedTypes.Iterator;
			while (iter.HasNext()) 
			{
				SpcfClass targetedClass = iter.Next();
				// Returns true for the first targeted type that is the exception's type or one of
				// its bases; an empty list matches nothing.
				if (targetedClass.IsAssignableFrom(currentClass)) 
				{
					return true;
				}
			}
			return false;
		}

		/// <summary> A routine to add another targeted type for filter criteria.  
		/// 
		/// @param targetedType    a new typ to add
		/// @throws SpcfArgumentOutOfRangeException if targetedType is not assignable to System.Exception
		/// </summary>
		public virtual void AddTargetedType(SpcfClass targetedType) 
		{
			SpcfParamValidator.CheckIsNotNull(targetedType, "targetedType");

			// A plain Exception instance supplies the base type, and any type not derived from it
			// is rejected before it is stored.
			SpcfClass ex = SpcfFactory.Instance.CreateClassFromInstance(new Exception());
			if (!ex.IsAssignableFrom(targetedType)) 
			{
				throw new SpcfArgumentOutOfRangeException("targetedType", targetedType.FullName);
			}

			mTargetedTypes.Add(targetedType);
		}
	}
}
