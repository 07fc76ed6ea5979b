// Stand-in for Awesomium.Core's request interception and navigation rules.
using System.Collections.Generic;
using System.Text;

namespace Awesomium.Core
{
    public interface IResourceInterceptor
    {
        ResourceResponse OnRequest(ResourceRequest request);
        bool OnFilterNavigation(NavigationRequest request);
    }

    /// <summary>
    /// An outgoing request whose method, extra headers and upload body an interceptor may change.
    /// </summary>
    public class ResourceRequest
    {
        private readonly List<KeyValuePair<string, string>> myExtraHeaders = new List<KeyValuePair<string, string>>();
        private readonly StringBuilder myUpload = new StringBuilder();

        public ResourceRequest(System.Uri url, string method)
        {
            Url = url;
            Method = method;
        }

        public System.Uri Url { get; private set; }

        public string Method { get; set; }

        public IList<KeyValuePair<string, string>> ExtraHeaders
        {
            get { return myExtraHeaders; }
        }

        public string UploadString
        {
            get { return myUpload.ToString(); }
        }

        public void AppendExtraHeader(string name, string value)
        {
            myExtraHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        public void AppendUploadBytes(string bytes, uint numBytes)
        {
            myUpload.Append(bytes, 0, (int)System.Math.Min(numBytes, (uint)bytes.Length));
        }
    }

    public class ResourceResponse
    {
    }

    public class NavigationRequest
    {
        public NavigationRequest(System.Uri url)
        {
            Url = url;
        }

        public System.Uri Url { get; private set; }
    }

    public enum NavigationRule { Allow, Block }

    public interface INavigationInterceptor
    {
        NavigationRule ImplicitRule { get; set; }
        void AddRule(string pattern, NavigationRule rule);
    }
}
