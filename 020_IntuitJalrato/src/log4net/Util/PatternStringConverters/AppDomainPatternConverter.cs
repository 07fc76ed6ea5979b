using System;
using System.IO;
using log4net.Util;

namespace log4net.Util.PatternStringConverters
{
    /// <summary>
    /// Write the friendly name of the current AppDomain.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Writes the friendly name of the current AppDomain to 
    /// the output. See 
    /// <see cref="AppDomain.FriendlyName"/> for 
    /// details on the AppDomain friendly name.
    /// </para>
    /// </remarks>
    internal sealed class AppDomainPatternConverter : PatternConverter
    {
        /// <summary>
        /// Write the AppDomain  friendly name
        /// </summary>
        /// <param name="writer">the writer to write to</param>
        /// <param name="state">null, state is not set</param>
        /// <remarks>
        /// <para>
        /// Writes the <see cref="SystemInfo.ApplicationFriendlyName"/> of the 
        /// <see cref="AppDomain"/> to the output <paramref name="writer"/>.
        /// </para>
        /// </remarks>
        override protected void Convert(TextWriter writer, object state)
        {
            // The state argument is ignored; the output depends only on the application friendly
            // name.
            writer.Write(SystemInfo.ApplicationFriendlyName);
        }
    }
}
