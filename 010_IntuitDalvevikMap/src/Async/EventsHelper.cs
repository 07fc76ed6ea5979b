using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;



namespace Intuit.Dalvevik.Map.Async
{
   /// <summary>
   /// This static class provides five different flavors to publish events for lots of delegates.  Methods
   /// suffixed with 'InParallel' dispatch the delegate invocation into different threads and waits 
   /// for all of them to finish.  Methods suffixed with 'Async' just put the invocation into 
   /// .Net threadpool and doesn't wait for them to finish.
   /// 
   /// It is important to note that thread pool size also dictates how many threads there can be.  
   /// Thread will be dispatched upon delegates getting occupied.  If there are a lot of long-running 
   /// listeners defined, they will all be occupying threads in the thread pool.  And if there are 
   /// other usages on the threadpool, (besides the events being published), thread starvation may 
   /// occur.  In this case, other tactics may be needed in deciding to dispatch invocation of delegates
   /// into other threads (besides the ones in publisher settings).
   /// 
   /// A common usage of the first three methods occur when IAsyncResult is not available.  (For 
   /// example, when async programming model is not provided as in the Dalvevik platform at the moment).
   /// Developers can just define an 'Action' and call the first three methods to provide profound
   /// flexibility to their Async Programming.
   /// 
   /// It is also important to note that this is a static method.  There's no state being saved within
   /// the class.  A UI app should be able to invoke these methods directly without having an instance 
   /// of this class.  There is also no locking condition inside.  Hence it is the advisable to invoke
   /// aggregated events through this class EXTREMELY CAUTIOUSLY.   Method 1, 2, and 3 (First three
   /// methods) are suitable for synchronous event handling.  Method 4, 5, and 6 are suitable for 
   /// Asynchorous event handling in parallel.  Method 7, 8, and 9 are suitable for Asynchorous event 
   /// handling using .Net ThreadPool, in the order of (Request, SomethingChanged, decision).  
   /// </summary>
    public static class EventsHelper
  {
    #region IMethod Utilities
    /// <summary>
    /// This method enables publisher to define how to invoke the delegate and events that need to 
    /// be invoked.  Be Cautious with using this method on event handlers or delegates that changes
    /// underlying state as this method is in unsafe mode by design (blows up when any listener in
    /// the listener chain dies due to unhandled exception).
    /// 
    /// Make sure you catch the exceptions in the object chain and handle them within/beyond the 
    /// second-level listener chain.
    /// </summary>
    /// <param name="del">
    /// Delegate whose invocation list is published.
    /// </param>
    /// <param name="args">
    /// Arguments passed to each listener.
    /// </param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]

    public static void UnsafePublish(Delegate del, params object[] args)
    {
      // At most three arguments are accepted. A fourth throws before any listener runs, even when
      // del is null.
      if (args.Length > 3)
      {
        throw new ArgumentException("This method can't take more than two params object. The Max number of arguments are three.");
      }
      // A null delegate means nobody subscribed, so publishing does nothing rather than failing.
      if (del == null)
      {
        return;
      }

      //Execute the defined async delegate
      Delegate[] list = del.GetInvocationList();
      // Listeners run one after another in invocation-list order on the caller's thread. The
      // exception is a target that InvokeDelegate hands to its owning thread.
      foreach (Delegate dlgt in list)
      {
        // Each listener is wrapped on its own. An exception from one is logged, the remaining
        // listeners still run, and nothing is rethrown to the publisher.
        try
        {
          InvokeDelegate(dlgt, args);
        }
        catch (Exception exc)
        {
          Logger.Instance().Error(exc);
        }
      }
    }

