using System;
using System.ComponentModel;

using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    /// <summary>
    /// Represents error that occur during WinClient.Api runtime due to invalid configuration.
    /// </summary>
    [Serializable]
    public class InvalidConfigurationException : BaseException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public InvalidConfigurationException(string message) : base(message)
        {
        }

    }

}
