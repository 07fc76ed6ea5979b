/*
 * Exposes one named-mutex interface that uses System.Threading.Mutex on non-NT platforms and
 * ShareableMutex on Win32NT. Every method repeats the platform test made in the constructor, so it
 * reaches the same object that was created there.
 */
#region Using
using System;
using System.Reflection;
using System.Threading;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
#endregion

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    /// <summary>
    /// This is a wrapper class which surpress the platform dependency.
    /// Getting throgh the problem on win95 and win98
    /// </summary>
    public sealed class MutexWrapper : IDisposable
    {
        private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Mutex mMutex;
        private ShareableMutex mShareableMutex;

        private string mMutexName;

        public MutexWrapper(bool initiallyOwned, string name)
        {
            mLog.Method("MUTEX", MethodBase.GetCurrentMethod(), initiallyOwned, name);
            mMutexName = name;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                mMutex = new Mutex(initiallyOwned, name);
            }
            else
            {
                mShareableMutex = new ShareableMutex(initiallyOwned, name);
            }
        }

        public bool WaitOne(Int32 millisecondsTimeout, bool exitContext)
        {
            bool ret;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                ret = mMutex.WaitOne(millisecondsTimeout, exitContext);
            }
            else
            {
                ret = mShareableMutex.WaitOne(millisecondsTimeout, exitContext);
            }

            // For a Mutex, false means it was not acquired within the timeout; the result is
            // logged and returned, not thrown.
            if (ret == false) // This is probably timed-out
            {
                mLog.Warning("MUTEX WaitOne result: " + ret);
            }

            return ret;
        }

        /// <summary>
        /// Should follow a successful WaitOne or an initially owned construction;
        /// Mutex.ReleaseMutex throws ApplicationException when the calling thread does not own the
        /// mutex.
        /// </summary>
        public void ReleaseMutex()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                mMutex.ReleaseMutex();
            }
            else
            {
                mShareableMutex.ReleaseMutex();
            }
        }



        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Closes the underlying object and clears the field, so a second Dispose or Close returns
        /// at the null check.
        /// </summary>
        public void Dispose()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                if (mMutex == null)
                {
                    return;
                }

                mMutex.Close();
                mMutex = null;
            }
            else
            {
                if (mShareableMutex == null)
                {
                    return;
                }

                mShareableMutex.Close();
                mShareableMutex = null;
            }
        }
    }
}