    /// <summary>
    /// This method is specifically written for event handlers that can be cancelled.  If you ever had to write some
    /// code that handles the vetoing event handlers that are invoked being invoked at the same time, this method
    /// should be very useful.  It stops subsequent publication if any of these vetoing event handlers object to
    /// the events.  
    /// 
    /// Some caution should be taken as to make sure the timing of invoking objects within the invocation list. You
    /// may also want to create a naming convention for your vetoing event handlers.  Your very own object may be
    /// hanging when trying to veto an event.  Alternatively, an exception thrown at the spot may bloew your client
    /// caller off as well.
    /// </summary>
    /// <param name="del">
    /// Could be any instance of the vetoing event handlers.  It could be together with multiple event subscribers
    /// (still be the same instance).
    /// </param>
    /// <param name="sender"></param>
    /// <param name="cancelable"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#")] 
    public static void PublishSyncCancelableEvent<T>(Delegate del, object sender, ref T cancelable) where T : CancelEventArgs
    {
      //Execute the defined async delegate
      Delegate[] list = del.GetInvocationList();
      // del must not be null here; unlike the other publishers there is no null check. Listeners
      // run in invocation-list order.
      foreach (Delegate dlgt in list)
      {
        // Every listener receives the same cancelable instance, so a Cancel set by one listener is
        // visible to the check below.
        object[] args = new object[] { sender, cancelable };
        // Called directly rather than through InvokeDelegate, so a target with ISynchronizeInvoke
        // is not moved to its own thread. An exception from a listener propagates and stops the
        // remaining ones.
        dlgt.DynamicInvoke(args);
        // Checked only after a listener runs, so the first listener always runs even if Cancel was
        // already true on entry.
        if (cancelable.Cancel)
        {
          break;
        }
      }
    }
    #endregion

    #region Synchronous Varieties
    /// <summary>
    /// Publishes a vanilla event that accepts (sender, span) as the parameter set.
    /// </summary>
    /// <param name="del"></param>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public static void Publish(EventHandler del, object sender, EventArgs e)
    {
      // The array order must match the delegate's parameters (sender, then args), because
      // DynamicInvoke checks both count and types.
      EventsHelper.UnsafePublish(del, new object[] { sender, e });
    }

    /// <summary>
    /// Publish a generic event that has just one generic parameter.  Useful in publishing generic VS events.
    /// </summary>
    /// <typeparam name="T">
    /// Generic EventArgs subclass that's Object-Oriented.  Decide the only EventArgs parameter position
    /// convertible to the signature of the given EventHandler&lt;T&gt;
    /// </typeparam>
    /// <param name="del">
    /// Any instance of the generic EventHandler&lt;T&gt;.
    /// </param>
    /// <param name="sender">
    /// the Sender object to satisfy generic's first parameter.
    /// </param>
    /// <param name="t">
    /// The Event Args instance object that may satisfy the requirement to become the second parameter.
    /// </param>
    public static void Publish<T>(EventHandler<T> del, object sender, T t) where T : EventArgs
    {
      EventsHelper.UnsafePublish(del, new object[] { sender, t });
    }

    /// <summary>
    /// Publish an event that's not conforming to .Net event semantics. 
    /// </summary>
    /// <param name="del"></param>
    public static void Publish(GenericEventHandler del)
    {
      // An empty array is passed because this delegate takes no parameters.
      EventsHelper.UnsafePublish(del, new object[] { });
    }

    /// <summary>
    /// Publish an event by conveying one value besides sender.  (The corresponding instance usually resemble
    /// the classic modes where EventHandler types are being designed to achieve.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="del"></param>
    /// <param name="t"></param>
    public static void Publish<T>(GenericEventHandler<T> del, T t)
    {
      EventsHelper.UnsafePublish(del, new object[] { t });
    }

    /// <summary>
    /// Publishes an event that contains two generic objects data-passed alongside the event.
    /// </summary>
    /// <param name="del"></param>
    /// <param name="t"></param>
    /// <param name="u"></param>
    public static void Publish<T, U>(GenericEventHandler<T, U> del, T t, U u)
    {
      EventsHelper.UnsafePublish(del, new object[] { t, u });
    }
    #endregion

