using System;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	///     <b>PURPOSE:</b>
	///     To represent the action to take after an exception has been handled.
	/// <br>
	/// <br>
	///     <b>NIS:</b>
	///     [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>
	/// <br>
	///     <b>DEPENDENCIES:</b>
	///     string
	/// </summary>
	internal class SpcfPostHandlingAction 
	{
		private int mId;

		private SpcfPostHandlingAction(int id) 
		{ 
			Id = id; 
		}

		/// <summary>
		/// Instances are compared by reference, so only these five shared values should be used.
		/// </summary>
		public static readonly SpcfPostHandlingAction Suppress = new SpcfPostHandlingAction(1);
		public static readonly SpcfPostHandlingAction ThrowNewException = new SpcfPostHandlingAction(2);
		public static readonly SpcfPostHandlingAction NotifySwallow = new SpcfPostHandlingAction(3);
		public static readonly SpcfPostHandlingAction NotifyRethrow = new SpcfPostHandlingAction(4);
		public static readonly SpcfPostHandlingAction NoRecommendation = new SpcfPostHandlingAction(5);

		public override String ToString()
		{
			return mId.ToString();
		}

		/// <summary>
		/// Gets the post action based on a string input.
		/// </summary>
		/// <param name="source">
		/// </param>
		/// <returns>
		/// </returns>
		public static SpcfPostHandlingAction Parse(String source) 
		{
			// Unknown or null text returns null instead of throwing, so callers must check the
			// result.
			if (source == null) 
			{
				return null;
			}

			// Matching ignores case, so "Suppress" and "SUPPRESS" both parse.
			if (source.ToLower().Equals("notifyrethrow")) 
			{
				return NotifyRethrow;
			} 
			else if (source.ToLower().Equals("suppress")) 
			{
				return Suppress;
			} 
			else if (source.ToLower().Equals("thrownewexception")) 
			{
				return ThrowNewException;
			} 
			else if (source.ToLower().Equals("notifyswallow")) 
			{
				return NotifySwallow;
			} 
			else if (source.ToLower().Equals("norecommendation")) 
			{
				return NoRecommendation;
			}

			return null;
		}

		/// <summary>
		/// The routine will determine what the priority of this should be and return 
		/// that.  Priority is based on these statements:
		///
		///
		/// SUPPRESS is the highest priority since it is the most destructive to the information that exists.
		/// NOTIFY_SWALLOW is next as it will swallow the exception.
		/// THROW_NEW_EXCEPTION is next since it will have a change in the exception handling.
		/// NOTIFY_RETHROW is next since it will only notify and rethrow the exception.
		/// NO_RECOMMENDATION is lowest priority since it is essentially doing nothing.
		/// </summary>
		public static SpcfPostHandlingAction DeterminePriorityPrecedence(SpcfPostHandlingAction proposedAction, SpcfPostHandlingAction currentAction) 
		{
			// The checks run from most to least destructive, so the result does not depend on
			// argument order; for example, Suppress with anything gives Suppress.
			if (proposedAction == Suppress || currentAction == Suppress) 
			{
				return Suppress;
			} 
			else if (proposedAction == NotifySwallow || currentAction == NotifySwallow) 
			{
				return NotifySwallow;
			}
			else if (proposedAction == ThrowNewException || currentAction == ThrowNewException) 
			{
				return ThrowNewException;
			} 
			else if (proposedAction == NotifyRethrow || currentAction == NotifyRethrow) 
			{
				return NotifyRethrow;
			}

			return NoRecommendation;
		}

		public virtual int Id 
		{ 
			get 
			{ 
				return mId; 
			} 
			// The setter is public, so Id can be changed on a shared instance, which also changes
			// ToString.
			set 
			{ 
				mId = value; 
			} 
		}
	}
}
