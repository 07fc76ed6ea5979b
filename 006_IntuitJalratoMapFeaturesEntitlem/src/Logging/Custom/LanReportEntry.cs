/*
 * One line of a tab-separated report holding, in order: license number, action, bound resource
 * ids, available key count, partition and timestamp. GetLine writes this layout and ParseLine
 * reads it back. The resource ids are packed into one field as key=value pairs joined by |. The
 * constructor sets every field, and the properties expose them read-only.
 */
using System;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging.Custom
{
    public class LanReportEntry
    {
        private string mLicenseNumber = "";
        private string mPartition = "";
        private LanAction mLanAction = LanAction.Miscellaneous;
        private int mAvailableKeyCount;
        private DateTime mTimeStamp = DateTime.UtcNow;
        private KeyValueArrayList mBoundResourceIds;

        public LanReportEntry(string licenseNumber, LanAction lanAction,
            KeyValueArrayList boundResourceIds, int availableKeyCount, DateTime timeStamp,
            string partition)
        {
            mLicenseNumber = licenseNumber;
            mLanAction = lanAction;
            mBoundResourceIds = boundResourceIds;
            mAvailableKeyCount = availableKeyCount;
            mTimeStamp = timeStamp;
            mPartition = partition;
        }

        /// <summary>
        /// Example: license L1, action Miscellaneous, ids a=1 and b=2, 3 keys and partition P give
        /// L1, Miscellaneous, a=1|b=2, 3, P and the time, joined by tabs. The timestamp uses the
        /// current culture's default format.
        /// </summary>
        public string GetLine()
        {
            string s = "{0}\t{1}\t{2}\t{3}\t{4}\t{5}";

            return string.Format(s, mLicenseNumber, mLanAction, GetResourceIds(), mAvailableKeyCount, mPartition,
                mTimeStamp);
        }

        /// <summary>
        /// Pairs are read from the sorted list by index, so they appear in its sort order. The
        /// trailing | is removed, and an entry with no ids gives an empty field.
        /// </summary>
        private String GetResourceIds()
        {
            String resourceIds = "";
            for (int i = 0; i < mBoundResourceIds.Count; i++)
            {
                resourceIds = resourceIds + mBoundResourceIds.GetSortedList().GetKey(i) +
                              "=" + mBoundResourceIds.GetSortedList().GetByIndex(i) + "|";
            }
            if (mBoundResourceIds.Count > 0)
            {
                resourceIds = resourceIds.Remove(resourceIds.LastIndexOf("|"), 1);
            }

            return resourceIds;
        }

        /// <summary>
        /// Fields are read by position, so a line with fewer than six fields throws
        /// IndexOutOfRangeException. The action is matched to a LanAction name ignoring case.
        /// </summary>
        public static LanReportEntry ParseLine(string line)
        {
            string[] toks = line.Split('\t');
            string licenseNumber = toks[0];
            LanAction lanAction = (LanAction)Enum.Parse(typeof(LanAction), toks[1], true);
            KeyValueArrayList boundResourceIds = ParseResourceIds(toks[2]);
            int availableKeyCount = Int32.Parse(toks[3]);
            string partition = toks[4];
            DateTime timeStamp = DateTime.Parse(toks[5]);
            return new LanReportEntry(licenseNumber, lanAction, boundResourceIds, availableKeyCount,
                timeStamp, partition);
        }

        /// <summary>
        /// Splitting on both = and | yields key, value, key, value, so pairs are taken two tokens
        /// at a time; for example, a=1|b=2 gives a with 1 and b with 2. An empty field yields one
        /// empty token and no pairs, and a leftover odd token is dropped.
        /// </summary>
        private static KeyValueArrayList ParseResourceIds(string token)
        {
            string[] toks = token.Split('=', '|');
            KeyValueArrayList boundResourceIds = new KeyValueArrayList();
            for (int i = 0; i < toks.Length / 2; i++)
            {
                boundResourceIds.AddKeyValue(toks[2 * i], toks[2 * i + 1]);
            }
            return boundResourceIds;
        }

        public string LicenseNumber
        {
            get { return mLicenseNumber; }
        }

        public string Partition
        {
            get { return mPartition; }
        }

        /// <summary>
        /// LAN action that was taken on the LAN
        /// </summary>
        public string Action
        {
            get { return mLanAction.ToString(); }
        }

        public int AvailableKeyCount
        {
            get { return mAvailableKeyCount; }
        }

        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
        }

        public KeyValueArrayList BoundResourceIds
        {
            get { return mBoundResourceIds; }
        }
    }
}
