using System;

namespace Intuit.Dalvevik.Map.Logging
{
	/// <summary>
	/// Utility class to log internal debugging/error messages.
	/// </summary>
	internal class LogManagerInternalLog
	{
		/// <summary> No need to instantiate this since it is all static members.</summary>
		internal LogManagerInternalLog()
		{
		}
		
	    /// <summary>
	    /// Takes a Console.Write message.
	    /// </summary>
	    /// <param name="logOutStr">the string to log</param>
	    internal static void  InternalLogOut(System.String logOutStr)
	    {
	        // The prefix separates internal messages from the application's own console output.
	        Console.Out.WriteLine("SpcfLogging: " + logOutStr);
	    }

	    /// <summary>
	    /// Takes a Console.Error.Write message.
	    /// </summary>
	    /// <param name="logErrorStr">the string to log</param>
	    /// <param name="e">the exception to log</param>
	    internal static void  InternalLogError(System.String logErrorStr, System.Exception e)
	    {
	        System.String message = "SpcfLogging: " + logErrorStr;
	        if (e != null)
	        {
	            // The exception text is appended with no separator, so callers end the message
	            // with ": " or a space.
	            message += e.ToString();
	        }

	        Console.Error.WriteLine(message);
	    }
	}
}
