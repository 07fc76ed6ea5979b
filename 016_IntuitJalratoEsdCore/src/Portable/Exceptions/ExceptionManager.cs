/*
 * Routes exceptions to an SpcfExceptionManager under one policy name that is fixed when the
 * instance is built. Both constructors call SpcfExceptionHandlingInitializer.Initialize before
 * creating the manager. The string path falls back to the default policy name when the named
 * policy is absent. The policy path registers the given policy if it is missing. HandleException
 * reaches DoHandleException by reflection, passing the exception and the stored name.
 */
using System;
using System.Reflection;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies;

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
  public class ExceptionManager
  {
    private SpcfExceptionManager mManager = null;
    private string mPolicyNameBeingUsed = null;

    public virtual string PolicyNameBeingUsed
    {
      get { return mPolicyNameBeingUsed; }
    }

    public static ExceptionManager GetInstance(string policyName)
    {
      return new ExceptionManager(policyName);
    }

    internal static ExceptionManager GetInstance(SpcfPolicy defaultPolicy)
    {
      return new ExceptionManager(defaultPolicy);
    }

    protected ExceptionManager(string policyName)
    {
      SpcfParamValidator.CheckIsNotNullOrEmptyString(policyName, "policyName");

      // Make sure that the Portable Foundations Components are configured properly to this application.
      SpcfExceptionHandlingInitializer.Initialize();

      mManager = SpcfExceptionHandlingInitializer.CreateInstance();
      // An unknown name is not an error: the default policy name is stored instead.
      if (SpcfExceptionHandlingUtility.PolicyExists(policyName, mManager) == true) {
        mPolicyNameBeingUsed = policyName;
      }
      else {
        mPolicyNameBeingUsed = SpcfExceptionHandlingInitializer.DefaultPolicyName;
      }
    }

    internal ExceptionManager(SpcfPolicy policy)
    {
      SpcfParamValidator.CheckIsNotNull(policy, "policy");

      // Make sure that the Portable Foundations Components are configured properly to this application.
      SpcfExceptionHandlingInitializer.Initialize();

      mManager = SpcfExceptionManager.CreateInstance();
      // The policy is added only when no policy of that name exists, so an already registered
      // policy with the same name is the one used.
      if (SpcfExceptionHandlingUtility.PolicyExists(policy.PolicyName, mManager) == false) {
        mManager.AddPolicy(policy);
      }

      mPolicyNameBeingUsed = policy.PolicyName;
    }

    public virtual bool HandleException(Exception ex)
    {
      if (ex == null) {
        // A null exception returns true without reaching the manager.
        return true;
      }

      try {
        object[] runtimeParams = new object[] {ex, mPolicyNameBeingUsed};
        Type[] runtimeParamsTypes = new Type[] {typeof(Exception), typeof(string)};
        BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        Type managerType = typeof(SpcfExceptionManager);
        // The lookup needs an exact (Exception, string) signature; if none is found, the throw
        // below is caught by this method's own catch.
        MethodInfo mi = managerType.GetMethod("DoHandleException", bindingFlags, null, runtimeParamsTypes, null);
        if (mi == null) {
          throw new SpcfArgumentOutOfRangeException("methodName", "DoHandleException");
        }

        return (bool) mi.Invoke(mManager, runtimeParams);
      }
      catch (Exception e) {
        // Lookup or invocation failures, including exceptions from the handler that Invoke wraps,
        // are printed and reported as true.
        Console.WriteLine(e.Message);
        return true;
      }
    }

    public virtual void HandleAndSwallowException(Exception ex)
    {
      if (ex == null) {
        return;
      }

      try {
        // The returned bool is ignored.
        HandleException(ex);
      }
      catch (Exception x) {
        Console.Error.WriteLine(x.ToString());
      }
    }
  }
}
