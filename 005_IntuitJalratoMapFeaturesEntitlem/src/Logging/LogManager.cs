/*
 * Gives API clients the text of the Entitlement Client's log file. The file path comes from the
 * Common assembly's LogManager, which shares this class's name. Both methods log their own call
 * through the Common logger. If anything fails they log the exception and rethrow it, so callers
 * still see the original failure.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
	/// <summary>
	/// This class gives clients of the Entitlement API access to the entries of the 
	/// Entitlement Client's log file, as maintained by the LogManager class in the 
	/// Common assembly.
	/// </summary>
    [ComVisible(false)]
    [ClassInterface(ClassInterfaceType.None)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LogManager : ILogManager
	{
        /// <summary>
        /// Fully qualified because the unqualified name LogManager would bind to this class in the
        /// current namespace rather than to the Common logger factory.
        /// </summary>
        private readonly ILog mLog = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
            .LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Creates a log manager.
		/// </summary>
		public LogManager()
		{
		    try
		    {
		        mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod()
                    );
		    }
		    catch (Exception ex)
		    {
		        // throw; rather than throw ex; keeps the original stack trace after the error is
		        // recorded.
		        mLog.Error(ex);
		        throw;
		    }
		}

        /// <summary>
        /// Returns the whole log file as lines, reading it fresh on every call, so entries written
        /// since the last call are included.
        /// </summary>
        public IStringEnumerator GetLogEntries()
        {
            try
            {
                mLog.Method("ECAPI", System.Reflection.MethodBase.GetCurrentMethod()
                    );
                string fullFilePath = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
                    .LogManager.FileLogFullPath;
                // When no log file exists, the result is an empty enumerator rather than an error.
                if (!System.IO.File.Exists(fullFilePath))
                {
                    return new StringEnumerator(new string[]{});
                }
                string entries = "";
                using (var fileStream = 
                    new System.IO.FileStream(fullFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    using (var streamReader = new System.IO.StreamReader(fileStream))
                    {
                        entries = streamReader.ReadToEnd();                    
                    }
                }
                // Split on '\n' leaves any '\r' in place and yields a trailing empty entry after a
                // final newline; "a\r\nb\n" gives "a\r", "b" and "".
                return new StringEnumerator(entries.Split('\n'));
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                throw;
            }
        }

	}
}
