namespace Intuit.Jalrato.Map.Search.Tracing {
    using System.Diagnostics;

	/// <summary>
	/// Utility class which sets up the map trace source instance and defines
	/// and implements TraceXXX methods for given SC trace levels.  All clients 
	/// wishing to use the search trace levels should use this util class.
	/// </summary>
    internal class SearchTraceUtil {

        /// <summary>
        /// Event ids passed to TraceData so listeners can filter by area; each helper below uses
        /// exactly one of them.
        /// </summary>
        public const int EVENT_TYPE_DEFAULT        =   0;    
        public const int EVENT_TYPE_INDEXER        =   1;
        public const int EVENT_TYPE_SEARCHER       =   2;
        public const int EVENT_TYPE_DICTIONARY     =   3;
        public const int EVENT_TYPE_HITS           =   4;
        public const int EVENT_TYPE_CONFIG_MANAGER =   5;
        public const int EVENT_TYPE_CONFIG         =   6;
        public const int EVENT_TYPE_BUILDINDEXER   =   7;
        /// <summary>
        /// Values must stay distinct, since listeners tell areas apart only by this id.
        /// </summary>
        public const int EVENT_TYPE_SEARCHOPTIMIZER = 8;

		/// <summary>
		/// Private constructor exists in case we need to create a more complex util
		/// class 
		/// </summary>
		private SearchTraceUtil() {
		}

		/// <summary>
		/// Gets a trace source for the SearchTraceSource MAPSearch.  This
		/// instance has a source name which matches the SC trace section name.
		/// </summary>
		public static SearchTraceSource Instance {
			get {
				// Every helper traces through this one shared source name, so its configured level
				// applies to all areas.
				return SearchTraceSource.Instance("MAPSearch");
			}
		}

		/// <summary>
		/// Traces for SC "Information" level normal operation events and the
		/// like (Indexer).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		public static void TraceDefault(TraceEventType type, params object[] data) {
			// The data array is passed on as is, so callers may give any number of values,
			// including none.
			Instance.TraceData(type, EVENT_TYPE_DEFAULT, data);
		}
		/// <summary>
		/// Traces for SC "Information" level normal operation events and the
		/// like (Indexer).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		public static void TraceIndexer(TraceEventType type, params object[] data) {
			// Indexer area, id 1.
			Instance.TraceData(type, EVENT_TYPE_INDEXER, data);
		}

		/// <summary>
		/// Traces for SC "Information" level normal operation events and the
		/// like (Searcher).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		public static void TraceSearcher(TraceEventType type, params object[] data) {
			// Searcher area, id 2.
			Instance.TraceData(type, EVENT_TYPE_SEARCHER, data);
		}

		/// <summary>
		/// Traces for SC "Information" level normal operation events and the
		/// like (Dictionary).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		public static void TraceDictionary(TraceEventType type, params object[] data) {
			// Dictionary area, id 3.
			Instance.TraceData(type, EVENT_TYPE_DICTIONARY, data);
		}

		/// <summary>
		/// Traces for SC "Information" level normal operation events and the
		/// like (Hits).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		public static void TraceHits(TraceEventType type, params object[] data) {
			// Hits area, id 4.
			Instance.TraceData(type, EVENT_TYPE_HITS, data);
		}


		/// <summary>
		/// Traces for SC "Information" level normal operation events and the
		/// like (ConfigManager).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		public static void TraceConfigManager(TraceEventType type, params object[] data) {
			// Config manager area, id 5.
			Instance.TraceData(type, EVENT_TYPE_CONFIG_MANAGER, data);
		}

		/// <summary>
		/// Traces for SC "Information" level normal operation events and the
		/// like (Config).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		public static void TraceConfig(TraceEventType type, params object[] data) {
			// Config area, id 6.
			Instance.TraceData(type, EVENT_TYPE_CONFIG, data);
		}

		/// <summary>
        /// Traces for SC "Information" level normal operation events and the
        /// like (BuildIndexer).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		public static void TraceBuildIndexer(TraceEventType type, params object[] data) {
			// Index build area, id 7.
			Instance.TraceData(type, EVENT_TYPE_BUILDINDEXER, data);
		}

		/// <summary>
        /// Traces for SC "Information" level normal operation events and the
		/// like (SearchOptimizer).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		public static void TraceSearchOptimizer(TraceEventType type, params object[] data) {
			// Search optimizer area, id 8.
			Instance.TraceData(type, EVENT_TYPE_SEARCHOPTIMIZER, data);
		}
		
	}
}
