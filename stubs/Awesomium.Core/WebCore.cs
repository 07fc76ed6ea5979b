// Stand-in for Awesomium.Core's WebCore: initialisation state, the sessions by data path, the
// live views and the resource interceptor. No engine process is started.
using System;
using System.Collections.Generic;

namespace Awesomium.Core
{
    public delegate void CoreStartEventHandler(object sender, CoreStartEventArgs e);

    public class CoreStartEventArgs : EventArgs
    {
    }

    public enum LogLevel { None, Normal, Verbose }

    public class WebConfig
    {
        public string LogPath { get; set; }
        public LogLevel LogLevel { get; set; }
    }

    public class WebPreferences
    {
        public bool SmoothScrolling { get; set; }
        public bool ShrinkStandaloneImagesToFit { get; set; }
        public string CustomCSS { get; set; }
        public bool WebGL { get; set; }
        public bool EnableGPUAcceleration { get; set; }
    }

    public class WebSession
    {
        private readonly Dictionary<string, Data.DataSource> myDataSources = new Dictionary<string, Data.DataSource>();

        public WebSession(string dataPath, WebPreferences preferences)
        {
            DataPath = dataPath;
            Preferences = preferences;
        }

        public string DataPath { get; private set; }

        public WebPreferences Preferences { get; private set; }

        public bool AddDataSource(string assetHost, Data.DataSource dataSource)
        {
            if (myDataSources.ContainsKey(assetHost))
            {
                return false;
            }

            myDataSources.Add(assetHost, dataSource);
            return true;
        }
    }

    /// <summary>
    /// The sessions created so far, by data path; an unknown path gives null.
    /// </summary>
    public class WebSessionCollection
    {
        private readonly Dictionary<string, WebSession> mySessions = new Dictionary<string, WebSession>(StringComparer.OrdinalIgnoreCase);

        public WebSession this[string dataPath]
        {
            get
            {
                WebSession session;
                return mySessions.TryGetValue(dataPath, out session) ? session : null;
            }
        }

        internal void Add(WebSession session)
        {
            mySessions[session.DataPath] = session;
        }
    }

    public interface IWebView : IDisposable
    {
        bool IsCrashed { get; }
        bool IsDisposed { get; }
        void Stop();
    }

    public static class WebCore
    {
        private static readonly WebSessionCollection mySessions = new WebSessionCollection();
        private static readonly List<IWebView> myViews = new List<IWebView>();

        public static event CoreStartEventHandler Initialized;

        public static bool IsInitialized { get; private set; }

        public static WebConfig Configuration { get; private set; }

        public static IResourceInterceptor ResourceInterceptor { get; set; }

        public static WebSessionCollection Sessions
        {
            get { return mySessions; }
        }

        public static IList<IWebView> Views
        {
            get { return myViews; }
        }

        public static void Initialize(WebConfig config)
        {
            Configuration = config;
            IsInitialized = true;
        }

        /// <summary>
        /// Called by a view when it starts: the first view completes the core's start.
        /// </summary>
        public static void RegisterView(IWebView view)
        {
            if (!myViews.Contains(view))
            {
                myViews.Add(view);
            }

            CoreStartEventHandler started = Initialized;
            Initialized = null;
            if (started != null)
            {
                started(null, new CoreStartEventArgs());
            }
        }

        public static void UnregisterView(IWebView view)
        {
            myViews.Remove(view);
        }

        public static WebSession CreateWebSession(string dataPath, WebPreferences preferences)
        {
            WebSession session = new WebSession(dataPath, preferences);
            mySessions.Add(session);
            return session;
        }
    }
}
