using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters
{
	/// <summary>
	/// <b>PURPOSE:             </b>To Create a filter based on a substring of the exception message
	/// <br>                     
	/// <br><b>NIS:                 </b> [8/16/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>                     
	/// <br><b>DEPENDENCIES:       </b>SpcfExceptionFilter
	/// </summary>
	internal class SpcfMessageSubstringFilter : SpcfExceptionFilter 
	{
		private String mMessageSubstring;
		private SpcfSubStringFilterSearchOption mSearchIn = SpcfSubStringFilterSearchOption.OuterMost;
		private bool mCaseSensitive = true;

		protected SpcfMessageSubstringFilter() 
		{
		}

		public static SpcfMessageSubstringFilter CreateInstance()
		{
			return new SpcfMessageSubstringFilter();
		}

		/// <summary>
		/// This routine will determine if the SpcfException being passed in is matched by the filter.
		/// </summary>
		/// <param name="ex">the Exception against which to test the filter</param>
		/// <returns><code>true</code> if the Exception is matched, <code>false</code>
		/// otherwise</returns>
		protected override bool DoIsMatch(Exception ex) 
		{
			// A null exception is rejected here rather than treated as a non-match.
			SpcfParamValidator.CheckIsNotNull(ex, "ex");

			//Verify that MessageSubstring has been set before we get started
			if (mMessageSubstring == null) 
			{
				return false;
			}

			Exception currentException = null;
			// OuterMost tests only the exception passed in and ignores its inner chain.
			if (SearchIn.Equals(SpcfSubStringFilterSearchOption.OuterMost)) 
			{
				currentException = ex;
				return IsMatching(currentException);
			} 
			else if (SearchIn.Equals(SpcfSubStringFilterSearchOption.InnerMost))
			{
				currentException = ex;
				// Walks to the deepest InnerException, so only the root cause is tested; with no
				// inner exception the outer one is used.
				while (currentException.InnerException != null) 
				{
					currentException = currentException.InnerException;
				}
				return IsMatching(currentException);
			} 
			else if (SearchIn.Equals(SpcfSubStringFilterSearchOption.All)) 
			{
				// All tests the outer exception first and then each inner one, stopping at the
				// first match.
				currentException = ex;
				while (currentException != null) 
				{
					if (IsMatching(currentException)) 
					{
						return true;
					}
					currentException = currentException.InnerException;
				} 
			}
			// Reached when no link in the chain matches, or when SearchIn holds none of the three
			// known options.
			return false;

		}

		private bool IsMatching(Exception ex) 
		{
			String exMessage = ex.Message;
			// A null or empty message matches only an empty substring; an empty substring also
			// matches every non-empty message, because IndexOf("") returns 0.
			if (exMessage == null || exMessage.Length == 0) 
			{
				//We know at this point that mMessageSubstring is not null
				if (mMessageSubstring == "") 
				{
					return true;
				} 
				else 
				{
					return false;
				}
			}
			String newSubstr = mMessageSubstring;
			// Both sides are lowered with the current culture, so "Access" matches "ACCESS" only
			// when CaseSensitive is false.
			if (!mCaseSensitive)
			{
				exMessage = exMessage.ToLower();
				newSubstr = newSubstr.ToLower();
			}
			return (exMessage.IndexOf(newSubstr)==-1)?false:true;
		}

		/// 
		/// <property> 
		///    <summary>
		/// Returns the message substring.
		///   </summary>
		///
		///   <get>
		/// Returns the message substring
		///   </get>
		///
		///   <set>
		/// Set the message substring to the value provided
		///   </set>
		/// </property>

		public virtual String MessageSubstring 
		{ 
			get 
			{ 
				return mMessageSubstring; 
			} 
			set 
			{ 
				// Null is refused, so a configured substring can never be reset to the
				// unconfigured state.
				SpcfParamValidator.CheckIsNotNull(value, "val");
				mMessageSubstring = value; 
			} 
		}

		/// 
		/// <property> 
		///	   <summary>
		/// Returns the where the 'search' should occur.
		///	  </summary>
		///
		///	  <get>
		/// Returns the where the 'search' should occur.
		///	  </get>
		///
		///	  <set>
		/// Set the object's Search In
		///	  </set>
		/// </property>
		///
		public virtual SpcfSubStringFilterSearchOption SearchIn
		{ 
			get 
			{ 
				return mSearchIn; 
			} 
			set
			{
				SpcfParamValidator.CheckIsNotNull(value, "val");
				mSearchIn = value; 
			} 
		}


		/// <property> 
		///	  <summary>Returns whether the search is case sensitive
		///	  </summary>
		///	  <get>
		/// Returns whether the message comparison is case sensitive.
		///	  </get>
		///	  <set>
		/// Set whether the message comparison is case sensitive
		///	  </set>
		/// </property>
		public virtual bool CaseSensitive
		{ 
			get 
			{ 
				return mCaseSensitive; 
			} 
			set 
			{ 
				mCaseSensitive = value; 
			} 
		}
	}
}
