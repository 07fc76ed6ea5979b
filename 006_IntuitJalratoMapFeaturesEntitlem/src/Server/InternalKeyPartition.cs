/*
 * A serializable pair of a partition name and its key count; the public fields and the Name and
 * KeyCount properties read and write the same values.
 */
using System;
using System.Reflection;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server
{
    [Serializable]
    public sealed class InternalKeyPartition
    {
        /// <summary>
        /// Leaves the name null and the count zero until they are set through the properties or
        /// fields.
        /// </summary>
        public InternalKeyPartition()
        {
        }

        public InternalKeyPartition(string name, int keyCount)
        {
            mName = name;
            mKeyCount = keyCount;
        }

        private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public string mName;
        public int mKeyCount;

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public int KeyCount
        {
            get
            {
                return mKeyCount;
            }
            set
            {
                mKeyCount = value;
            }
        }
    }
}
