/*
 * Checks a named system mutex and a secure string round trip. In the mutex test two events order
 * the threads. The holder takes the mutex and signals, then a second instance with the same name
 * times out. After that, release lets the holder free it, and the second instance acquires it.
 */
using System;
using System.Threading;
using Intuit.Jalrato.Esd.Client.Common.Specific.Utilities;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Xunit;

namespace Tests.ClientCommon
{
    public class UtilitiesTests
    {
        [Fact]
        public void NamedSystemMutexKeepsOutASecondHolderUntilReleased()
        {
            // A GUID in the name keeps other processes and tests from holding the same mutex.
            string name = "hrep-mutex-" + Guid.NewGuid().ToString("N");
            using (ManualResetEvent held = new ManualResetEvent(false))
            using (ManualResetEvent release = new ManualResetEvent(false))
            {
                Thread holder = new Thread(() =>
                {
                    using (NamedSystemMutex first = new NamedSystemMutex(name))
                    {
                        first.WaitOnMutex(1000);
                        // Signals only after the wait returns, so the main thread tests the second
                        // instance while the first holds the mutex.
                        held.Set();
                        release.WaitOne();
                        first.ReleaseMutex();
                    }
                });
                holder.Start();
                held.WaitOne();
                using (NamedSystemMutex second = new NamedSystemMutex(name))
                {
                    // A 100 ms wait on a held mutex is expected to throw TimeoutException instead
                    // of returning.
                    Assert.Throws<TimeoutException>(() => second.WaitOnMutex(100));
                    release.Set();
                    // Join waits until the holder has released and disposed its instance before
                    // the second one tries again.
                    holder.Join();
                    second.WaitOnMutex(1000);
                    second.ReleaseMutex();
                }
            }
        }

        [Fact]
        public void SecureStringRoundTripKeepsTheText()
        {
            // The text holds a space and a non-ASCII letter, so the round trip must keep more than
            // plain ASCII.
            Assert.Equal("pa55 wörd", "pa55 wörd".ToSecureString().ToUnsecureString());
        }
    }
}
