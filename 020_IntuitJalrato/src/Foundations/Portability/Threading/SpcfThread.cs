using System;
using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.PortabilitySpecific;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Threading;

namespace Intuit.Jalrato.Foundations.Portability.Threading {
	/******************************************************************************/

	/// <summary> The abstract SpcfThead class represents a thread
	/// 
	/// Create and run new threads on platforms which are Single.Rt-enabled.
	/// Like the methods "new SpcfThread()" and "new Thread()", .NET's "SpcfFactory.CreateThread()"
	/// has no guarantees as far as what the standard stack size for a given thread is.
	/// 
	/// NOTE: un-implemented findMonitor method
	/// </summary>
	internal abstract class SpcfThread {
		/// <summary> Sets a handler to use for all threads.
		/// 
		/// </summary>
		/// <param name="handler">     Uncaught exception handler to use
		/// 
		/// If this value is set, handers set on a thread level will not be used.
		/// </param>
		public static ISpcfThreadUncaughtExceptionHandler UncaughtExceptionHandler {
			// Passes default_only false, so this handler takes precedence over handlers set on
			// individual threads.
			set {
				sInstanceForStaticMethods.DoSetUncaughtExceptionHandler(value, false);
			}			
		}

		/// <summary> sets the handler to be used in the event that a thread
		/// terminates abruptly with an uncaught exception.
		/// 
		/// 
		/// </summary>
		/// <param name="handler">     The object to use as this thread's uncaught
		/// exception handler.
		/// NOTE: does not work on J2ME.
		/// </param>
		public static void InitializeUncaughtExceptionHandler(ISpcfThreadUncaughtExceptionHandler handler) {
			// Passes default_only true, so this handler applies only to threads that have no
			// handler of their own.
			sInstanceForStaticMethods.DoSetUncaughtExceptionHandler(handler, true);
		}

		/// <summary>sets the handler that will be called when a thread
		/// terminates abruptly with an execption.
		/// </summary>
		/// <param name="handler">The object to use as this thread's uncaught
		/// exception handler.</param>
		/// <param name="default_only">Flag to true if the exception handler
		/// should only be used as a default and should be overridden by
		/// a uncaught exception handler set at the thread level</param>
		protected abstract void DoSetUncaughtExceptionHandler(ISpcfThreadUncaughtExceptionHandler handler, bool default_only);

		/// <summary> Sets a timeout.
		/// 
		/// 
		/// </summary>
		/// <param name="timeOut">     Timeout in milliseconds to wait
		/// 
		/// </param>
		public static void Sleep(int timeOut) {
			// Delegates to the platform DoSleep; the timeout is in milliseconds.
			sInstanceForStaticMethods.DoSleep(timeOut);
		}

		/// <summary> Starts the thread
		/// </summary>
		/// <see cref="System.Threading.Thread.Start()">
		/// </see>
		public abstract void Start();

		/// <summary> Starts the thread using the runnable object
		/// </summary>
		/// <param name="runnableObject">Runnable object with run method</param>
		/// <see cref="System.Threading.Thread.Start()">
		/// </see>
		public abstract void Start(ISpcfRunnable runnableObject);
		
		public abstract System.String Name { get; set; }
		
		public abstract SpcfThreadState ThreadState { get; }
		
		public abstract SpcfThreadPriority Priority { get; set; }
		
		public abstract bool Background { get; set; }

		/// <summary> Interrupts the thread
		/// </summary>
		/// <see cref="System.Threading.Thread.Interrupt()">
		/// </see>
		public abstract void Interrupt();

		/// <summary> Waits for thread to terminate
		/// </summary>
		/// <returns> true if thread has joined successfully
		/// </returns>
		/// <see cref="System.Threading.Thread.Join()">
		/// 
		/// </see>
		public abstract bool Join();

		/// <summary> Timed wait for thread to terminate
		/// 
		/// 
		/// </summary>
		/// <param name="timeOut">     Timeout in milliseconds to wait
		/// 
		/// </param>
		/// <returns> true if thread has joined successfully
		/// 
		/// </returns>
		/// <see cref="System.Threading.Thread.Join(System.Int32)">
		/// </see>
		public abstract bool Join(int timeOut);

		/// <summary> Timed wait for thread to terminate after waking from sleep
		/// 
		/// 
		/// </summary>
		/// <param name="timeOut">     Timeout in milliseconds to wait
		/// 
		/// </param>
		/// <see cref="System.Threading.Thread.Sleep(System.Int32)">
		/// </see>
		protected abstract void DoSleep(int timeOut);
		
		/// <summary> The unique identifier of the current thread.
		/// 
		/// The returned thread ID is only unique durint the running
		/// time of this thread. After a given thread dies this thread id
		/// may be reused by a new thread. ThreadIds are positive longs.
		/// </summary>
		public abstract long Id { get; }
		
		/// <summary> Returns the Thread object associated with the current thread.
		/// 
		/// </summary>
		/// <returns> The current thread
		/// NOTE: J2ME does not have thread groups.
		/// </returns>
		public static SpcfThread CurrentThread { get { return sInstanceForStaticMethods.CurrentThreadImpl; } } 
		
		protected abstract SpcfThread CurrentThreadImpl { get; }
		
		/// <summary>
		/// Created once through SpcfFactory when the type initializes. Every static member (Sleep,
		/// CurrentThread and both handler setters) delegates to this one instance, which serves
		/// only as a dispatcher for them.
		/// </summary>
		private static SpcfThread sInstanceForStaticMethods = SpcfFactory.Instance.CreateThread(); 
		
		/// <summary>
		/// Each call builds a separate thread object through the factory. Nothing in this method
		/// starts it.
		/// </summary>
		public static SpcfThread CreateInstance() {
			return SpcfFactory.Instance.CreateThread();
		}
		
		/// <summary>
		/// Same as the overload above, except the runnable is handed to the factory at creation.
		/// </summary>
		public static SpcfThread CreateInstance(ISpcfRunnable runnable) {
			return SpcfFactory.Instance.CreateThread(runnable);
		}
		
		public SpcfThread() {
		}
	}
}
