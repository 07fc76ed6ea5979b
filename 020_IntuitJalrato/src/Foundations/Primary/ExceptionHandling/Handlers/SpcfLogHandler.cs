using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;
using Intuit.Jalrato.Foundations.Primary.Logging;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	///     <b>PURPOSE:</b>
	///     To Create a exception handler based on logging the exception through
	///     the logging framework.
	/// <br>
	/// <br>
	///     <b>NIS:</b>
	///      [8/13/2004], [Foundations v 1.1], [Exception Framework Wave 1], [Reviewed]
	/// <br>
	/// <br>
	///     <b>DEPENDENCIES:</b>
	///     SpcfExceptionHandler, SpcfLogManager, SpcfLevel, SpcfLogFailedException
	/// </summary>
	/// <version>
	///      Foundations v 1.1
	/// </version>
	/// <versionChanges>
	///      Foundations v 1.1 - original creation
	/// </versionChanges>
	internal class SpcfLogHandler : SpcfExceptionHandler 
	{
		

		
		
		/// <summary>
		/// When true, the logger is named after the class that threw OriginalException instead of
		/// using LoggerName.
		/// </summary>
		private bool mUseSourceClassNameForLoggerName = false;
		private String mLoggerName = "";

		
		protected SpcfLogHandler() 
		{
		}
		
		/// <summary>
		/// This routine will return an instance of a SpcfLogHandler
		/// </summary>
		/// <returns>An instance of the SpcfLogHandler</returns>
		public static SpcfLogHandler CreateInstance() 
		{
			return new SpcfLogHandler();
		}

		protected override SpcfExceptionRecommendation DoHandleException(Exception exception) 
		{
			try 
			{
				SpcfParamValidator.CheckIsNotNull(exception, "exception");

				SpcfLevel level = GetSpcfLevel(exception);
				// The logger is taken from OriginalException, while the level and the message come
				// from the exception being handled.
				SpcfLogger logger = GetSpcfLogger(OriginalException);
				String formattedLogMessage = SpcfExceptionManager.FormatException(exception);
				logger.Log(level, formattedLogMessage);

				return SpcfExceptionRecommendation.CreateInstance(exception, PostHandlingAction);
			} 
			catch (Exception e) 
			{
				// Any failure while logging, including the null check above, is rethrown wrapped
				// in SpcfLogFailedException.
				throw new SpcfLogFailedException(e);
			}
		}

		private SpcfLogger GetSpcfLogger(Exception ex) 
		{  
			String loggerName;
			if (UseSourceClassNameForLoggerName) 
			{
				SpcfExceptionUtility exceptionUtil = SpcfExceptionUtility.CreateInstance();
				if (ex != null)
				{
					loggerName = exceptionUtil.GetExceptionThrowerClassName(ex);
				} 
				else 
				{
					// Without an OriginalException the logger name is null, and it is up to
					// SpcfLogManager how that is resolved.
					loggerName = null;
				}
			} 
			else 
			{
				loggerName = LoggerName;
			}

			return SpcfLogManager.GetLogger(loggerName);
		}

		/// <summary>
		/// Gets the associated SpcfLevel based on an exception's priority. New priority/level mappings
		/// should be placed in this routine.
		/// </summary>
		/// <param name="ex">
		/// The Exception for which to get the corresponding SpcfLevel.
		/// </param>
		/// <returns>
		/// The SpcfLevel that corresponds to the exception's priority.
		/// </returns>
		public static SpcfLevel GetSpcfLevel(Exception ex) 
		{
			SpcfParamValidator.CheckIsNotNull(ex, "ex");

			// Error is used for plain exceptions and for any priority not mapped below.
			SpcfLevel level = SpcfLevel.Error;
			if (!(ex is ISpcfException)) 
			{
				return level;
			}
			ISpcfException spex = (ISpcfException) ex;
			// Compared by reference against the shared priority instances.
			if (spex.Priority == SpcfPriority.Error) 
			{
				return SpcfLevel.Error;
			} 
			else if (spex.Priority == SpcfPriority.Fatal) 
			{
				return SpcfLevel.Fatal;
			} 
			else if (spex.Priority == SpcfPriority.Info) 
			{
				return SpcfLevel.Info;
			} 
			else if (spex.Priority == SpcfPriority.Warn) 
			{
				return SpcfLevel.Warn;
			}
			return level;
		}

		/// <summary>
		/// This routine will indicate to this instance to use the class name of the exception that is being logged
		/// as the name of the logger.
		/// </summary>
		public virtual bool UseSourceClassNameForLoggerName 
		{ 
			get 
			{ 
				return mUseSourceClassNameForLoggerName; 
			} 
			set 
			{ 
				mUseSourceClassNameForLoggerName = value; 
			} 
		}
		
		public virtual String LoggerName 
		{ 
			get 
			{ 
				return mLoggerName; 
			} 
			set 
			{ 
				mLoggerName = value; 
			} 
		}
	}
}
