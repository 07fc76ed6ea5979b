using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
	/// <summary>
	/// Report entry for LAN activations, adding to the base entry the count of available
	/// license keys, the partition and the bound resource ids.
	/// </summary>
    [ComVisible(false)]
    [ClassInterface(ClassInterfaceType.None)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LanReportEntry : ReportEntry, ILanReportEntry
	{
		/// <summary>
		/// These are added to the base entry's license number, action and time stamp, and are
		/// likewise fixed at construction.
		/// </summary>
		private readonly int mAvailableKeyCount;
		private readonly string mPartition;
        private readonly KeyValueList mBoundResourceIds;
        
        /// <summary>
        /// The base class's mLog is private, so this class declares its own logger, keyed to
        /// LanReportEntry for its getters.
        /// </summary>
        private ILog mLog = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
            .LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// This constructor initializes the internal members of the LanReportEntry instance.
		/// </summary>
        public LanReportEntry(
			string licenseNumber, 
			string action, 
            KeyValueList boundResourceIds, 
			int availableKeyCount, 
			DateTime timeStamp, 
			string partition)
            : base(licenseNumber, action, timeStamp)
		{
			mAvailableKeyCount = availableKeyCount;
            // The list reference is kept and returned as is, with no copy, so later changes to the
            // list made through that reference show through BoundResourceIds.
            mBoundResourceIds = boundResourceIds;
            mPartition = partition;
		}

		/// <summary>
		/// Return the count of available license keys associated with this ReportEntry instance
		/// </summary>
		public int AvailableKeyCount
		{
		    get
		    {
		        try
		        {
		            mLog.Method("ECAPI", 
		                System.Reflection.MethodBase.GetCurrentMethod()
		                );
		            return mAvailableKeyCount;
		        }
		        catch (Exception ex)
		        {
		            mLog.Error(ex);
		            throw;
		        }
		    }
		}

		/// <summary>
		/// Return the partition associated with this ReportEntry instance
		/// </summary>
		public string Partition
		{
		    get
		    {
		        try
		        {
		            mLog.Method("ECAPI", 
		                System.Reflection.MethodBase.GetCurrentMethod()
		                );
		            return mPartition;
		        }
		        catch (Exception ex)
		        {
		            mLog.Error(ex);
		            throw;
		        }
		    }
		}

		/// <summary>
		/// Return the bound resource ids associated with this ReportEntry instance
		/// </summary>
        public IKeyValueList BoundResourceIds
		{
		    get
		    {
		        try
		        {
		            mLog.Method("ECAPI", 
		                System.Reflection.MethodBase.GetCurrentMethod()
		                );
		            // Returned through the IKeyValueList interface, yet it is the same object
		            // passed to the constructor.
		            return mBoundResourceIds;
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
