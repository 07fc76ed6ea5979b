namespace Intuit.Jalrato.Map.Features.EntitlementClient.WinInet
{
    /// <summary>
    /// Http header helper class
    /// </summary>
    public sealed class HttpHeader
    {
        private string mName;
        private string mHeaderValue;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="headerValue"></param>
        public HttpHeader(string name, string headerValue)
        {
            mName = name;
            mHeaderValue = headerValue;
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// Value
        /// </summary>
        public string HeaderValue
        {
            get { return mHeaderValue; }
            set { mHeaderValue = value; }
        }

    }
}
