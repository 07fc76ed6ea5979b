using System;

namespace Intuit.Jalrato.Map.Search.Lucene
{
    /// <summary>
    /// Internal, less abstract, implementation of IIndexingCallback semantics
    /// We use it mostly to facilitate client callbacks upon large amounts of indexing items
    /// </summary>
    internal class IndexingCallbackInfo
    {
        public IndexingCallbackInfo()
        {
            mLastCheckedTime = DateTime.Now;
        }

        public IIndexingCallback Instance;
        public long CallbackInterval;
        private DateTime mLastCheckedTime;

        public bool NeedToCallback()
        {
            bool ret = false;

            // Integer division truncates to whole seconds and the test is strict, so an interval
            // of 5 first fires after 6 full seconds.
            if (((DateTime.Now.Ticks - mLastCheckedTime.Ticks) / TimeSpan.TicksPerMillisecond / 1000) > CallbackInterval)
            {
                mLastCheckedTime = DateTime.Now;
                ret = true;
            }

            return ret;
        }
    }
}
