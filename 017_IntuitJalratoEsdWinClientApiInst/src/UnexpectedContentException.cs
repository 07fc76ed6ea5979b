using System;
using System.ComponentModel;

using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{

    /// <summary>
    /// Represents the exception that occurs when the content returned by the update server is not understood.
    /// </summary>
    [Serializable]
    public class UnexpectedContentException : NetworkCommunicationException
    {
        /// <summary>
        /// For internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public UnexpectedContentException(System.Net.WebException ex, Uri url) : base("Unexpected content received.", ex, url)
        {
        }
    }

}
