using System;

using Intuit.Jalrato.Foundations.Primary.Logging;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.PrimarySpecific.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Foundations.Portability;

using System.Configuration;

namespace Intuit.Jalrato.Esd.Core.Portable.Logging
{
	/// <summary>
	/// Default SPCF Logging class to use.
	/// The portable interface that wraps vendor logging tools, i.e. Log4Net and Enterprise SPCF
	/// </summary>
	public abstract class SpcfLog : ILog
	{
		private SpcfLogger mLogger;


		/// <summary>
		/// static method to initialize the logging.
		/// </summary>
		/// <param name="sourceName">the source name of the log.</param>
		/// <param name="defaultLogFullName">defaultLogFullName default log file name, if not specified through config file.</param>
		/// <example>
		/// The following code shows how to call this method.
		/// <code>
		///  SpcfLog.Initialize ("Intuit.Spc.Map.Logging", "Intuit.Spc.Map-log"); 
		/// </code>
		/// </example>
		public static void Initialize ( string sourceName, string defaultLogFullName )
		{
			// Every call builds a new instance and reapplies the configuration; nothing prevents
			// repeated initialization.
			CreateInstance ( sourceName ).DoInitialize ( defaultLogFullName );
		}

		internal static SpcfLog CreateInstance (string sourceName)
		{
			return new SpcfLogImpl(sourceName);
		}

		/// <summary>
		/// Dot.net specific class to generate the necessary XML given a log file name.
		/// </summary>
		/// <param name="defaultLogFullName">the filename of the log to which logging will be logged.</param>
		/// <returns></returns>
		protected abstract string GetDotNetXml ( string defaultLogFullName );


		/// <summary>
		/// Default internal constructor 
		/// </summary>
		/// <param name="sourceName">the source name of the log.</param>
		protected SpcfLog ( string sourceName )
		{
			// The logger is bound once per instance, by source name, and every wrapper method
			// below forwards to it.
			mLogger = SpcfLogManager.GetLogger ( sourceName );
		}

			
		/// <summary>
		/// Internal initialization function on instance variable.
		/// </summary>
		/// <param name="defaultLogFullName">the filename of the log to which logging will be logged.</param>
		private void DoInitialize ( string defaultLogFullName )
		{
			try
			{
				// When bypass is set, nothing is configured here and the caller must supply the
				// log4net setup; set it before calling Initialize.
				if ( BypassDefaultConfiguration )
				{
					return;
				}

				// Shared settings are applied first when the SpcfMetaConfig section exists. The
				// built-in XML is still applied after them and uses Merge, so it adds the default
				// appenders on top of those settings rather than replacing them.
				if ( ConfigurationManager.GetSection ( "SpcfMetaConfig" ) != null )
					SpcfLogManagerImpl.SetConfiguration ( SpcfConfigurationManager.Instance );
				
				// Manually generate a default XML configuration
				string xmlContent = GetDotNetXml ( defaultLogFullName );

				ISpcfConfiguration log4NetConfiguration = new SpcfInMemoryConfiguration ();
				log4NetConfiguration.SetString ( SpcfLogManagerImpl.PlatformSpecificConfigStr, xmlContent );

				SpcfLogManagerImpl.SetConfiguration ( log4NetConfiguration );
			}
			catch (Exception ex)
			{
				// Only the message is written, so the stack trace is lost, and the method returns
				// normally with logging possibly left unconfigured.
				Console.Error.WriteLine (ex.Message);
			}

		}

		static SpcfLog ()
		{
			mBypassDefaultConfiguration = false;
		}


		/// <summary>
		/// Log4net specific:  This value will set whether or not log4net logging 
		/// will automatically configure itself to console and a rolling file appender.
		/// If you wish to configure this yourself, set this value to true.
		/// </summary>
		private static bool mBypassDefaultConfiguration;


