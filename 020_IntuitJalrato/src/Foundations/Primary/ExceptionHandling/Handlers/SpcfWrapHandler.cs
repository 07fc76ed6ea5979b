using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;
using Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	///     <b>PURPOSE:</b>
	///     To Create an exception handler based on wrapping the exception.
	/// <br>
	/// <br>
	///     <b>NIS:</b>
	///     [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>
	/// <br>
	///     <b>DEPENDENCIES:</b>
	///     SpcfExceptionHandler
	/// </summary>
	/// <version>
	///     Foundations v 1.1
	/// </version>
	/// <versionChanges>
	///      Foundations v 1.1 - original creation
	/// </versionChanges>
	internal abstract class SpcfWrapHandler : SpcfExceptionHandler 
	{
		private SpcfClass mWrapType;
		private String mWrapMessage;

		protected SpcfWrapHandler() 
		{
			new System.Exception();
		}

		/// <summary>
		/// This routine will return an instance of a SpcfWrapHandler
		/// </summary>
		/// <returns>An instance of the SpcfWrapHandler</returns>
		public static SpcfWrapHandler CreateInstance() 
		{
			// Returns the platform-specific subclass, because this base class is abstract.
			return new SpcfWrapHandlerImpl();
		}

		/// 
		/// <property> 
		///    <summary>
		/// Returns the type of exception to wrap the exception with.
		///   </summary>
		///
		///   <get>
		/// Returns the type of exception to wrap the exception with.
		///   </get>
		///
		///   <set>
		/// Set the type of exception to wrap the exception with.
		///   </set>
		/// </property>

		public virtual SpcfClass WrapType 
		{ 
			get 
			{
				return mWrapType; 
			} 
			set 
			{
				SpcfParamValidator.CheckIsNotNull(value, "val");
				// Only types derived from Exception are accepted as the wrapping type.
				SpcfClass ex = SpcfFactory.Instance.CreateClassFromInstance(new Exception());
				if (!ex.IsAssignableFrom(value)) 
				{
					throw new SpcfArgumentOutOfRangeException("val", value.FullName);
				}

				mWrapType = value; 
			} 
		}

		/// 
		/// <property> 
		///    <summary>
		/// Returns the message with the wrapping exception will be created.
		///   </summary>
		///
		///   <get>
		/// Returns the message for the exception to be created.
		///   </get>
		///
		///   <set>
		/// Sets the message for the exception to be wrapped with.
		///   </set>
		/// </property>

		public virtual String WrapMessage 
		{ 
			get 
			{ 
				return mWrapMessage; 
			} 
			set 
			{
				// Null is allowed; no check is made here.
				mWrapMessage = value; 
			} 
		}
	}
}
