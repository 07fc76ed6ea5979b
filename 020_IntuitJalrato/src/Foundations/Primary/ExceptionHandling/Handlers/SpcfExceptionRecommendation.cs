using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;
using Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Handlers;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	/// <b>PURPOSE:             </b> To represent a Recommendation for handling exceptions based on 
	/// the post-handling action.  This contains a routine to determine what the priority will represent 
	/// and a routine that will throw a new exception.  The routine that will throw the new exception
	/// is left blank and needs to be implemented by the client API.  An implementation of this class can be
	/// provided by using the Factory method provided.
	/// <br>                     
	/// <br><b>NIS:                 </b> [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>                     
	/// <br><b>DEPENDENCIES:       </b>Exception
	/// </summary>
	internal abstract class SpcfExceptionRecommendation 
	{
		

		internal SpcfPostHandlingAction mPostHandlingAction;
		private Exception mHandledException;

		protected SpcfExceptionRecommendation() 
		{
		}

		/// <summary>
		/// A null handled exception is allowed; only the action must be non-null.
		/// </summary>
		protected virtual void Initialize(Exception handledException, SpcfPostHandlingAction postHandlingAction) 
		{
			SpcfParamValidator.CheckIsNotNull(postHandlingAction, "postHandlingAction");

			mHandledException = handledException;
			mPostHandlingAction = postHandlingAction;
		}

		/// <summary>
		/// This routine will return an instance of an SpcfExceptionRecommendation
		/// </summary>
		/// <param name="handledException">the exception that was handled resulting in an exception recommendation</param>
		/// <param name="postHandlingAction">indicates what action to perform by way of the client code of the SpcfExceptionHanlers.</param>
		/// <returns>An instance of the SpcfExceptionRecommendation</returns>
		public static SpcfExceptionRecommendation CreateInstance(Exception handledException, SpcfPostHandlingAction postHandlingAction) 
		{
			SpcfParamValidator.CheckIsNotNull(postHandlingAction, "postHandlingAction");

			// Construction goes through the concrete subclass, which supplies ThrowNewException.
			SpcfExceptionRecommendation recommendation = new SpcfExceptionRecommendationImpl();
			recommendation.Initialize(handledException, postHandlingAction);
			return recommendation;
		}

		public virtual void Update(SpcfExceptionRecommendation newRecommendation) 
		{
			SpcfParamValidator.CheckIsNotNull(newRecommendation, "newRecommendation");

			// The newer exception always replaces the stored one, while the action is merged by
			// precedence and not overwritten.
			HandledException = newRecommendation.HandledException;
			// For example, merging NotifyRethrow into a stored Suppress keeps Suppress.
			PostHandlingAction = SpcfPostHandlingAction.DeterminePriorityPrecedence(newRecommendation.PostHandlingAction, mPostHandlingAction);
		}

		/// <summary>
		/// Performs the action indicated by the recommendation and
		/// the handling, or nothing if the post handling action requires that
		/// nothing should be done.
		/// </summary>
		/// <returns><code>true</code> if the caller should rethrow the exception,
		/// <code>false</code> if the caller should swallow the exception</returns>
		/// <exception cref="SpcfArgumentOutOfRangeException"/>
		public virtual bool PerformAction() 
		{
			// Suppress and NotifySwallow return false, which means swallow; the other known
			// actions return true, which means rethrow.
			SpcfPostHandlingAction action = PostHandlingAction;
			if (action.Equals(SpcfPostHandlingAction.Suppress))
			{
				return false;
			} 
			else if (action.Equals(SpcfPostHandlingAction.NotifySwallow))
			{
				return false;
			} 
			else if (action.Equals(SpcfPostHandlingAction.ThrowNewException))
			{
				// ThrowNewException is expected to throw, so the true below is reached only if it
				// returns normally.
				ThrowNewException();
				return true;
			} 
			else if (action.Equals(SpcfPostHandlingAction.NotifyRethrow))
			{
				return true;
			} 
			else if (action.Equals(SpcfPostHandlingAction.NoRecommendation))
			{
				return true;
			} 
			else 
			{
				//This should never happen!
				//It indicates a coding error on our part.
				throw new SpcfArgumentOutOfRangeException("PostHandlingAction", action.ToString());
			}
		}

		/// <summary>
		/// This routine throws a new, exception, based on the wrapping or replacement semantics of the calling service.
		/// </summary>
		public abstract void ThrowNewException();

		/// 
		/// <property> 
		///    <summary>
		/// Returns a the post handling action for this recommendation.
		///   </summary>
		///
		///   <get>
		/// Returns a the post handling action for this recommendation.
		///   </get>
		///
		///   <set>
		/// Sets the post handling action for this recommendation.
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

		/// 
		/// <property> 
		///    <summary>
		/// Returns the handled exception of this recommendation.
		///   </summary>
		///
		///   <get>
		/// Returns the handled exception.
		///   </get>
		///
		///   <set>
		/// Sets the handled exception.
		///   </set>
		/// </property>

		public virtual Exception HandledException 
		{ 
			get 
			{
				return mHandledException; 
			} 
			set 
			{
				mHandledException = value; 
			} 
		}
	}
}