		/// <summary>
		/// Log4net specific:  This value will set whether or not log4net logging 
		/// will automatically configure itself to console and a rolling file appender.
		/// If you wish to configure this yourself, set this value to true.
		/// </summary>
		public static bool BypassDefaultConfiguration
		{
			get
			{
				return mBypassDefaultConfiguration;
			}
			set
			{
				mBypassDefaultConfiguration = value;
			}
		}

		#region Abstract Logger Methods
		public virtual void Fatal ( Exception toLog )
		{
			mLogger.Fatal ( toLog );
		}

		public virtual void Fatal ( string toLog )
		{
			mLogger.Fatal ( toLog );
		}

		public virtual void Fatal ( string message, Exception ex )
		{
			mLogger.Fatal ( message, ex );
		}

		public virtual void Fatal ( string message, Exception ex, int id )
		{
			// The numeric id is passed on as text, for example 42 becomes "42".
			mLogger.Fatal ( message, ex, id.ToString () );
		}

		public virtual void Error ( Exception ex )
		{
			mLogger.Error ( ex );
		}

		public virtual void Error ( Exception ex, int id )
		{
			// The underlying overload needs a message, so the literal "NA" stands in when only an
			// exception and id are given.
			mLogger.Error ( "NA", ex, id.ToString () );
		}

		public virtual void Error ( string toLog )
		{
			mLogger.Error ( toLog );
		}

		public virtual void Error ( string message, Exception ex )
		{
			mLogger.Error ( message, ex );
		}

		public virtual void Error ( string message, Exception ex, int id )
		{
			mLogger.Error ( message, ex, id.ToString () );
		}

		public virtual void Warning ( Exception ex )
		{
			mLogger.Warn ( ex );
		}

		public virtual void Warning ( string toLog )
		{
			mLogger.Warn ( toLog );
		}

		public virtual void Warning ( string message, Exception ex, int id )
		{
			mLogger.Warn ( message, ex, id.ToString () );
		}

		public virtual void Warning ( string message, Exception ex )
		{
			mLogger.Warn ( message, ex );
		}

		public virtual void Info ( Exception ex )
		{
			mLogger.Info ( ex );
		}

		public virtual void Info ( string toLog )
		{
			mLogger.Info ( toLog );
		}

		public virtual void Info ( string message, Exception ex, int id )
		{
			mLogger.Info ( message, ex, id.ToString () );
		}

		public virtual void Info ( Exception ex, int id )
		{
			// As in Error, "NA" fills the message slot of the three-argument overload.
			mLogger.Info ( "NA", ex, id.ToString () );
		}

		public virtual void Info ( string message, Exception ex )
		{
			mLogger.Info ( message, ex );
		}

		public virtual void Debug ( Exception ex )
		{
			mLogger.Debug ( ex );
		}

		public virtual void Debug ( string toLog )
		{
			mLogger.Debug ( toLog );
		}

		public virtual void Debug ( string message, Exception ex )
		{
			mLogger.Debug ( message, ex );
		}

		public virtual void Debug ( string message, Exception ex, int id )
		{
			mLogger.Debug ( message, ex, id.ToString () );
		}

		public virtual void Trace ( Exception ex )
		{
			mLogger.Trace ( ex );
		}

		public virtual void Trace ( string toLog )
		{
			mLogger.Trace ( toLog );
		}

		public virtual void Trace ( string message, Exception ex, int id )
		{
			mLogger.Trace ( message, ex, id.ToString () );
		}

		public virtual void Trace ( string message, Exception ex )
		{
			mLogger.Trace ( message, ex );
		}

		public virtual bool IsDebugEnabled
		{
			get
			{
				return mLogger.IsDebugEnabled ();
			}
		}

		public virtual bool IsInfoEnabled
		{
			get
			{
				return mLogger.IsInfoEnabled ();
			}
		}

		public virtual bool IsTraceEnabled
		{
			get
			{
				return mLogger.IsTraceEnabled ();
			}
		}
		#endregion
	}
}
