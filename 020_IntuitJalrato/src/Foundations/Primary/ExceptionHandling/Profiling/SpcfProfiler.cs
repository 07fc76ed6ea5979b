using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Profiling
{
    /// <summary>
    /// The SpcfProfiler class...
    /// </summary>
    /// <remarks>
    /// RI.EXCEP.PROF.01: EXECP Profiling subcomponent shall provide 
    /// an interface to send profiling events to any implementation that 
    /// adheres to the interface.
    /// </remarks>
internal class SpcfProfiler
    {
        /// <summary>
        /// Add an observer...
        /// </summary>
        /// <param name="observer"></param>
        public virtual void AddObserver(ISpcfProfilingObserver observer)
        {
            // Equality-based check keeps each observer registered at most once, so notifications
            // are never doubled.
            if(!mObservers.Contains(observer))
            {
                mObservers.Add(observer);
            }
        }

        /// <summary>
        /// Remove an observer...
        /// </summary>
        /// <param name="toFind"></param>
        public virtual void RemoveObserver(ISpcfProfilingObserver toFind)
        {
            // Only the first equal entry is removed; the return right after the removal avoids
            // iterating over the list after it has changed.
            ISpcfIterator<ISpcfProfilingObserver> iter = mObservers.Iterator;
            while(iter.HasNext())
            {
                ISpcfProfilingObserver ob = iter.Next();
                if(ob.Equals(toFind))
                {
                    mObservers.Remove(ob);
                    return;
                }
            }
        }

        /// <summary>
        /// Place holder for exception profiling
        /// </summary>
        public virtual void ExceptionOccurred(Exception ex)
        {
            // Observers are notified in registration order; a failing observer is logged and the
            // remaining observers are still notified.
            ISpcfIterator<ISpcfProfilingObserver> iter = mObservers.Iterator;
            while(iter.HasNext())
            {
                try
                {
                    ISpcfProfilingObserver ob = iter.Next();
                    ob.ObserveInternalException(ex);
                }
                catch(Exception uncheckedExc)
                {
                    string loggingStr = "SpcfExceptionHandling: " + uncheckedExc.ToString();
                    // Observer failures are written to the system error output and not sent back
                    // into exception handling, which could otherwise recurse.
                    SpcfSystem.SystemWriteError(loggingStr);                    
                }
            }            
        }

        #region Member Data
        /// <summary>
        /// The list of current observers
        /// </summary>
        internal SpcfArrayList<ISpcfProfilingObserver> mObservers = 
            SpcfFactory.Instance.CreateArrayList<ISpcfProfilingObserver>();
        #endregion Member Data
        
    }
     
}
