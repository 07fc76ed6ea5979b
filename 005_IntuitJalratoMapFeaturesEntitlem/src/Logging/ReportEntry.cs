using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
	/// <summary>
	/// Class declares readonly properties holding entries in the License Activation Report:
	/// the license number, the action taken and the time stamp of the entry.
	/// </summary>
    [ComVisible(false)]
    [ClassInterface(ClassInterfaceType.None)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ReportEntry : IReportEntry
	{
		/// <summary>
		/// All fields are readonly and set only in the constructor, so an entry never changes after
		/// creation.
		/// </summary>
		private readonly string mLicenseNumber;
		private readonly string mAction;
		private readonly DateTime mTimeStamp;
        /// <summary>
        /// Each getter records a Method trace through this logger, so every read of a property is
        /// logged.
        /// </summary>
        private ILog mLog = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
            .LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// This constructor initializes the internal members of the ReportEntry instance.
		/// </summary>
        internal ReportEntry(
		    string licenseNumber, 
		    string action, 
		    DateTime timeStamp)
		{
			// The values are stored as given. Null strings are accepted and returned unchanged.
			mLicenseNumber = licenseNumber;
			mAction = action;
			mTimeStamp = timeStamp;
		}

		/// <summary>
		/// Return the license number associated with this ReportEntry instance
		/// </summary>
		public string LicenseNumber
		{
		    get
		    {
		        try
		        {
		            // The trace call sits inside the try, so a failure in logging is itself logged
		            // and then rethrown to the caller.
		            mLog.Method("ECAPI", 
		                System.Reflection.MethodBase.GetCurrentMethod()
		                );
		            return mLicenseNumber;
		        }
		        catch (Exception ex)
		        {
		            mLog.Error(ex);
		            throw;
		        }
		    }
		}

		/// <summary>
		/// Return the action associated with this ReportEntry instance
		/// </summary>
		public string Action
		{
		    get
		    {
		        try
		        {
		            mLog.Method("ECAPI", 
		                System.Reflection.MethodBase.GetCurrentMethod()
		                );
		            return mAction;
		        }
		        catch (Exception ex)
		        {
		            mLog.Error(ex);
		            throw;
		        }
		    }
		}

		/// <summary>
		/// Return the time stamp associated with this ReportEntry instance
		/// </summary>
		public DateTime TimeStamp
		{
		    get
		    {
		        try
		        {
		            mLog.Method("ECAPI", 
		                System.Reflection.MethodBase.GetCurrentMethod()
		                );
		            return mTimeStamp;
		        }
		        catch (Exception ex)
		        {
		            mLog.Error(ex);
		            throw;
		        }
		    }
		}
	}
}