    #region Asynchronous in Parallel Varieties
    /// <summary>
    /// Queues every listener on the thread pool through BeginInvoke and blocks the caller until all
    /// of them have finished.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UnsafePublishInParallel(Delegate del, params object[] args)
    {
      // This is the same three-argument limit as UnsafePublish, but it is reported as
      // ArgumentOutOfRangeException.
      if (args.Length > 3)
      {
        throw new ArgumentOutOfRangeException("This method can't take more than two params object. The Max number of arguments are three.");
      }
      if (del == null)
      {
        return;
      }

      //Execute the defined async delegate
      Delegate[] list = del.GetInvocationList();
      // A non-null delegate always has at least one listener, so the wait list is never empty.
      List<WaitHandle> waitList = new List<WaitHandle>(list.Length);
      // One AsyncFire instance serves every listener. Each BeginInvoke queues a separate
      // InvokeDelegate call.
      AsyncFire fire = new AsyncFire(InvokeDelegate);
      foreach (Delegate dlgt in list)
      {
        // All listeners share the same args array. EndInvoke is never called, so an exception from
        // a listener does not reach the publisher.
        IAsyncResult result = fire.BeginInvoke(dlgt, args, null, null);
        waitList.Add(result.AsyncWaitHandle);
      }

      WaitHandle[] waitCalls = waitList.ToArray();
      // WaitHandle.WaitAll accepts at most 64 handles and refuses several handles on an STA
      // thread. Callers therefore need an MTA thread and no more than 64 listeners.
      WaitHandle.WaitAll(waitCalls);
      // Clean up handlers.
      Array.ForEach<WaitHandle>(waitCalls, delegate(WaitHandle handle) { handle.Close(); });
    }

    /// <summary>
    /// Publishes a vanilla event that accepts (sender, span) as the parameter set Asynchronously.
    /// </summary>
    /// <param name="del"></param>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public static void PublishInParallel(EventHandler del, object sender, EventArgs e)
    {
      EventsHelper.UnsafePublishInParallel(del, new object[] { sender, e });
    }

    /// <summary>
    /// Publish a generic event that has just one generic parameter asynchronously.  Useful in publishing generic VS events.
    /// </summary>
    /// <typeparam name="T">
    /// Generic EventArgs subclass that's Object-Oriented.  Decide the only EventArgs parameter position
    /// convertible to the signature of the given EventHandler&lt;T&gt;
    /// </typeparam>
    /// <param name="del">
    /// Any instance of the generic EventHandler&lt;T&gt;.
    /// </param>
    /// <param name="sender">
    /// the Sender object to satisfy generic's first parameter.
    /// </param>
    /// <param name="t">
    /// The Event Args instance object that may satisfy the requirement to become the second parameter.
    /// </param>
    public static void PublishInParallel<T>(EventHandler<T> del, object sender, T t) where T : EventArgs
    {
      EventsHelper.UnsafePublishInParallel(del, new object[] { sender, t });
    }

    /// <summary>
    /// Publish an event that's not conforming to .Net event semantics. 
    /// </summary>
    /// <param name="del"></param>
    public static void PublishInParallel(GenericEventHandler del)
    {
      EventsHelper.UnsafePublishInParallel(del, new object[] { });
    }

    /// <summary>
    /// Publish an event by conveying one value besides sender.  (The corresponding instance usually resemble
    /// the classic modes where EventHandler types are being designed to achieve.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="del"></param>
    /// <param name="t"></param>
    public static void PublishInParallel<T>(GenericEventHandler<T> del, T t)
    {
      EventsHelper.UnsafePublishInParallel(del, new object[] { t });
    }

    /// <summary>
    /// Publishes an event that contains two generic objects data-passed alongside the event.
    /// </summary>
    /// <param name="del"></param>
    /// <param name="t"></param>
    /// <param name="u"></param>
    public static void PublishInParallel<T, U>(GenericEventHandler<T, U> del, T t, U u)
    {
      EventsHelper.UnsafePublishInParallel(del, new object[] { t, u });
    }
    #endregion

