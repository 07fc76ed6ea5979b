using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Config;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies;
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling
{
    /// <summary>
    /// Manager class proving various services relating to the exception
    /// handling subcomponent.
    /// </summary>
internal class SpcfExceptionManager
    {
        #region Public Members
        /// <summary>
        /// Identifies the module in the registry
        /// </summary>
        public static string ModuleId
        {
            get { return sModuleId; }
        }

        /// <summary>
        /// Identifies the string holding the platform specific portion of the
        /// Config Module
        /// </summary>
        public static string PlatformSpecificConfigStr
        {
            get { return sPlatformSpecificConfigStr; }
        }
        /// <summary>
        /// If used in conjunction with configured standard, 
        /// the Config property should be used to explicitly pass
        /// in the ConfigurationManager. The one xml set is used for all
        /// configurations.
        /// </summary>
        /// <remarks>
        /// For simple configuration where the configuration of the exception
        /// handling module lives in the same xml file as the configuration of the 
        /// config module, the ConfigurationManager static config property is set.
        /// </remarks>
            public static ISpcfImmutableConfiguration Configuration
            {
                get
                {
                    lock(sLockObject)
                    {
                        return sSpcfConfiguration;
                    }
                }
                set 
                {

                    lock(sLockObject)
                    {
                        sSpcfConfiguration = value;
                    }
                }
            }

     
        /// <summary>
        /// The SpcfConfigurationManager for which this instance can obtain
        /// its data. This method sets Configuration and should not
        /// be used in combination with other static assignment
        /// </summary>
        public static SpcfConfigurationManager ConfigurationViaManager
        {
            set
                {

                    lock(sLockObject)
                    {
                        // A null manager throws here while the lock is held, and Configuration is
                        // left unchanged.
                        sSpcfConfiguration = value.GetConfiguration(SpcfExceptionManager.ModuleId);
                    }
                }
        }

      /// <summary>
      /// A configuration xml document passed specifically for this module.
      /// If this is used, then Configuration must be null.
      /// </summary>
      /// <remarks>
      /// If ExceptionManager and ConfigurationManager have to be configured from
      /// the same XML file, you could set this property instead of Configuration. WHen Configuration
      /// is supplied, this string is ignored.
      /// </remarks>
        public static string ConfigurationXml
        {
          get 
          {
            lock(sLockObject)
            {
              return sConfigurationXml;
            }
          }
          set
          {
            lock(sLockObject)
            {
              sConfigurationXml = value;
            }
          }
        }
       
        internal static string sConfigurationXml = null;
        
        /// <summary>
        /// The ExceptionFormatter property is used to get the exception formatter
        /// that the ExceptionManager provides or set the formatter that the ExceptionManager
        /// is to use.
        /// </summary>
        /// <remarks>
        /// When the formatter is obtained the default behavior is to not create an 
        /// exception manager if none currently exists.
        /// </remarks>
        public virtual ISpcfExceptionFormatter ExceptionFormatter
        {
            // Reads are made under the shared static lock, so every manager instance serializes on
            // the same object.
            get { lock(sLockObject)
                      return mExceptionFormatter; }
            set 
            {
                // The check runs before the lock is taken, so a rejected value never blocks other
                // threads.
                SpcfParamValidator.CheckIsNotNull(value, "val");
                lock(sLockObject)
                  mExceptionFormatter = value; 
            }
        }

        /// <summary>
        /// Provides access to the iterator within the exception
        /// manager.
        /// </summary>
        public virtual ISpcfIterator<ISpcfPolicy> PolicyIterator
        {
            get { lock(sLockObject)
                    return mPolicies.Iterator; }
        }

        /// <summary>
        /// Provides access to the iterator within the exception
        /// manager.
        /// </summary>
        public virtual ISpcfIterator<SpcfPolicyMapping> PolicyMappingIterator
        {
            get { lock(sLockObject)
                    return mPolicyMappings.PolicyMappings; }
        }

        /// <summary>
        /// Sets the sole instance of the manager
        /// </summary>
        public static SpcfExceptionManager Instance
        {
            set
            {
                lock(sLockObject)
                {
                    sInstance = value;
                }
            }
        }

        /// <summary>
        /// Determines whether internal exceptions are rethrown
        /// </summary>
        public static bool ThrowInternalExceptions
        {
            set { SpcfInternalExceptionManager.ThrowInternalExceptions = value; }
        }

        /// <summary>
        /// Determines whether configuration is aborted when an error occurs
        /// </summary>
        public static bool AbortConfigurationOnError
        {
            set { SpcfInternalExceptionManager.AbortConfigurationOnError = value; }
        }

        /// <summary>
        /// Turns internal debugging on or off
        /// </summary>
        public static bool InternalDebugging
        {
            set { SpcfInternalExceptionManager.InternalDebugging = value; }
        }
        #endregion Public Members


        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
            protected SpcfExceptionManager()
            {
            }
        #endregion Constructors

        #region Static Methods/Properties
        /// <summary>
        /// Static convenience method to make sure the exception handling subcomponent has been configured.
        /// </summary>
        public static Boolean IsConfigured()
        {
          Boolean configured = false;
          lock(sLockObject)
          {
            // Configured means either source is present; Initialize gives Configuration priority
            // over ConfigurationXml when both are set.
            if (ConfigurationXml != null)
              configured = true;
            else if (Configuration != null)
              configured = true;            
          }
          return configured;
        }
        /// <summary>
        /// The Instance property returns the SpcfExceptionManager after it has been
        /// configured.
        /// </summary>
        /// <returns>ExceptionManager if it has been configured, null otherwise</returns>
        public static SpcfExceptionManager TryGetInstance()
        {
            // This first check runs without the lock; the locked block below returns an instance
            // that is already set or builds one.
            if(sInstance == null)
            {
                lock (sLockObject) // preventing multithreaded entry during initialization.
                {
                    if(sInstance != null)
                        return sInstance;

                    // The manager built here is stored in sInstance once it initializes from a
                    // configuration source, so later calls reuse it.
                    SpcfExceptionManager mgr = CreateUnconfiguredInstance();
                    // Initialize returns true even when neither configuration source is set, so this
                    // path gives an empty manager that falls back to default handling; that one is
                    // not stored, so a configuration set later is still read.
                    if(mgr.Initialize())
                    {
                        if(IsConfigured())
                            sInstance = mgr;
                        return mgr;
                    }
                    return null;
                }
            }
            return sInstance;
        }

       /// <summary>
        /// Allows an exception manager to be created independently of the system
        /// exception manager.
        /// </summary>
        public static SpcfExceptionManager CreateInstance()
        {
            SpcfExceptionManager mgr = CreateUnconfiguredInstance();
            // The result of Initialize is ignored, so a configuration failure still returns a
            // manager, possibly with only part of its setup loaded.
            mgr.Initialize();
            return mgr;
        }

        /// <summary>
        /// Allows an unconfigured exception manager to be created
        /// independently of the system. 
        /// </summary>
        public static SpcfExceptionManager CreateUnconfiguredInstance()
        {
            return new SpcfExceptionManager();
        }

        /// <summary>
        /// Convenience method for handling an exception using the system's manager
        /// instance.
        /// </summary>
        /// <remarks>
        /// If the exception handling module is not configured this method will
        /// attempt to log the exception using the default logger configuration.
        /// </remarks>
        public static bool HandleException(Exception ex)
        {
            // The whole handling chain runs under the static lock, so exceptions from different
            // threads are handled one at a time. The .NET lock is reentrant, so the nested locks
            // further down do not block.
            lock(sLockObject)
            {
                SpcfExceptionManager mgr = TryGetInstance();
                if(mgr!=null)
                    return mgr.DoHandleException(ex);
                else
                    return DefaultHandleException(ex);
            }
        }   

        /// <summary>
        /// The method is used when the exception handling module is not configued.
        /// It also is used in potential failure states. Namely if the core
        /// handling executes but the module didn't find a suitable policy,
        /// then we use setup a default logger and ignore the exception (after logging it).
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static bool DefaultHandleException(Exception ex)
        {
            try
            {
                // This fallback always returns true below, whatever happened while logging.
                SpcfInternalExceptionManager.DefaultlogWarn("Failed to configure exception handling system or failed to find policy for exception. Reverting to default behavior (log and rethrow).");
                SpcfExceptionManager mgr = CreateUnconfiguredInstance();
                // A fresh unconfigured manager is used so that only the default text formatter
                // applies, not any formatter set on a configured manager.
                string msg = mgr.DoFormatException(ex);
                SpcfInternalExceptionManager.DefaultLogError(msg);
            }
            catch(Exception uncheckedException)
            {
                // The internal manager's answer is ignored here, so a failure while logging in
                // this fallback is never rethrown.
                SpcfInternalExceptionManager.HandleInternalException(uncheckedException);
            }
            return true;
        }

        /// <summary>
        /// This method uses the SpcfExceptionManager instance to process the exception
        /// using SpcfExceptionManager.HandleException(ex, policyName)
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="policyName"></param>
        /// <returns></returns>
        public static bool HandleException(Exception ex, string policyName)
        {
          lock(sLockObject)
          {
            SpcfExceptionManager mgr = TryGetInstance();
            if(mgr != null)
                return mgr.DoHandleException(ex, policyName);
            else
                return DefaultHandleException(ex);
          }
        }

        /// <summary>
        /// Implements the heart of the logic for HandleException(ex)
        /// </summary>
        /// <param name="ex">The exception to handle</param>
        /// <returns>The result of handling the exception</returns>
        protected virtual bool DoHandleException(Exception ex)
        {
            string policyName = null;    
            try
            {
                
                SpcfParamValidator.CheckIsNotNull(ex, "exception");
                
                lock(sLockObject)
                {
                    // Only the lookup is locked here; the policy itself runs in the two-argument
                    // overload.
                    policyName = mPolicyMappings.TryFindAppropriatePolicy(ex);
                }

                if(policyName==null)
                {
                      return DefaultHandleException(ex);
                }
            }
            catch(Exception uncheckedException)
            {
                // A true answer rethrows the internal failure; otherwise true is returned without
                // consulting any policy.
                if(SpcfInternalExceptionManager.HandleInternalException(uncheckedException))
                {
                    throw;
                }
                return true;
            }
            // The named overload is called outside the try block, so it handles its own internal
            // failures.
            return DoHandleException(ex, policyName);

        }

        /// <summary>
        /// Implements the heart of the logic for HandleException(ex, policyName)
        /// </summary>
        /// <param name="ex">The exception to handle</param>
        /// <param name="policyName">The policy used to handle the exception</param>
        /// <returns>The result of performing the recommended action</returns>
        protected virtual bool DoHandleException(Exception ex, string policyName)
        {
            SpcfExceptionRecommendation recommendation = null;
            try
            {
                SpcfParamValidator.CheckIsNotNull(ex, "ex");
                SpcfParamValidator.CheckIsNotNullOrEmptyString(policyName, "policyName");

                recommendation = SpcfExceptionRecommendation.
                    CreateInstance(ex, SpcfPostHandlingAction.NoRecommendation);

                // A name that matches a mapping but no registered policy is sent to the default
                // fallback, not reported as an error.
                ISpcfPolicy policy = TryFindPolicyByName(policyName);
                if(policy == null)
                {
                    return DefaultHandleException(ex);
                }

                SpcfExceptionRecommendation policyRecommendation = policy.HandleException(ex);
                // The policy's recommendation is merged into a fresh one rather than returned
                // directly, so a policy result is always applied to a recommendation for the
                // original exception.
                recommendation.Update(policyRecommendation);
            }
            catch(Exception uncheckedException)
            {
                if(SpcfInternalExceptionManager.HandleInternalException(uncheckedException))
                {
                    throw;
                }
                return true;
            }

            // The check guards the case where an internal failure is swallowed before a
            // recommendation exists; the action runs outside the try block, so failures in
            // PerformAction reach the caller.
            if(recommendation != null)
                return recommendation.PerformAction();
            return true;
        }
        #endregion Static Methods/Properties

        #region Public Members

        /// <summary>
        /// Used to add a policy to the mananger
        /// </summary>
        public virtual void AddPolicy(ISpcfPolicy policy)
        {
            SpcfParamValidator.CheckIsNotNull(policy, "policy");
            // Only null is rejected; duplicate names are accepted, and lookup by name then finds
            // only the first policy added.
            SpcfParamValidator.CheckIsNotNull(policy.PolicyName, "policy.PolicyName");
            lock(sLockObject)
            {
                mPolicies.Add(policy);
            }
        }

        /// <summary>
        /// Used to add a policy mapping to the manager
        /// </summary>
        public virtual void AddPolicyMapping(SpcfPolicyMapping mapping)
        {
            SpcfParamValidator.CheckIsNotNull(mapping, "mapping");
            // Mappings, unlike policies, reject duplicate names through SpcfPolicyMappings.Add.
            SpcfParamValidator.CheckIsNotNull(mapping.PolicyName, "mapping.policyName");
            lock(sLockObject)
            {
                mPolicyMappings.Add(mapping);
            }
        }

        /// <summary>
        /// This method searches the mapping for the one that matches the policy
        /// name. If the policy mapping is found, then the specified exception
        /// filter is added to it. If the method doesn't find the policy
        /// mapping, then it creates a new one and adds it to the list of 
        /// policy mappings.
        /// </summary>
        public virtual void AddFilterToPolicyMapping(string policyName, ISpcfExceptionFilter filter)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(policyName, "policyName");
            SpcfParamValidator.CheckIsNotNull(filter, "filter");
            lock(sLockObject)
            {
                mPolicyMappings.Add(policyName, filter);
            }
        }

        /// <summary>
       /// Used to find a policy by name
       /// </summary>
       /// <returns>Returns the requested policy</returns>
        protected virtual ISpcfPolicy TryFindPolicyByName(string policyName)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(policyName, "policyName");
            lock(sLockObject)
            {
                ISpcfIterator<ISpcfPolicy> iter = mPolicies.Iterator;
                while(iter.HasNext())
                {
                    ISpcfPolicy policy = iter.Next();
                    // The comparison is case sensitive and the first policy added wins, matching
                    // the order used for mappings.
                    if(policy.PolicyName.Equals(policyName))
                    {
                        return policy;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This method invokes the manager's formatter of an exception. Namely
        /// it logs an exception to the configured logger, and adds any stack
        /// and trace information.
        /// </summary>
        /// <remarks>
        /// Throws an SpcfArgumentNullException if ex is null.
        /// </remarks>
        public static string FormatException(Exception ex)
        {
            lock(sLockObject)
            {
                SpcfExceptionManager mgr = TryGetInstance();
                // Formatting still works when unconfigured, but with only the default text
                // formatter.
                if(mgr == null)
                {
                    SpcfInternalExceptionManager.LogWarn("Failed to configure exception handling system. Attempting to format anyway using default formatter.", null);
                    mgr = SpcfExceptionManager.CreateUnconfiguredInstance();
                }
            
                return mgr.DoFormatException(ex);
            }
        }

        /// <summary>
        /// Implements the core logic of formats an exception into a string suitable
        /// for logging or writing to the console.
        /// </summary>
        /// <param name="ex">The exception to format</param>
        ///<remarks>
        /// This method assumes ex is not null and implements the core logic 
        /// of the public method.
        /// </remarks>
        protected virtual string DoFormatException(Exception ex)
        {
            SpcfParamValidator.CheckIsNotNull(ex, "ex");
            lock(sLockObject)
            {
                string errMsg = null;
            
                errMsg = ExceptionFormatter.FormatException(ex);
            
                return errMsg;
            }
        }

        #endregion Public Members


        /// <summary>
        /// Configures the component from the module configuration or from the
        /// configuration xml.
        /// </summary>
        protected virtual bool Initialize()
        {
            try
            {
                lock(sLockObject)
                {
                    if(SpcfExceptionManager.Configuration != null)
                    {
                        ISpcfImmutableConfiguration config = SpcfExceptionManager.Configuration;
                        // The platform-specific XML is read from a key inside the module
                        // configuration instead of the whole configuration.
                        String platformConfig = config.GetString(SpcfExceptionManager.PlatformSpecificConfigStr);

                        // Internal exception settings are loaded before the XML, so errors during
                        // loading follow the configured rethrow and abort settings.
                        SpcfInternalExceptionManager.Initialize(config);
                        SpcfDomConfigurator.LoadXml(this, platformConfig);
                    }
                    else if (SpcfExceptionManager.ConfigurationXml != null)
                    {
                        String xml = SpcfExceptionManager.ConfigurationXml;
                        // The root element name is passed only on this path; the platform-specific
                        // XML is loaded without one.
                        SpcfDomConfigurator.LoadXml(this, xml, "ExceptionManager");
                    }
                } 
                return true;
            }
            catch(Exception uncheckedException)
            {
                // Returns false rather than throwing unless the internal manager asks for a
                // rethrow; TryGetInstance then returns null and callers log with the defaults.
                if(SpcfInternalExceptionManager.HandleInternalException(
                    "A problem occurred while configuring the exception handling" +
                    " system.", uncheckedException))
                {
                    throw;
                }
                return false;
            }
        }

        #region Member Data
        /// <summary>
        /// A string to identify the module within the SpaceCommander Registry if registy is used by the Config module
        /// </summary>
        static string sModuleId = "SpcfExceptionHandling-2";
        /// <summary>
        /// A string to retrieve the platform specific portion of the Config Module.
        /// </summary>
        static string sPlatformSpecificConfigStr = "PlatformSpecificExceptionHandlingXml";

        /// <summary>
        /// Forrmats the exceptions that are passed to this component
        /// </summary>
        private ISpcfExceptionFormatter mExceptionFormatter = SpcfExceptionTextFormatter.
            CreateInstance();
        /// <summary>
        /// The different exception handling policies recognized
        /// by the manager
        /// </summary>
        protected SpcfArrayList<ISpcfPolicy> mPolicies = SpcfFactory.Instance.
            CreateArrayList<ISpcfPolicy>();
        /// <summary>
        /// The different exception handling policy mappings recognized
        /// by the manager
        /// </summary>
        protected SpcfPolicyMappings mPolicyMappings = SpcfPolicyMappings.
            CreateInstance();
        /// <summary>
        /// Sync object to keep it thread safe
        /// </summary>
        protected static object sLockObject = new Object();
        /// <summary>
        /// SpcfConfiguration
        /// </summary>
        static ISpcfImmutableConfiguration sSpcfConfiguration = null;

        /// <summary>
        /// Used to store the sole instance of the manager
        /// </summary>
        static SpcfExceptionManager sInstance = null;
        #endregion Member Data
    }
}
