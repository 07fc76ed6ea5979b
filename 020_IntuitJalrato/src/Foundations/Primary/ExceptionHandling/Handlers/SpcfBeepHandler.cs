using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;
using Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	/// <b>PURPOSE:             </b> To Create an exception handler based on
	/// a beep emitted from the operating system.
	/// <br>                     
	/// <br><b>NIS:                 </b> [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>                     
	/// <br><b>DEPENDENCIES:       </b>SpcfExceptionHandler
	/// </summary>
	internal abstract class SpcfBeepHandler : SpcfExceptionHandler 
	{ 
		/// <summary>
		/// The default is 100; the setter takes any value without checking range or sign.
		/// </summary>
		private int mDuration = 100;
		protected SpcfBeepHandler()
		{
		}

		/// <summary>
		/// This routine will return an instance of a SpcfBeepHandler
		/// </summary>
		/// <returns>An instance of the SpcfBeepHandler</returns>
		public static SpcfBeepHandler CreateInstance() 
		{
			// Returns the platform-specific subclass, because this base class is abstract.
			return new SpcfBeepHandlerImpl();
		}

		/// 
		/// <property> 
		///    <summary>
		/// Returns the duration of the constant beep to be played.
		///   </summary>
		///
		///   <get>
		/// Returns the duration of the constant beep to be played.
		///   </get>
		///
		///   <set>
		/// Sets the duration of the constant beep to be played.
		///   </set>
		/// </property>
		public virtual int Duration 
		{ 
			get 
			{ 
				return mDuration; 
			} 
			set 
			{ 
				mDuration = value; 
			} 
		}
	}
}
