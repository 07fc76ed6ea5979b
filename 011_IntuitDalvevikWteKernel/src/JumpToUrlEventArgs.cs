using System;

namespace Intuit.Dalvevik.Wte.Kernel
{
    /// <summary>
    /// Tells handlers where a jump request came from.
    /// </summary>
    public enum JumpToUrlReqOrigin
    {
        Interview,
        Help,
        UserRequested,
        ExternalHyperlink,
    }
    /// <summary>
    /// JumpToURL event args that identifies the source of request and direction
    /// Source - identifies the origin of the request (Interview/Help)
    /// DestinationUrl - identifies the direction to go to (either href/url)
    /// </summary>
    public class JumpToUrlEventArgs : EventArgs
    {
        public JumpToUrlReqOrigin Source;
        /// <summary>
        /// Fields are public and mutable, so any handler can change them before later subscribers
        /// read them.
        /// </summary>
        public string DestinationUrl; // either href or any fully qualified URL

        /// <summary>
        /// Constructor to intialize event system with source and direction
        /// </summary>
        /// <param name="source">Source of Jump</param>
        /// <param name="dest">Destination either href or FQ URL</param>
        public JumpToUrlEventArgs(JumpToUrlReqOrigin source, string dest)
        {
            Source = source;
            DestinationUrl = dest;
        }
    }
}
