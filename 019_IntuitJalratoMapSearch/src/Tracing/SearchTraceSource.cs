namespace Intuit.Jalrato.Map.Search.Tracing {
    using System;
    using Intuit.Jalrato.Map.Core.Tracing;
    using System.Collections.Generic;

    /// <summary>
    /// SearchTraceSource is a trace source specialized for Search component
    /// propagates settings from Map Core when instantiated
    /// </summary>
    internal class SearchTraceSource : DynamicTraceSource {

        /// <summary>
        /// Guards the lazy creation of the instance map so each key gets exactly one source.
        /// </summary>
        private static object sLock; 

        private static IDictionary<string, SearchTraceSource> sInstances;

        static SearchTraceSource() {
            sLock = new Object();            
        }
        
        /// <summary>
        /// Returns the single shared source for a key, creating it on first use; a null key throws
        /// from the dictionary.
        /// </summary>
        public static SearchTraceSource Instance(string key) {
            SearchTraceSource inst = null;
            lock(sLock) {
                // The map is built lazily inside the lock, so the first caller from any thread
                // creates it.
                if(sInstances == null) {
                    sInstances = new Dictionary<string, SearchTraceSource>();
                }
                if(!sInstances.ContainsKey(key)) {
                    // Only one source per name is kept, so settings applied to it are seen by
                    // every caller using that name.
                    sInstances[key] = new SearchTraceSource(key);
                }
                inst = sInstances[key];
            }
            return inst;
        }    

        /// <summary>
        /// Constructor. Takes name of SC file within search config. Retrieves the specified SC, gets
        /// trace level, and sets the level when tracing is initialized.
        /// </summary>
        /// <param name="sourceName"></param>
        public SearchTraceSource(string sourceName): base(sourceName) {
        }

    }
}
