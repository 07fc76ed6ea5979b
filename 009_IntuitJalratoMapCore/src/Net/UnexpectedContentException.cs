/*
 * Signals that an HTTP response carried unexpected content, keeping the request URL.
 */
using System;

namespace Intuit.Jalrato.Map.Core.Net
{
    [Serializable]
    internal class UnexpectedContentException : HttpException
    {
        public UnexpectedContentException(Uri url) : base("Unexpected content received.", null, url, null) { }
    }
}
