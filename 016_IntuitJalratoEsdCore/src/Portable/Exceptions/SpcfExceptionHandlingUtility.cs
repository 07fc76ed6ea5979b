/*
 * Reports whether an exception manager already holds a policy with the given name, by walking its
 * policy iterator until a match or the end.
 */
using System;

using Intuit.Jalrato.Foundations.Primary.ExceptionHandling;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies;

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
	internal class SpcfExceptionHandlingUtility
	{
		public static bool PolicyExists (string policyNameToFind, SpcfExceptionManager manager)
		{
			var policyIter = manager.PolicyIterator;

			while (policyIter.HasNext ())
			{
				ISpcfPolicy curPolicy = policyIter.Next ();

				if (curPolicy.PolicyName.Equals (policyNameToFind))
				{
					return true;
				}
			}

			// Also the result when the manager holds no policies.
			return false;
		}
	}
}
