namespace Intuit.Jalrato.Foundations.Portability.Threading
{
	#region Using Directives

	using System;

	#endregion

    ///<summary>
    /// SpcfThreadUncaughtExceptionHandler - Callback Handler for UncaughtExceptions
    ///</summary>
	interface ISpcfThreadUncaughtExceptionHandler
	{
		/// <summary>
		/// Receives the thread that failed and the exception that was not caught on it.
		/// </summary>
		void HandleException(SpcfThread thread, Exception exception);
	}
}
