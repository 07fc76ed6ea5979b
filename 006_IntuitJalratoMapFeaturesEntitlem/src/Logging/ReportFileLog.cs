namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
    internal class ReportFileLog : FileLog
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReportFileLog()
        {
            // 0x200000 is 2,097,152 bytes.
            MaxFileSizeInBytes = 0x200000; //2MB file size for reports
        }
    }
}
