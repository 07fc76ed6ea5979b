using System;

using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies;

using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
	/// <summary>
	/// The SpcfExceptionHandlingIntializer class is used for initializing the Exception Handling component.
	/// </summary>
	public class SpcfExceptionHandlingInitializer
	{
		/// <summary>
		/// Static synchronization root for guaranteeing thread safe calls to Initialize.  Ensures initialization can only happen once.
		/// </summary>
		private static object mSyncRoot = new object ();


		/// <summary>
		/// Internal indicator of whether or not the component has been initialized.
		/// </summary>
		private static bool mInitialized = false;


		/// <summary>
		/// Initializes the ExceptionManager.
		/// </summary>
		public static void Initialize ()
		{
			// The lock guards only this entry point, so concurrent calls to Initialize run the
			// setup at most once between them.
			lock (mSyncRoot)
			{
				// Once set, later calls return here, so a second Initialize cannot reconfigure;
				// Reinitialize can still be called directly.
				if (mInitialized)
				{
					return;
				}

				Reinitialize ();
			}
		}

		/// <summary>
		/// Takes no lock, so a direct call from another thread can race with Initialize.
		/// </summary>
		public static void Reinitialize ()
		{
			// An existing configuration from any source wins and is left untouched. In that case
			// mInitialized is not set by this call, so Initialize will check again next time.
			if (SpcfExceptionManager.Configuration != null || SpcfExceptionManager.ConfigurationXml != null)
			{
				return;
			}

			// Attempt config manager configuration first
			if (!TryInitViaConfigManager ())
			{
				// config manager configuration failed, fall back to in-memory configuration
				DoInMemoryConfiguration ();
			}

			// Set only after one of the two configuration paths has run.
			mInitialized = true;
		}

		/// <summary>
		/// Convenience instance factory to create an ExceptionManager that uses
		/// DefaultPolicyName as the name for its default policy and configuration.
		/// </summary>
		/// <remarks>
		/// The returned (ExceptionManager) will have an initialized
		/// default policy.
		/// </remarks>
		/// <returns>
		/// An ExceptionManager instance suitable for using directly within an application which
		/// uses ExceptionManager instead of statically HandleException(Exception e).
		/// </returns>
		internal static SpcfExceptionManager CreateInstance ()
		{
			// The default policy is added only when absent, so calling this repeatedly on the same
			// manager never adds a duplicate.
			SpcfExceptionManager expManager = SpcfExceptionManager.CreateInstance ();

			if (!SpcfExceptionHandlingUtility.PolicyExists (DefaultPolicyName, expManager))
			{
				expManager.AddPolicy (CreateDefaultPolicy ());
			}

			return expManager;
		}

		/// <summary>
		/// Helper method to make sure the Spcf ConfigurationManager is initialized with the correct
		/// configuration.  This will check to see if there are any existing configurations
		/// within the Spcf ConfigurationManager.
		/// </summary>
		private static bool TryInitViaConfigManager ()
		{
			try
			{
				// Any failure while reaching the configuration manager is written to standard
				// error and treated as "not configured", so the in-memory fallback runs instead of
				// the exception propagating.
				SpcfConfigurationManager configMgr = SpcfConfigurationManager.Instance;

				// The module must be present by this exact name; otherwise the method returns
				// false even if the manager loaded.
				if (configMgr.HasModuleId ("SpcfExceptionHandling-2"))
				{
					SpcfExceptionManager.ConfigurationViaManager = configMgr;
					return true;
				}
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(e);
			}

			return false;
		}

		private static string mDefaultPolicyName = "Intuit.Spc.Esd.DefaultPolicy";

		public static string DefaultPolicyName
		{
			get
			{
				return mDefaultPolicyName;
			}
			set
			{
				// Null or empty names are rejected here, because CreateInstance looks the policy
				// up by this name.
				SpcfParamValidator.CheckIsNotNullOrEmptyString(value, "value");

				mDefaultPolicyName = value;
			}
		}

		/// <summary>
		/// Internal call to configure the ExceptionManager with an
		/// in-memory configuration built from the default XML.
		/// </summary>
		private static void DoInMemoryConfiguration ()
		{

			// The XML is an empty ExceptionManager element, so this configuration defines no
			// policies of its own.
			string xml = GetXml ();

			ISpcfConfiguration inMemConfiguration = new SpcfInMemoryConfiguration ();
			inMemConfiguration.SetString (SpcfExceptionManager.PlatformSpecificConfigStr, xml);

			SpcfExceptionManager.Configuration = inMemConfiguration;
		}

		/// <summary>
		/// Helper method to build the minimal default ExceptionManager XML configuration.
		/// </summary>
		private static string GetXml ()
		{
			SpcfStringBuilder xmlBuf = SpcfFactory.Instance.CreateStringBuilder ();

			xmlBuf.Append ("<ExceptionManager>");

			xmlBuf.Append ("</ExceptionManager>");

			return xmlBuf.ToString ();
		}

		/// <summary>
		/// Helper method to encapsulate retrieving an instance of ISpcfPolicy.
		/// </summary>
		/// <remarks>
		/// A default policy may or may not exist in the configuration file, but we
		/// still need to give it a value.  This is what this method is used for
		/// </remarks>
		/// <returns></returns>
		private static ISpcfPolicy CreateDefaultPolicy ()
		{
			return SpcfPolicy.CreateInstance (DefaultPolicyName);
		}
	}
}