    #region PublishAsync Methods
    /// <summary>
    /// Queues each listener on the thread pool and returns at once. Listeners may still be running,
    /// or not yet started, when this returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UnsafePublishAsync(Delegate del, params object[] args)
    {
      if (args.Length > 3)
      {
        throw new ArgumentException("This method can't take more than two params object. The Max number of arguments are three.");
      }
      if (del == null)
      {
        return;
      }

      //Execute the defined async delegate
      Delegate[] list = del.GetInvocationList();
      // All listeners share this AsyncFire instance and the same args array. Their order of
      // execution is not defined.
      AsyncFire fire = new AsyncFire(InvokeDelegate);
      // Nobody waits on these calls, so the callback closes each wait handle when its call
      // completes. EndInvoke is not called, so listener exceptions are not seen here.
      AsyncCallback callback = delegate(IAsyncResult asyncResult) { asyncResult.AsyncWaitHandle.Close(); };
      foreach (Delegate dlgt in list)
      {
        fire.BeginInvoke(dlgt, args, callback, null);
      }
    }

    /// <summary>
    /// Publishes a vanilla event that accepts (sender, span) as the parameter set Asynchronously.
    /// </summary>
    /// <param name="del"></param>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public static void PublishAsync(EventHandler del, object sender, EventArgs e)
    {
      EventsHelper.UnsafePublishAsync(del, new object[] { sender, e });
    }

    /// <summary>
    /// Publish a generic event that has just one generic parameter asynchronously.  Useful in publishing generic VS events.
    /// </summary>
    /// <typeparam name="T">
    /// Generic EventArgs subclass that's Object-Oriented.  Decide the only EventArgs parameter position
    /// convertible to the signature of the given EventHandler&lt;T&gt;
    /// </typeparam>
    /// <param name="del">
    /// Any instance of the generic EventHandler&lt;T&gt;.
    /// </param>
    /// <param name="sender">
    /// the Sender object to satisfy generic's first parameter.
    /// </param>
    /// <param name="t">
    /// The Event Args instance object that may satisfy the requirement to become the second parameter.
    /// </param>
    public static void PublishAsync<T>(EventHandler<T> del, object sender, T t) where T : EventArgs
    {
      EventsHelper.UnsafePublishAsync(del, new object[] { sender, t });
    }

    /// <summary>
    /// Publish an event that's not conforming to .Net event semantics. 
    /// </summary>
    /// <param name="del"></param>
    public static void PublishAsync(GenericEventHandler del)
    {
      EventsHelper.UnsafePublishAsync(del, new object[] { });
    }

    /// <summary>
    /// Publish an event by conveying one value besides sender.  (The corresponding instance usually resemble
    /// the classic modes where EventHandler types are being designed to achieve.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="del"></param>
    /// <param name="t"></param>
    public static void PublishAsync<T>(GenericEventHandler<T> del, T t)
    {
      EventsHelper.UnsafePublishAsync(del, new object[] { t });
    }

    /// <summary>
    /// Publishes an event that contains two generic objects data-passed alongside the event.
    /// </summary>
    /// <param name="del"></param>
    /// <param name="t"></param>
    /// <param name="u"></param>
    public static void PublishAsync<T, U>(GenericEventHandler<T, U> del, T t, U u)
    {
      EventsHelper.UnsafePublishAsync(del, new object[] { t, u });
    }
    #endregion

    #region Utilities
    /// <summary>
    /// At this very moment, we are passing a delegate with 0, 1, 2, or 3 params.  The entry here will figure
    /// out the proper delegate to call.
    /// </summary>
    /// <param name="del"></param>
    /// <param name="args"></param>
    private static void InvokeDelegate(Delegate del, object[] args)
    {
      // A target implementing ISynchronizeInvoke, such as a Windows Forms control, is run on its
      // owning thread when called from another thread. Invoke blocks until that call finishes. A
      // static method has a null Target and is always invoked directly.
      ISynchronizeInvoke synInvoke = del.Target as ISynchronizeInvoke;
      if (synInvoke != null && synInvoke.InvokeRequired)
      {
        synInvoke.Invoke(del, args);
        return;
      }
      // Otherwise the listener runs on the current thread. DynamicInvoke wraps any exception it
      // throws in a TargetInvocationException.
      del.DynamicInvoke(args);
    }

    #endregion

    /// <summary>
    /// Declared only so that InvokeDelegate can be queued to the thread pool through its
    /// BeginInvoke.
    /// </summary>
    private delegate void AsyncFire(Delegate del, object[] args);
  }
}
